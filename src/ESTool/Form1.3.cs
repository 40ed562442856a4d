/*
 * Handles the main form's commands: it enables or disables the docked panels and bars, collapses
 * or restores the whole workspace, updates the error and warning status icons, and routes plot
 * commands such as zoom, scroll, scale, grid and text export to the plot of the active view
 * returned by GetActivePlotFile. Recording is started through a save dialog and stopped through
 * StopRecordAction, which clears the shared bRecordActivated flag. The options dialog writes its
 * results back into form fields and Module1.g_CompTypeChanged. When the form is first shown, a
 * project file given on the command line is opened and its layout loaded. Open tabbed documents
 * are written to a per-layout XML file by SaveLayoutAdditionalInfo; LoadLayoutAdditionalInfo reads
 * it back into lai.tabdocs, and OnResolveDockControlEvent then reopens each document whose guid
 * the docking manager asks for.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Resources;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Data.OleDb;

using TD.SandDock;
using TD.SandBar;

namespace ESTool
{
    /// <summary>
    /// MainForm: Interface of the whole program.
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        /// Enables/Disables functionalities of all components in a frame
        /// </summary>
        private void EnableAllFunctionalities(Boolean bEnable)
        {
            // Both branches set the same five dock controls, the menu bar and both toolbars to
            // bEnable, and pass the flag to EnableAllDocuments between the dock controls and the
            // menu bar; dockControl6 is not changed here, so it keeps its state either way.
            if (bEnable)
            {
                this.dockControl1.Enabled = true;
                this.dockControl2.Enabled = true;
                this.dockControl3.Enabled = true;
                this.dockControl4.Enabled = true;
                this.dockControl5.Enabled = true;
                EnableAllDocuments(bEnable);
                this.menuBar1.Enabled = true;
                this.toolBar1.Enabled = true;
                this.toolBar2.Enabled = true;
            }
            else
            {
                this.dockControl1.Enabled = false;
                this.dockControl2.Enabled = false;
                this.dockControl3.Enabled = false;
                this.dockControl4.Enabled = false;
                this.dockControl5.Enabled = false;
                EnableAllDocuments(bEnable);
                this.menuBar1.Enabled = false;
                this.toolBar1.Enabled = false;
                this.toolBar2.Enabled = false;
            }
        }

        /// <summary>
        /// Called when opening a Plot file manually.
        /// </summary>
        private void OpenRecFileCmd(Object sender, EventArgs e)
        {
            // Shows a single-file open dialog with a filter and title from the resources; only on
            // OK is the chosen path passed to OpenPlot with true, while the record-start command
            // passes false. Cancel does nothing.
            OpenFileDialog diag = null;
            diag = new OpenFileDialog();
            diag.Filter = mres.GetString("Form1_FileFilterRgs");
            diag.FilterIndex = 1;
            diag.RestoreDirectory = true;
            diag.Multiselect = false;
            diag.Title = mres.GetString("Form1_OpenRgsFile");
            if (diag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                OpenPlot(true, diag.FileName);
            }
        }


        /// <summary>
        /// Command Processor to Maximize/Restore the whole Workspace (Collapse/Restore all media)
        /// </summary>
        private void OnWorkspaceAreaCmd(Object sender, EventArgs e)
        {
            // The toggle acts only when all six dock controls agree: all expanded means collapse
            // all and offer the restore text, all collapsed means expand all and offer the
            // maximize text. A mixed state, e.g. one panel collapsed by hand, matches neither
            // branch, so the command does nothing and the menu text stays as it was.
            if (dockControl1.Collapsed == false && 
                dockControl2.Collapsed == false &&
                dockControl3.Collapsed == false &&
                dockControl4.Collapsed == false &&
                dockControl5.Collapsed == false &&
                dockControl6.Collapsed == false)
            {
                this.dockControl1.Collapsed = true;
                this.dockControl2.Collapsed = true;
                this.dockControl3.Collapsed = true;
                this.dockControl4.Collapsed = true;
                this.dockControl5.Collapsed = true;
                this.dockControl6.Collapsed = true;
                this.menuMaximizeArea.Text = mres.GetString("Form1_RestoreView");
            }
            else if (dockControl1.Collapsed == true &&
                dockControl2.Collapsed == true &&
                dockControl3.Collapsed == true &&
                dockControl4.Collapsed == true &&
                dockControl5.Collapsed == true &&
                dockControl6.Collapsed == true)
            {
                this.dockControl1.Collapsed = false;
                this.dockControl2.Collapsed = false;
                this.dockControl3.Collapsed = false;
                this.dockControl4.Collapsed = false;
                this.dockControl5.Collapsed = false;
                this.dockControl6.Collapsed = false;
                this.menuMaximizeArea.Text = mres.GetString("Form1_MaximizeView");
            }
        }

        /// <summary>
        /// Update red & yellow caution icons at the bottom-left of the mainframe
        /// </summary>
        private void UpdateWarErrIcons(int eno, int wno, string tooltip)
        {
            // Module1.cbi marks that both icons already show the gray zero-count state, so
            // repeated calls with no errors and no warnings skip the icon updates and the DoEvents
            // below.
            if (eno == 0 && wno == 0 && Module1.cbi == true)
            {
                // do nothing
            }
            else
            {
                // Cleared first so that it ends true only when this call leaves both counts at
                // zero. Example: eno=2, wno=0 gives the colored error icon with text "2" and a
                // tooltip built from tooltip, the gray warning icon with empty text, and cbi stays
                // false.
                Module1.cbi = false;

                if (eno == 0)
                {
                    this.errNo.Icon = iconErrGray;
                    this.errNo.ToolTipText = mres.GetString("Form1_ErrCount1");
                    this.errNo.Text = "";
                }
                else
                {
                    this.errNo.Icon = iconErr;
                    // The same tooltip argument is inserted into both the error and the warning
                    // format, so both icons show that text when both counts are nonzero.
                    this.errNo.ToolTipText = string.Format(mres.GetString("Form1_ErrCount2"), tooltip);
                    this.errNo.Text = string.Format("{0}", eno);
                }
                if (wno == 0)
                {
                    this.warNo.Icon = iconWarGray;
                    this.warNo.ToolTipText = mres.GetString("Form1_WarningsCount1");
                    this.warNo.Text = "";
                }
                else
                {
                    this.warNo.Icon = iconWar;
                    this.warNo.ToolTipText = string.Format(mres.GetString("Form1_WarningsCount2"), tooltip);
                    this.warNo.Text = string.Format("{0}", wno);
                }
                if (eno == 0 && wno == 0)
                {
                    Module1.cbi = true;
                }
                // Pumps pending window messages so the new icons and counts are painted even if
                // the caller keeps the UI thread busy afterwards.
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Both this menu command and the form's load handler recompute the column widths of rlv.
        /// </summary>
        private void OnAdjustColumns(Object sender, EventArgs e)
        {
            rlv.AdjustColumnsWidth();
        }

        private void OnFormLoad(Object sender, EventArgs e)
        {
            rlv.AdjustColumnsWidth();
        }

        /// <summary>
        /// Like most plot commands here, this acts on the view from GetActivePlotFile and does
        /// nothing when there is none or its plot reports invalid data.
        /// </summary>
        private void OnPlotGotoCurrent(Object sender, EventArgs e)
        {
            RecordView rv = null;
            rv = GetActivePlotFile();
            if (rv != null)
            {
                if (rv.GetPlotObject().IsDataValid())
                {
                    // The view change is followed by an explicit redraw, as in zoom in and out;
                    // the scale commands below make no redraw call of their own.
                    rv.GetPlotObject().ReverseLastProbe();
                    rv.GetPlotObject().redraw();
                }
            }
        }

        private void OnPlotZoomIn(Object sender, EventArgs e)
        {
            RecordView rv = null;
            rv = GetActivePlotFile();
            if (rv != null)
            {
                // Zooming applies only to plots whose IsHist returns true; for any other plot the
                // command is ignored.
                if (rv.GetPlotObject().IsHist() && rv.GetPlotObject().IsDataValid())
                {
                    rv.GetPlotObject().zoomIn();
                    rv.GetPlotObject().redraw();
                }
            }
        }

        private void OnPlotZoomOut(Object sender, EventArgs e)
        {
            RecordView rv = null;
            rv = GetActivePlotFile();
            if (rv != null)
            {
                if (rv.GetPlotObject().IsHist() && rv.GetPlotObject().IsDataValid())
                {
                    rv.GetPlotObject().zoomOut();
                    rv.GetPlotObject().redraw();
                }
            }
        }
    

        private void OnPlotOrgTimeScale(Object sender, EventArgs e)
        {
            RecordView rv = null;
            rv = GetActivePlotFile();
            if (rv != null)
            {
                if (rv.GetPlotObject().IsDataValid())
                {
                    rv.GetPlotObject().restoreFull();
                }
            }
        }

        /// <summary>
        /// The three Y-scale commands share this shape and differ only in the plot method they
        /// call: SetMinMaxY_01, SetMinMaxY_symmetrical or setMinMaxByRegistration.
        /// </summary>
        private void OnPlotNormalYScale(Object sender, EventArgs e)
        {
            RecordView rv = null;
            rv = GetActivePlotFile();
            if (rv != null)
            {
                if (rv.GetPlotObject().IsDataValid())
                {
                    rv.GetPlotObject().SetMinMaxY_01();
                }
            }
        }

        private void OnPlotSymmetricYScale(Object sender, EventArgs e)
        {
            RecordView rv = null;
            rv = GetActivePlotFile();
            if (rv != null)
            {
                if (rv.GetPlotObject().IsDataValid())
                {
                    rv.GetPlotObject().SetMinMaxY_symmetrical();
                }
            }
        }

        private void OnPlotMinMaxScale(Object sender, EventArgs e)
        {
            RecordView rv = null;
            rv = GetActivePlotFile();
            if (rv != null)
            {
                if (rv.GetPlotObject().IsDataValid())
                {
                    rv.GetPlotObject().setMinMaxByRegistration();
                }
            }
        }

        // 1: Left, 2: Right, 3: BigLeft, 4: BigRight
        private Boolean MoveTrends(Int32 iAction, RecordView p)
        {
            // Returns false when there is no view or its data is invalid, so the key handler
            // leaves the key unhandled. An action code outside 1 to 4 moves nothing but still
            // returns true. Steps are 1 and 10, the same as the PlotLeft and PlotBigLeft toolbar
            // buttons.
            if (p == null)
                return false;
            if (p.GetPlotObject().IsDataValid() == false)
                return false;
            switch (iAction)
            {
                case 1: p.GetPlotObject().moveLeft(1); break;
                case 2: p.GetPlotObject().moveRight(1); break;
                case 3: p.GetPlotObject().moveLeft(10); break;
                case 4: p.GetPlotObject().moveRight(10); break;
            }
            return true;
        }

        /// <summary>
        /// OnKeyDown: Command Processor to handle KeyDown event of the program.
        /// </summary>
        private void OnKeyDown(Object sender, KeyEventArgs e)
        {
            // bResVal is always true, so each comparison below just means MoveTrends reported a
            // move; only then is e.Handled set, keeping the key from further default processing.
            bool bResVal = true;
            Keys key = e.KeyCode;

            // Only Left and Right are handled; any other key leaves e.Handled as it was.
            switch (key)
            {
                case (Keys.Left):
                    // Modifiers must equal Control exactly: Ctrl+Left moves by 10, but
                    // Ctrl+Shift+Left does not match and falls to the single-step branch.
                    if (e.Modifiers == Keys.Control)
                    {
                        
                        if (bResVal == MoveTrends(3, GetActivePlotFile()))
                        {
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        if (bResVal == MoveTrends(1, GetActivePlotFile()))
                        {
                            e.Handled = true;
                        }
                    }
                    break;
                case (Keys.Right):
                    if (e.Modifiers == Keys.Control)
                    {
                        if (bResVal == MoveTrends(4, GetActivePlotFile()))
                        {
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        if (bResVal == MoveTrends(2, GetActivePlotFile()))
                        {
                            e.Handled = true;
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// Watch_IncreaseFont: Command Processor to Watch List IncreaseFont
        /// </summary>
        private void Watch_IncreaseFont(Object sender, EventArgs e)
        {
            // The watch list commands forward straight to ListWatch, which does the font, column,
            // load and save work.
            ListWatch.IncreaseFont();
        }


        /// <summary>
        /// Watch_AdjustColumn: Command Processor to Watch List AdjustColumn
        /// </summary>
        private void Watch_AdjustColumn(Object sender, EventArgs e)
        {
            ListWatch.AdjustColumn();
        }

        private void Watch_OpenList(Object sender, EventArgs e)
        {
            ListWatch.ReadList();
        }

        private void Watch_SaveList(Object sender, EventArgs e)
        {
            ListWatch.SaveList();
        }

        private void OnAdresSieciowy(Object sender, EventArgs e)
        {
            // Opens NetNoDlg modally and hands it ReceiveAction as its pNotify callback;
            // OnCzasSterownika below follows the same pattern with DateTimeDlg.
            NetNoDlg dlg = null;
            dlg = new NetNoDlg(mres);
            dlg.pNotify = new NotifyMethods(ReceiveAction);
            dlg.ShowDialog();
        }

        private void OnCzasSterownika(Object sender, EventArgs e)
        {
            DateTimeDlg dlg = null;
            dlg = new DateTimeDlg(mres);
            dlg.pNotify = new NotifyMethods(ReceiveAction);
            dlg.ShowDialog();
        }

        private void Form1_Shown(Object sender, EventArgs e)
        {
            PRJ_PROP pp = null;
            String szFile = null;
            String toTrim = null;
            FileInfo fi = null;
            Exception Err = null;

            // The splash screen is closed and the form activated before the command-line file is
            // handled.
            SplashScreen.SplashScreen.CloseForm();
            this.Activate();

            fi = null;
            try
            {
                // cmdline holds a single path; an empty string skips everything. Trim strips every
                // leading and trailing double quote, e.g. "\"demo.esproj\"" becomes demo.esproj. A
                // file that does not exist or has another extension is ignored without a message.
                if (cmdline.Length != 0)
                {
                    toTrim = "\"";
                    szFile = cmdline.Trim(toTrim.ToCharArray());
                    fi = new FileInfo(szFile);
                    if (fi.Exists)
                    {
                        // The extension check ignores case, so ".ESPROJ" is opened too.
                        if (0 == string.Compare(fi.Extension, ".esproj", true))
                        {
                            // Only when OpenProject succeeds are the project properties read back,
                            // the name and file added to the recent-project history, dockControl1
                            // activated and the saved layout for that project name loaded; a false
                            // result leaves the form as it is.
                            if (pt.OpenProject(szFile))
                            {
                                pp = pt.GetPrjProp();
                                UpdatePrjHistory(pp.pszPrjName, pp.pszPrjFile);
                                this.dockControl1.Activate();

                                LoadCurrentProjectLayout(pp.pszPrjName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, e.g. from FileInfo on a path with invalid characters or from
                // loading the project, is shown as full text in an error box instead of ending
                // startup.
                Err = ex;
                MessageBox.Show(Err.ToString(), mres.GetString("Form1_Err"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        private void OnStartRecordButton(Object sender, EventArgs e)
        {
            // Picks the name of the new recording file: the dialog accepts a file that does not
            // exist yet, adds the default extension and asks before overwriting; the name goes to
            // OpenPlot with false, unlike the open command, which passes true.
            SaveFileDialog diag = null;
            diag = new SaveFileDialog();
            diag.FilterIndex = 1;
            diag.Title = mres.GetString("Form1_CreateRgsFile1");
            diag.CheckFileExists = false;
            diag.AddExtension = true;
            diag.Filter = mres.GetString("Form1_FileFilterRgs2"); ;
            diag.RestoreDirectory = true;
            diag.OverwritePrompt = true;
            if (diag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                OpenPlot(false, diag.FileName);
            }
        }

        private void StopRecordAction()
        {
            // The flag is cleared before the plot work, so repeated calls do nothing until
            // recording is started again.
            if (bRecordActivated == false)
            {
                return;
            }
            bRecordActivated = false;
            if (livePlot != null)
            {
                // Stops the live plot, clears the plot signals in rlv and renames the view back to
                // "RecordView"; the document's tab image is removed separately, since livePlot and
                // livePlotDoc are each checked for null on their own.
                livePlot.GetPlotObject().stop();
                rlv.ClearPlotSignals();
                livePlot.Name = "RecordView";
            }
            if (livePlotDoc != null)
            {
                livePlotDoc.TabImage = null;
            }
        }

        private void OnStopRecordButton(Object sender, EventArgs e)
        {
            StopRecordAction();
        }

        private void OnDelSelectedButton(Object sender, EventArgs e)
        {
            rlv.DelSelectedRow();
        }

        private void menuOpcje_Activate(Object sender, EventArgs e)
        {
            // The dialog is filled from the current settings; TestRendererCallback lets it apply
            // color schemes through ApplyColorScheme while it is still open.
            OptionsDlg dlg = null;
            dlg = new OptionsDlg(mres);
            dlg.RendererType = this.iCurrentRendererType;
            dlg.TestRendererCallback = new ColorSchemeDlgApply(ApplyColorScheme);
            dlg.OldLibFileName = this.szOldLibFileName;
            dlg.NewLibFileName = this.szNewLibFileName;
            dlg.UseNewProc = this.bUseNewProc;
            dlg.UILanguage = this.szUILanguage;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // On OK every setting is copied back and the chosen scheme applied.
                // Module1.g_CompTypeChanged is set when either library file name or UseNewProc
                // differs from the old value; it is never cleared here. The name comparison is
                // case-sensitive, so a change only in letter case also sets it, while a change of
                // UI language alone does not.
                this.iCurrentRendererType = dlg.RendererType;
                ApplyColorScheme(dlg.RendererType);
                if (0 != String.Compare(this.szOldLibFileName, dlg.OldLibFileName))
                {
                    Module1.g_CompTypeChanged = true;
                }
                if (0 != String.Compare(this.szNewLibFileName, dlg.NewLibFileName))
                {
                    Module1.g_CompTypeChanged = true;
                }
                if (this.bUseNewProc != dlg.UseNewProc)
                {
                    Module1.g_CompTypeChanged = true;
                }
                this.szOldLibFileName = dlg.OldLibFileName;
                this.szNewLibFileName = dlg.NewLibFileName;
                this.bUseNewProc = dlg.UseNewProc;
                this.szUILanguage = dlg.UILanguage;
            }
            else
            {
                // On cancel the stored renderer type is applied again, which replaces any scheme
                // the dialog applied through the callback.
                ApplyColorScheme(this.iCurrentRendererType);
            }
        }

        private void btnClearAll_Activate(Object sender, EventArgs e)
        {
            this.output.Clear();
        }


        private unsafe Point GetRichTextBoxScrollPos(RichTextBox rtb)
        {
            // Reads the scroll positions of the control's window through Module1.GetScrollPos; bar
            // index 0 is returned as X and 1 as Y, which SaveLayoutAdditionalInfo writes as
            // xScroll and yScroll.
            Point ret;

            ret = new Point();

            ret.X = Module1.GetScrollPos(rtb.Handle, 0);
            ret.Y = Module1.GetScrollPos(rtb.Handle, 1);

            return ret;
        }

        private unsafe void SetRichTextBoxScrollPos(RichTextBox rtb, Point p)
        {
            // For each axis the bar position is set through Module1.SetScrollPos and a message is
            // posted whose wParam carries the position in the high 16 bits and 4 in the low 16
            // bits, e.g. X=3 gives 3*65536+4 = 196612. The control is hidden for the whole
            // sequence and shown again at the end.
            rtb.Hide();
            Module1.PostMessageA(rtb.Handle, 7, 0, 0);
            Module1.SetScrollPos(rtb.Handle, 0, p.X, 1);
            Module1.PostMessageA(rtb.Handle, 276, (uint)(p.X * 65536 + 4), 0);
            Module1.SetScrollPos(rtb.Handle, 1, p.Y, 1);
            Module1.PostMessageA(rtb.Handle, 277, (uint)(p.Y * 65536 + 4), 0);
            rtb.Show();
        }


        private void OnPlotExport(Object sender, EventArgs e)
        {
            SaveFileDialog diag = null;
            MPlot plot = null;
            Boolean bResult;
            String szViewFile = null;
            RecToTxt rec = null;
            String szErrMsg = null;
            MenuButtonItem btnSender = sender as MenuButtonItem;
            RecordView plotView = null;

            // Export needs an active view whose plot returns a view file name; otherwise nothing
            // happens and no dialog is shown.
            plotView = GetActivePlotFile();
            if (plotView != null)
            {
                plot = plotView.GetPlotObject();
                if (plot != null)
                {
                    szViewFile = plot.GetViewFileName();
                    if (szViewFile != null)
                    {
                        diag = new SaveFileDialog();
                        diag.FilterIndex = 1;
                        diag.Title = mres.GetString("Form1_ExportRecToTxtFile");
                        diag.CheckFileExists = false;
                        diag.AddExtension = true;
                        diag.Filter = mres.GetString("Form1_FileFilterTxt"); 
                        diag.RestoreDirectory = true;
                        diag.OverwritePrompt = true;
                        if (diag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // RecToTxt is given the view file and the chosen text file. The menu
                            // item's Tag picks the range: "ExportAll" exports everything,
                            // "ExportView" only the visible span given by start and end time in
                            // seconds and milliseconds. Any other Tag leaves bResult false, which
                            // is reported the same way as a failed export.
                            rec = new RecToTxt(szViewFile, diag.FileName, mres);
                            bResult = false;
                            if (0 == String.Compare(btnSender.Tag as String, "ExportAll"))
                            {
                                bResult = rec.ExportAction();
                            }
                            if (0 == String.Compare(btnSender.Tag as String, "ExportView"))
                            {
                                bResult = rec.ExportAction(
                                            plot.GetStartTimeViewedSec(),
                                            plot.GetStartTimeViewedMSec(),
                                            plot.GetEndTimeViewedSec(),
                                            plot.GetEndTimeViewedMSec()
                                    );
                            }
                            if (bResult == false)
                            {
                                szErrMsg = mres.GetString("Form1_ExportErr"); 
                                MessageBox.Show(szErrMsg, mres.GetString("Form1_Err"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }
            }
        }

        private void OnPlotExportPush(Object sender, EventArgs e)
        {
            DropDownMenuItem mi;

            // Pushing the export toolbar entry opens its drop-down menu; a sender of another type
            // is ignored.
            mi = sender as DropDownMenuItem;
            if (mi != null)
            {
                mi.Show();
            }
        }

        private void OnGridAction(Object sender, EventArgs e)
        {
            RecordView plotView = null;
            MPlot plot = null;
            ButtonItem btnSender = sender as ButtonItem;

            // Grid buttons are dispatched on their Tag string; a Tag matching none of the five
            // values changes nothing. Unlike the scrolling buttons, there is no IsDataValid check
            // before acting.
            plot = null;
            plotView = GetActivePlotFile();
            if (plotView != null)
            {
                plot = plotView.GetPlotObject();
                if (plot != null)
                {
                    if (0 == String.Compare(btnSender.Tag as String, "GridX-"))
                    {
                        plot.DecrementGridX();
                    }
                    else if (0 == String.Compare(btnSender.Tag as String, "GridX+"))
                    {
                        plot.IncrementGridX();
                    }
                    else if (0 == String.Compare(btnSender.Tag as String, "GridY-"))
                    {
                        plot.DecrementGridY();
                    }
                    else if (0 == String.Compare(btnSender.Tag as String, "GridY+"))
                    {
                        plot.IncrementGridY();
                    }
                    else if (0 == String.Compare(btnSender.Tag as String, "GridDefault"))
                    {
                        plot.SetDefaultGrid();
                    }
                }
            }
        }

        private void PlotScrollingAction(Object sender, EventArgs e)
        {            
            RecordView plotView = null;
            MPlot plot = null;
            ButtonItem btnSender = sender as ButtonItem;

            plot = null;
            plotView = GetActivePlotFile();
            if (plotView != null)
            {
                plot = plotView.GetPlotObject();
                if (plot != null)
                {
                    // Invalid data ends the command before any Tag is compared.
                    if (plot.IsDataValid() == false)
                        return;
                    // Steps by Tag: 1 for PlotLeft and PlotRight, 10 for PlotBigLeft and
                    // PlotBigRight and 1024 for the page buttons, passed to moveLeft or moveRight;
                    // PlotBegin and PlotEnd jump with setBegin and setEnd. The arrow keys use the
                    // same 1 and 10 steps through MoveTrends.
                    if (0 == String.Compare(btnSender.Tag as String, "PlotBegin"))
                    {
                        plot.setBegin();
                    }
                    else if (0 == String.Compare(btnSender.Tag as String, "PlotPageLeft"))
                    {
                        plot.moveLeft(1024);
                    }
                    else if (0 == String.Compare(btnSender.Tag as String, "PlotBigLeft"))
                    {
                        plot.moveLeft(10);
                    }
                    else if (0 == String.Compare(btnSender.Tag as String, "PlotLeft"))
                    {
                        plot.moveLeft(1);
                    }
                    else if (0 == String.Compare(btnSender.Tag as String, "PlotRight"))
                    {
                        plot.moveRight(1);
                    }
                    else if (0 == String.Compare(btnSender.Tag as String, "PlotBigRight"))
                    {
                        plot.moveRight(10);
                    }
                    else if (0 == String.Compare(btnSender.Tag as String, "PlotPageRight"))
                    {
                        plot.moveRight(1024);
                    }
                    else if (0 == String.Compare(btnSender.Tag as String, "PlotEnd"))
                    {
                        plot.setEnd();
                    }
                } // if (plot != null)
            } // if (plotView != null)
        } // PlotScrollingAction



        private void OnResolveDockControlEvent(object sender, ResolveDockControlEventArgs e)
        {
            RECENT_OPENED_DOC doc = null;
            RECENT_SCH_DATA sch = null;
            RECENT_TXT_DATA txt = null;
            RECENT_ES12INPUTS_DATA es12 = null;
            RECENT_ES03CONFIG_DATA es03 = null;
            int i;

            // lai holds the layout information filled by LoadLayoutAdditionalInfo; when it is null
            // nothing is resolved.
            if (lai != null)
            {
                // No documents were read, for example when the layout holds only a recording.
                if ((lai.tabdocs == null) || (lai.tabdocs.Length <= 0))
                {
                    return;
                }
                // Each entry whose guid equals the requested one is reopened with that guid passed
                // on; the loop does not stop at a match, so two entries with the same guid are
                // both opened. Type 1 opens a schematic with its stored data, 3 to 6 open text
                // files with the type passed along, 7 and 8 open the ES12 inputs and ES03 config
                // files, and type 2 or any other value opens nothing.
                for (i = 0; i < lai.tabdocs.Length; i++)
                {
                    doc = lai.tabdocs[i];
                    if (e.Guid.Equals(doc.guid))
                    {
                        switch (doc.type)
                        {
                            case 1:
                                sch = doc.data as RECENT_SCH_DATA;
                                OpenSchFile(doc.filename, e.Guid, null, sch, false);
                                break;
                            case 2:
                                break;
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                                txt = doc.data as RECENT_TXT_DATA;
                                OpenTxtFile(doc.filename, e.Guid, doc.type, null, txt);
                                break;
                            case 7:
                                es12 = doc.data as RECENT_ES12INPUTS_DATA;
                                OpenES12InputsFile(doc.filename, e.Guid, es12, false);
                                break;
                            case 8:
                                es03 = doc.data as RECENT_ES03CONFIG_DATA;
                                OpenES03ConfigFile(doc.filename, e.Guid, es03, false);
                                break;
                            default:
                                break;
                        }
                        
                    }
                }
            }
        }

        private void SaveLayoutAdditionalInfo(String dir, String name)
        {
            XmlTextWriter xWriter = null;
            int i;
            DockControl[] dcs = null;
            Sch s;
            CTRL_PROP cp, cp1;
            RichTextBox rtb = null;
            CTRL_PROP cp3 = null;
            ES03Form es03;

            cp = null;
            es03 = null;
            cp1 = null;
            ES12Form es12 = null;
            s = null;

            // Example: dir "layouts" and name "Main" give layouts\Main_layout_additional_info.xml,
            // the same path LoadLayoutAdditionalInfo builds. The null encoding makes XmlTextWriter
            // write UTF-8, and an existing file is overwritten.
            xWriter = new XmlTextWriter(String.Format("{0}\\{1}_layout_additional_info.xml", dir, name), null);
            xWriter.Formatting = Formatting.Indented;
            xWriter.WriteStartDocument();
            xWriter.WriteStartElement("LayoutAdditionalInfo");
            xWriter.WriteStartElement("TabbedDocuments");
            // One element is written per dock control, chosen by the control's Name; names other
            // than the four below are skipped. Each branch takes Controls[0] as the document view
            // and its Tag as the CTRL_PROP holding file type and name.
            dcs = sandDockManager1.GetDockControls();
            if (dcs != null)
            {
                for (i = 0; i < dcs.Length; i++)
                {
                    if (0 == String.Compare(dcs[i].Name, "Sch"))
                    {
                        // Attribute names here must match those LoadLayoutSchInfo looks for: guid,
                        // type, filename, usingnewcomponents, x, y and zoom.
                        s = dcs[i].Controls[0] as Sch;
                        cp3 = dcs[i].Controls[0].Tag as CTRL_PROP;
                        xWriter.WriteStartElement("Sch");
                        xWriter.WriteAttributeString("guid", dcs[i].Guid.ToString());
                        xWriter.WriteAttributeString("type", Convert.ToString(cp3.filetype));
                        xWriter.WriteAttributeString("filename", Convert.ToString(cp3.filename));
                        xWriter.WriteAttributeString("usingnewcomponents", Convert.ToString(s.UsingNewComponents));
                        xWriter.WriteAttributeString("x", Convert.ToString(s.SheetXOffset));
                        xWriter.WriteAttributeString("y", Convert.ToString(s.SheetYOffset));
                        xWriter.WriteAttributeString("zoom", Convert.ToString(s.SheetZoom));
                        xWriter.WriteEndElement();
                    }
                    else if (0 == String.Compare(dcs[i].Name, "RichTextBox"))
                    {
                        rtb = dcs[i].Controls[0] as RichTextBox;
                        cp = dcs[i].Controls[0].Tag as CTRL_PROP;
                        // The element is named Txt although the dock control is named RichTextBox;
                        // the text box's current scroll positions are stored with it.
                        xWriter.WriteStartElement("Txt");
                        xWriter.WriteAttributeString("guid", dcs[i].Guid.ToString());
                        xWriter.WriteAttributeString("type", Convert.ToString(cp.filetype));
                        xWriter.WriteAttributeString("filename", Convert.ToString(cp.filename));
                        {
                            Point sc = GetRichTextBoxScrollPos(rtb);
                            xWriter.WriteAttributeString("xScroll", (sc.X).ToString());
                            xWriter.WriteAttributeString("yScroll", (sc.Y).ToString());
                        }
                        xWriter.WriteEndElement();
                    }
                    else if (0 == String.Compare(dcs[i].Name, "ES12Inputs"))
                    {
                        es12 = dcs[i].Controls[0] as ES12Form;
                        cp1 = dcs[i].Controls[0].Tag as CTRL_PROP;
                        xWriter.WriteStartElement("ES12Inputs");
                        xWriter.WriteAttributeString("guid", dcs[i].Guid.ToString());
                        xWriter.WriteAttributeString("type", Convert.ToString(cp1.filetype));
                        xWriter.WriteAttributeString("filename", Convert.ToString(cp1.filename));
                        // For ES12Inputs the form's own scroll bar values are stored, while
                        // ES03Config below gets only guid, type and filename.
                        xWriter.WriteAttributeString("xScroll", es12.HorizontalScroll.Value.ToString());
                        xWriter.WriteAttributeString("yScroll", es12.VerticalScroll.Value.ToString());
                        xWriter.WriteEndElement();
                    }
                    else if (0 == String.Compare(dcs[i].Name, "ES03Config"))
                    {
                        es03 = dcs[i].Controls[0] as ES03Form;
                        cp = dcs[i].Controls[0].Tag as CTRL_PROP;
                        xWriter.WriteStartElement("ES03Config");
                        xWriter.WriteAttributeString("guid", dcs[i].Guid.ToString());
                        xWriter.WriteAttributeString("type", Convert.ToString(cp.filetype));
                        xWriter.WriteAttributeString("filename", Convert.ToString(cp.filename));
                        xWriter.WriteEndElement();
                    }
                }
            }
            // These two calls close TabbedDocuments and then the root LayoutAdditionalInfo
            // element.
            xWriter.WriteEndElement();
            xWriter.WriteEndElement();
            xWriter.Flush();
            xWriter.Close();
        }

        private Boolean LoadLayoutAdditionalInfo(String dir, String name)
        {
            Boolean bResult;
            String szFile = null;

            // Same path formula as SaveLayoutAdditionalInfo. The four loaders each open the file
            // on their own and run in the order schematic, text, ES12 inputs, ES03 config; the
            // first one returning false skips the rest and makes the whole load return false.
            szFile = String.Format("{0}\\{1}_layout_additional_info.xml", dir, name);
            bResult = true;

            if (bResult)
            {
                bResult = LoadLayoutSchInfo(szFile);
            }
            if (bResult)
            {
                bResult = LoadLayoutTxtInfo(szFile);
            }
            if (bResult)
            {
                bResult = LoadLayoutES12InputsInfo(szFile);
            }
            if (bResult)
            {
                bResult = LoadLayoutES03ConfigInfo(szFile);
            }

            return bResult;
        }

        private Boolean LoadLayoutSchInfo(String xmlname)
        {
            XmlTextReader xReader = null;
            RECENT_SCH_DATA data;
            RECENT_OPENED_DOC doc = null;
            Boolean bResult;

            data = null;
            // With XmlResolver set to null, external resources referenced by the file are not
            // resolved.
            xReader = new XmlTextReader(xmlname);
            xReader.XmlResolver = null;
            bResult = true;
            try
            {
                // ReadToFollowing moves to the first Sch element anywhere in the file, and the
                // loop then walks its Sch siblings. When the file has no Sch element, the reader
                // has no attributes, nothing is added and ReadToNextSibling ends the loop.
                xReader.ReadToFollowing("Sch");
                do
                {
                    if (xReader.HasAttributes)
                    {
                        // lai must already exist here. Each Sch element with attributes grows
                        // lai.tabdocs by one slot and keeps the entries already there, e.g. two
                        // earlier entries plus one Sch element give length 3 with the new entry
                        // last.
                        if (lai.tabdocs == null)
                        {
                            lai.tabdocs = new RECENT_OPENED_DOC[1];
                        }
                        else
                        {
                            Array.Resize(ref lai.tabdocs, lai.tabdocs.Length + 1);
                        }
                        doc = new RECENT_OPENED_DOC();
                        data = new RECENT_SCH_DATA();
                        doc.data = data;
                        // Attributes are matched by exact, case-sensitive name; unknown ones are
                        // skipped and missing ones leave the field as newly constructed. The type
                        // value read here is what OnResolveDockControlEvent switches on when
                        // reopening.
                        for (int i = 0; i < xReader.AttributeCount; i++)
                        {
                            xReader.MoveToAttribute(i);
                            if (0 == String.Compare(xReader.Name, "guid"))
                            {
                                // A malformed guid or a non-integer type, x, y or zoom throws, and
                                // the catch below turns that into a false result for the whole
                                // load.
                                Guid g = new Guid(xReader.Value);
                                doc.guid = g;
                                continue;
                            }
                            if (0 == String.Compare(xReader.Name, "type"))
                            {
                                doc.type = Convert.ToInt32(xReader.Value);
                                continue;
                            }
                            if (0 == String.Compare(xReader.Name, "filename"))
                            {
                                doc.filename = xReader.Value;
                                continue;
                            }
                            if (0 == String.Compare(xReader.Name, "usingnewcomponents"))
                            {
                                data.bNewComponents = Convert.ToBoolean(xReader.Value);
                                continue;
                            }
                            if (0 == String.Compare(xReader.Name, "x"))
                            {
                                data.xOffset = Convert.ToInt32(xReader.Value);
                                continue;
                            }
                            if (0 == String.Compare(xReader.Name, "y"))
                            {
                                data.yOffset = Convert.ToInt32(xReader.Value);
                                continue;
                            }
                            if (0 == String.Compare(xReader.Name, "zoom"))
                            {
                                data.zoom = Convert.ToInt32(xReader.Value);
                                continue;
                            }
                        } // for (...)
                        lai.tabdocs[lai.tabdocs.Length - 1] = doc;
                    }
                } while (xReader.ReadToNextSibling("Sch"));
            }
            catch (Exception)
            {
                bResult = false;
            }
            // The reader is closed after both success and failure, since the catch does not
            // return.
            if (xReader != null)
            {
                xReader.Close();
            }
            return bResult;
        }
    }
}
