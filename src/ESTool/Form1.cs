/*
 * Implements the main window's command handlers for opening files and projects, saving, compiling,
 * printing, and connecting to a controller. Open documents are found by walking
 * sandDockManager1.Documents and reading the Name of each document's first child control: "Sch",
 * "ES12Form", "ES03Form", "RichTextBox" or a RecordView name. Each document's CTRL_PROP in Tag
 * holds its file name and the last known modify time. Saves refresh that time, and
 * ReloadModifiedDocuments compares against it to detect outside edits. The link object Com is
 * created by ConnectDev and released by DisconnectDev. CommStatusNotify fills currRunPrgName and
 * currRunDateTime, which CheckBinNameDate later reads. Printing shares gdocs, gpdoc, gpsch,
 * gCurPagePrinted and gPagesToPrint between PrintCmd, PrepareSchDocumentToPrint and
 * PrintPageHandler.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Resources;
using System.Runtime.InteropServices;
using System.Timers;
using System.Xml.Serialization;
using System.IO;
using System.Drawing.Printing;

namespace ESTool
{
	unsafe public partial class Form1 : System.Windows.Forms.Form
	{
        private void OpenFileCmd(Object sender, EventArgs e)
        {
            // The true/false result of OpenFileAction is not needed by the menu handler, so it is
            // dropped.
            OpenFileAction();
        }

        /// <summary>
        /// Returns true only when the user picked a file and it was passed to OpenSchFile.
        /// Cancelling the dialog returns false and opens nothing.
        /// </summary>
        private bool OpenFileAction()
        {
            OpenFileDialog openFileDialog1 = null;
            bool bRet;

            openFileDialog1 = new OpenFileDialog();
            // The filter string and dialog title are read from the mres resources instead of being
            // written inline.
            openFileDialog1.Filter = mres.GetString("Form1_FileFilterProtel");
            // FilterIndex counts from 1, so this selects the first filter in the resource string.
            openFileDialog1.FilterIndex = 1;
            // With RestoreDirectory set, the dialog puts the process's current directory back
            // after it closes, so relative paths used elsewhere keep working.
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.Multiselect = false;
            openFileDialog1.Title = mres.GetString("Form1_OpenFile");
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                OpenSchFile(openFileDialog1.FileName, Guid.Empty, null, null, false);
                bRet = true;
            }
            else
            {
                bRet = false;
            }
            return bRet;
        }

        private void ExitCmd(Object sender, EventArgs e)
        {
            // Application.Exit runs the closing logic of every form, save questions included, and
            // ends the message loop unless one of them is cancelled.
            Application.Exit();
        }

        /// <summary>
        /// Maps a device type code to its model name, for example 3 gives "DKS-100" and 8 gives
        /// "ES-12". Codes 0 to 10 have names. Any other value, -1 included, gives the localized
        /// unknown-PLC text.
        /// </summary>
        private string DevTypeToString(int iDevType)
        {
            string strRet;

            switch (iDevType)
            {
                case 0:
                    strRet = "EMC-2";
                    break;
                case 1:
                    strRet = "SMC-2";
                    break;
                case 2:
                    strRet = "SMC-3";
                    break;
                case 3:
                    strRet = "DKS-100";
                    break;
                case 4:
                    strRet = "DKS-120";
                    break;
                case 5:
                    strRet = "ES-10";
                    break;
                case 6:
                    strRet = "ES-15";
                    break;
                case 7:
                    strRet = "ES-16";
                    break;
                case 8:
                    strRet = "ES-12";
                    break;
                case 9:
                    strRet = "ESPS-11";
                    break;
                case 10:
                    strRet = "ES-03";
                    break;
                default:
                    strRet = mres.GetString("Form1_UnknownPLC");
                    break;
            }
            return strRet;
        }

        private void OnConnectButton(Object sender, EventArgs e)
        {
            // The dialog is created with the resource set so it can show localized texts.
            ConnectDevDlg dlg = null;

            dlg = new ConnectDevDlg(mres);
            // The dialog is told a project is available only when one is loaded and it has an
            // active configuration.
            dlg.m_bProjectAvailable = ((false == pt.IsEmpty()) && (pt.HaveActiveCfg()));
            if (dlg.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }
            // The start button is disabled before connecting; closing the link again (refused
            // controller, failed setup) re-enables it through CommStatusNotify.
            StartComm.Enabled = false;
            // The chosen type is passed straight on. A value of -1 makes ConnectDev take every
            // link setting from the active configuration instead.
            ConnectDev(dlg.m_iDevType);
        }

        private void ConnectDev(int iDevType)
        {
            // ctprop stays null unless the settings come from the active configuration. Only then
            // are the port and parameters written back into it below.
            DEV_PROP ctprop;
            string pszLastCommPort = null;
            string pszComParams = null;
            string pszComParams2;
            int swDevType;
            bool bActiveCfgValid = false;
            int iProto;
            int iDevAddress;
            string pszDevName = null;

            // Any existing link is closed first, so there is never more than one CommunicForm. The
            // field Com is replaced on the next line.
            DisconnectDev();

            Com = new CommunicForm(mres);

            // The link reports messages through pNotify, so routing it to ReceiveAction makes its
            // output appear in this form.
            Com.pNotify = new NotifyMethods(ReceiveAction);

            // Defaults used when a device type was picked explicitly: protocol 0, address 1, and
            // an empty port and parameter string.
            swDevType = iDevType;
            iProto = 0;
            iDevAddress = 1;

            pszLastCommPort = string.Empty;
            pszComParams = string.Empty;
            ctprop = null;
            bActiveCfgValid = false;
            // With -1 all settings come from the active configuration's DEV_PROP. If there is
            // none, the method returns before the permission check and before SetCT.
            if (iDevType == -1)
            {
                ctprop = pt.GetActiveCfgDevProp();
                if (ctprop == null)
                {
                    return;
                }
                else
                {
                    swDevType = ctprop.Sterownik;
                    iProto = ctprop.Protokol;
                    iDevAddress = ctprop.Adres;
                    pszLastCommPort = ctprop.pszLastCommPort;
                    pszComParams = ctprop.pszComParams;
                    bActiveCfgValid = true;

                }
            }

            // A device type not allowed by the current functionality is refused. The message names
            // the model through DevTypeToString, and the link just created is disposed again.
            if (!(Module1.DevicePermitted(swDevType, Module1.GetCurrentFunctionality())))
            {
                pszDevName = this.DevTypeToString(swDevType);

                ReceiveAction(2, string.Format(mres.GetString("Form1_DevPermitted1"), pszDevName), null);
                this.DisconnectDev();
                return;
            }


            // System komunikacji

            if (Com.SetCT(swDevType, iProto, iDevAddress, pszLastCommPort, pszComParams) == 0)
            {
                // SetCT returning 0 means the link could not be set up. It is torn down at once,
                // and the start button comes back when the link reports its closed state.
                this.DisconnectDev();
                return;
            }
            // Only active-configuration connections write back the port name and the short control
            // string actually used. string.Compare is case-sensitive here, so even a case
            // difference counts as a change and marks the project as changed.
            if (bActiveCfgValid)
            {
                // Na wypadek, gdybyWarstwa komunikacyjna na nowo zainicjalizowała nazwę komunikacyjną (tzn. COMn).
                pszLastCommPort = Com.GetCommName();
                pszComParams2 = Com.GetShortControlString();
                if (0 != string.Compare(ctprop.pszLastCommPort, pszLastCommPort))
                {
                    ctprop.pszLastCommPort = pszLastCommPort;
                    this.bPropertyGridChanged = true		// Activate 'Save Docs' button
                        ;
                }
                if (0 != string.Compare(ctprop.pszComParams, pszComParams2))
                {
                    ctprop.pszComParams = pszComParams2;
                    this.bPropertyGridChanged = true		// Activate 'Save Docs' button
                        ;
                }
            }

            // Watching starts only after every check and SetCT have succeeded. DisconnectDev stops
            // it before the link is released.
            ListWatch.Start(Com);
        }

        /// <summary>
        /// Does nothing when no link is open. The teardown order is: stop ListWatch, which was
        /// started with Com; let every schematic run StopNetRs; dispose Com; then reset the status
        /// icon and texts.
        /// </summary>
        private void DisconnectDev()
        {
            if (this.Com != null)
            {
                this.ListWatch.Stop();

                this.CancelAllSchNetRs();

                if (this.Com != null)
                    this.Com.Dispose();
                // A null Com is what CommStatusNotify tests to drop connect and error messages
                // that arrive after the link is gone.
                this.Com = null;
                // The icon and texts are reset here directly, rather than left for a later status
                // message.
                this.trStatus.Icon = this.iconTrNone;
                this.ClearStatusTexts();
            }
        }

        private void OnDisconnectButton(Object sender, EventArgs e)
        {
            this.DisconnectDev();
        }

        /// <summary>
        /// Shows the link state sent by Com: the connection icon, the controller's status texts
        /// from the WINMSG_COMM_STATUS_CONNECT array { type, program name, program date, run state
        /// 0 stop / 1 RAM / 2 flash, cycle ms, forced count }, and the connect buttons. Safe from
        /// the polling thread; a message arriving after the link closed is dropped.
        /// </summary>
        public void CommStatusNotify(int iType, object o)
        {
            // The payload is expected as an object array. Any other type gives null, and the
            // connect case then ignores the message.
            object[] st = o as object[];

            // When called from another thread, the method re-posts itself to the UI thread with
            // BeginInvoke and returns. BeginInvoke does not wait, so the sender is not blocked by
            // UI work.
            if (this.InvokeRequired == true)
            {
                CommStatusNotifyDelegate d = new CommStatusNotifyDelegate(CommStatusNotify);
                this.BeginInvoke(d, new Object[2] { iType, o });
                return;
            }
            switch (iType)
            {
                case (int)ESUtility.MsgType.WINMSG_COMM_STATUS_CONNECT:
                    if ((Com == null) || (st == null))
                        break;
                    this.trStatus.Icon = this.iconTrOK;
                    // The element is unboxed straight to int, so the sender must put a boxed int
                    // in slot 0.
                    systemName.Text = DevTypeToString((int)st[0]);
                    currRunPrgName = st[1] as string;
                    // The date is kept boxed as a ValueType. CheckBinNameDate casts it back to
                    // DateTime to compare it with a file's write time.
                    currRunDateTime = st[2] as ValueType;
                    // Without a date only the program name is shown. With a date, the name and
                    // date are joined by two spaces.
                    runprgName.Text = (currRunDateTime == null) ? currRunPrgName : string.Format("{0}  {1}", currRunPrgName, currRunDateTime);
                    // The run state selects one of three texts, so only 0, 1 and 2 are accepted.
                    // For example, 1 shows "RAM".
                    prgSource.Text = (new string[] { "STOP", "RAM", "FLASH" })[(int)st[3]];
                    // The cycle value is shown with a unit, for example 20 becomes "20 ms".
                    prgCycle.Text = string.Format("{0} ms", st[4]);
                    forcedAmount.Text = Convert.ToString(st[5]);
                    // Once connected, start is disabled, and stop and sending a program are
                    // enabled.
                    StartComm.Enabled = false;
                    StopComm.Enabled = true;
                    SendPrgFile.Enabled = true;
                    break;
                // These three kinds keep the link open and leave the buttons as they are. Only the
                // icon changes to the bad state and the controller texts are cleared.
                case (int)ESUtility.MsgType.WINMSG_COMM_STATUS_ERROR:
                case (int)ESUtility.MsgType.WINMSG_COMM_STATUS_TYPEKOMBI:
                case (int)ESUtility.MsgType.WINMSG_COMM_STATUS_UNDEFINED:
                    if (Com == null)
                        break;
                    this.trStatus.Icon = this.iconTrBad;
                    this.ClearStatusTexts();
                    break;
                // These are handled even when Com is already null, because they restore the idle
                // state: start enabled, stop and send disabled.
                case (int)ESUtility.MsgType.WINMSG_COMM_STATUS_DISCONNECT:
                case (int)ESUtility.MsgType.WINMSG_COMM_INIT:
                    this.trStatus.Icon = this.iconTrNone;
                    this.ClearStatusTexts();
                    StartComm.Enabled = true;
                    StopComm.Enabled = false;
                    SendPrgFile.Enabled = false;
                    break;
            }
        }

        private void ClearStatusTexts()
        {
            // Clearing currRunPrgName and currRunDateTime as well means CheckBinNameDate no longer
            // matches any file against a program that was running before.
            systemName.Text = string.Empty;
            runprgName.Text = string.Empty;
            prgSource.Text = string.Empty;
            prgCycle.Text = string.Empty;
            forcedAmount.Text = string.Empty;
            currRunPrgName = string.Empty;
            currRunDateTime = null;
        }

        //
        //  Ustawianie stanu przycisków startu, stopu itd
        //  na podstawie tego, czy okno pomiarów PlotView
        //  jest aktywne.
        //

        private void UpdatePlotUI(bool bActive)
        {
            // bTrue holds the constant true used in the comparisons below.
            bool bTrue = true;

            MPlot pPlot = null;

            RecordView pRecView = null;

            // The toolbar's visibility follows bActive. Each assignment is made only when the
            // value actually changes.
            if (bActive == true)
            {
                if (toolBar3.Visible == false)
                {
                    toolBar3.Visible = true;
                }
            }
            else
            {
                if (toolBar3.Visible == bTrue)
                {
                    toolBar3.Visible = false;
                }
            }


            // The button states below change only when the active document is a plot. For other
            // documents the buttons keep their last state.
            if ((pRecView = this.GetActivePlotFile()) != null)
            {
                if ((pPlot = pRecView.GetPlotObject()) != null)
                {
                    // While a live recording runs, text export and navigation are disabled. Going
                    // to the current sample is enabled only when GetLastProbeState returns false.
                    if (pPlot.IsLiveStarted() == true)
                    {
                        if (PlotExportToTxt.Enabled == bTrue)
                        {
                            PlotExportToTxt.Enabled = false;
                        }

                        // Klawisz 'Nowy pomiar'
                        if (pPlot.GetLastProbeState() == true)
                        {
                            PlotGotoCurrent.Enabled = false;
                        }
                        else
                        {
                            PlotGotoCurrent.Enabled = true;
                        }

                        // Klawisze 'Początek', 'Koniec', '-', '+'
                        PlotBegin.Enabled = false;
                        PlotEnd.Enabled = false;
                        PlotZoomIn.Enabled = false;
                        PlotZoomOut.Enabled = false;
                    }
                    else
                    {
                        // A stopped plot enables export, navigation and zoom. PlotGotoCurrent is
                        // left in whatever state it last had.
                        if (PlotExportToTxt.Enabled == false)
                        {
                            PlotExportToTxt.Enabled = true;
                        }

                        // Klawisze 'Początek', 'Koniec', '-', '+'
                        PlotBegin.Enabled = true;
                        PlotEnd.Enabled = true;
                        PlotZoomIn.Enabled = true;
                        PlotZoomOut.Enabled = true;
                    }
                }
            }
        }

        private void CheckModifiedState()
        {
            // bTrue is compared against EndsWith below and always holds true.
            bool bTrue = true;

            Control control = null;
            int i;
            string strText = null;
            string strModify = "*";
            bool bChanged;
            Control.ControlCollection pOpenedControls = null;
            Sch sch = null;
            ES12Form es12prj = null;
            ES03Form es03cfg = null;
            int dwDocuments;

            pOpenedControls = null;
            control = null;
            sch = null;
            es12prj = null;
            es03cfg = null;
            strText = null;



            // bDocumentsOpened is recomputed from scratch on each call. It ends up true only if at
            // least one schematic, ES12 or ES03 document is open.
            this.bDocumentsOpened = false;
            dwDocuments = sandDockManager1.Documents.Length;

            for (i = 0; i < dwDocuments; i++)
            {
                pOpenedControls = sandDockManager1.Documents[i].Controls;
                // A document with no child controls cannot be identified, so it is skipped.
                if ((pOpenedControls == null) || (pOpenedControls.Count == 0))
                {
                    continue;
                }
                control = pOpenedControls[0];
                if (control == null)
                {
                    continue;
                }
                bChanged = false;
                // The kind of document is recognised only by the exact, case-sensitive Name of its
                // first control.
                if (0 == string.Compare(control.Name, "Sch"))	// Jest to widok schematu
                {
                    this.bDocumentsOpened = true;
                    sch = control as Sch;
                    // A schematic counts as changed when zmiana is not 0. The ES12 and ES03 forms
                    // use their bChanged flag instead.
                    if (0 != sch.zmiana)	// Zmiana
                    {
                        bChanged = true;
                    }
                }
                else if (0 == string.Compare(control.Name, "ES12Form"))	// Konfiguracja ES12
                {
                    this.bDocumentsOpened = true;
                    es12prj = control as ES12Form;
                    if (es12prj.bChanged)
                        bChanged = true;
                }
                else if (0 == string.Compare(control.Name, "ES03Form"))	// Konfiguracja ES03
                {
                    this.bDocumentsOpened = true;
                    es03cfg = control as ES03Form;
                    if (es03cfg.bChanged)
                        bChanged = true;
                }

                // The tab keeps at most one trailing '*': it is added only when missing and
                // removed only when present. For example "Main" becomes "Main*" after a change and
                // "Main" again after saving. Any other kind of document has bChanged false, so a
                // trailing '*' on its tab is removed as well.
                strText = sandDockManager1.Documents[i].TabText;
                if (bChanged)
                {
                    if (!strText.EndsWith("*"))
                    {
                        // Zaistniały zmiany w dokumencie, a na zakładce widoku nie ma jeszcze
                        // wymaganego znaku '*'. Teraz można zostanie on tam umieszczony.
                        sandDockManager1.Documents[i].TabText = strText + strModify;
                    }
                }
                else	// Dokument nie zmieniony od ostaniego zapisu
                {
                    if (bTrue == strText.EndsWith("*"))
                    {
                        // Usuwanie znaku modyfikacji z zakładki bieżącego widoku.
                        sandDockManager1.Documents[i].TabText = strText.Remove(strText.Length - 1, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Calls StopNetRs on every open schematic. DisconnectDev runs it before disposing the
        /// link.
        /// </summary>
        private void CancelAllSchNetRs()
        {
            int i;
            Control control = null;
            Control.ControlCollection pOpenedControls = null;
            Sch sch = null;
            int dwDocuments;

            control = null;
            sch = null;

            dwDocuments = sandDockManager1.Documents.Length;

            for (i = 0; i < dwDocuments; i++)
            {
                pOpenedControls = sandDockManager1.Documents[i].Controls;
                if ((pOpenedControls == null) || (pOpenedControls.Count == 0))
                {
                    continue;
                }
                control = pOpenedControls[0];
                if (control == null)
                {
                    continue;
                }
                if (0 == string.Compare(control.Name, "Sch"))	// Jest to widok schematu
                {
                    sch = control as Sch;
                    // W całym Sch zbierane są niezbędne dane do działania protokołu, a w 
                    //	'StopNetRs' zapisywane są ostatnio 'potrzebne' wartości do rejestrów.
                    sch.StopNetRs();
                }
            }
        }

        //
        // Powiązanie z konfiguracjami ES:
        //
        // Gdy bActiveCfgOnly == true , to plik 'control->Name' będzie zapisany jedynie
        //	wtedy, gdy będzie na liście plików tworzących aktywną konfigurację projektu.
        //
        private void SaveAllOpenedSch(bool bActiveCfgOnly)
        {
            // With bActiveCfgOnly true, only schematics whose file is in the active
            // configuration's file list are saved. ES12 and ES03 documents are not filtered by
            // that list.
            Control control = null;
            Sch sch = null;
            ES12Form es12Cfg = null;
            int dwDocuments;
            int i;
            CTRL_PROP ctrlDlgProps, ctrlDlgProps2, ctrlDlgProps3;
            ES03Form es03Cfg = null;
            bool bProcess;
            System.Windows.Forms.Control.ControlCollection pOpenedControls = null;
            System.Collections.ArrayList strList = null;

            pOpenedControls = null;
            control = null;
            sch = null;

            string pszFile;
            IntPtr pSZ;
            ctrlDlgProps = null;
            ctrlDlgProps2 = null;
            ctrlDlgProps3 = null;
            es12Cfg = null;
            ctrlDlgProps = null;
            es03Cfg = null;
            ctrlDlgProps = null;
            strList = null;

            // The file list is taken for the active configuration's own type. If it is null, the
            // method returns without saving anything.
            if (bActiveCfgOnly == true)
            {
                int type;

                type = pt.GetActiveCfgType();

                strList = pt.GetActiveCfgFiles(type);
                if (strList == null) return;
            }

            dwDocuments = sandDockManager1.Documents.Length;

            for (i = 0; i < dwDocuments; i++)
            {
                pOpenedControls = sandDockManager1.Documents[i].Controls;
                if ((pOpenedControls == null) || (pOpenedControls.Count == 0))
                {
                    continue;
                }
                control = pOpenedControls[0];
                if (control == null)
                {
                    continue;
                }
                if (0 == string.Compare(control.Name, "Sch"))	//	Jest to widok schematu
                {
                    sch = control as Sch;
                    if (sch != null)
                    {
                        bProcess = true;
                        if (bActiveCfgOnly == true)
                        {
                            ctrlDlgProps2 = sch.Tag as CTRL_PROP;
                            pszFile = ctrlDlgProps2.filename;
                            // ArrayList.Contains compares with Equals, so the stored file name
                            // must match the path exactly, including letter case.
                            if (strList.Contains(pszFile) == false)
                                bProcess = false;
                        }
                        if (bProcess == true)
                        {
                            if (sch.zmiana != 0)
                            {
                                // A schematic is written only when zmiana is not 0, so unchanged
                                // files keep their modify time.
                                sch.schSave();
                                ctrlDlgProps3 = sch.Tag as CTRL_PROP;
                                if (ctrlDlgProps3 != null)
                                {
                                    // After saving, the file's new modify time is read back
                                    // through an ANSI copy of the path, which is freed at once.
                                    // Storing it keeps ReloadModifiedDocuments from taking this
                                    // save for an outside change.
                                    pSZ = Marshal.StringToHGlobalAnsi(ctrlDlgProps3.filename);
                                    ctrlDlgProps3.shFileModifyTime = Module1.GetFileModifyTime((sbyte*)pSZ.ToPointer());
                                    Marshal.FreeHGlobal(pSZ);
                                }
                            }
                        }
                    }
                }
                else if (0 == string.Compare(control.Name, "ES12Form"))	//	Konfiguracja ES12
                {
                    es12Cfg = control as ES12Form;
                    if (es12Cfg != null)
                    {
                        // ES12 configurations are written only when bChanged is set, then their
                        // stored modify time is refreshed.
                        if (es12Cfg.bChanged)
                        {
                            es12Cfg.SaveES12ConfigFile();
                            ctrlDlgProps2 = es12Cfg.Tag as CTRL_PROP;
                            if (ctrlDlgProps2 != null)
                            {
                                pSZ = Marshal.StringToHGlobalAnsi(ctrlDlgProps2.filename);
                                ctrlDlgProps2.shFileModifyTime = Module1.GetFileModifyTime((sbyte*)pSZ.ToPointer());
                                Marshal.FreeHGlobal(pSZ);
                            }
                        }
                    }
                }
                else if (0 == string.Compare(control.Name, "ES03Form"))	//	Konfiguracja ES03
                {
                    es03Cfg = control as ES03Form;
                    if (es03Cfg != null)
                    {
                        // ES03 configurations are written without checking a change flag, then
                        // their stored modify time is refreshed.
                        es03Cfg.SaveES03ConfigFile();
                        ctrlDlgProps2 = es03Cfg.Tag as CTRL_PROP;
                        if (ctrlDlgProps2 != null)
                        {
                            pSZ = Marshal.StringToHGlobalAnsi(ctrlDlgProps2.filename);
                            ctrlDlgProps2.shFileModifyTime = Module1.GetFileModifyTime((sbyte*)pSZ.ToPointer());
                            Marshal.FreeHGlobal(pSZ);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true at the first changed schematic, ES12 or ES03 document. Text and plot
        /// documents are never counted. With no documents open it returns false.
        /// </summary>
        private bool IsAnyDocumentModified()
        {
            Control control = null;
            bool bRet;
            int i;
            Control.ControlCollection pOpenedControls = null;
            ES03Form es03Cfg = null;
            ES12Form es12Cfg = null;
            Sch sch = null;
            int nDocuments;

            control = null;
            sch = null;
            es12Cfg = null;
            es03Cfg = null;


            nDocuments = sandDockManager1.Documents.Length;
            bRet = false;

            for (i = 0; i < nDocuments; i++)
            {
                pOpenedControls = sandDockManager1.Documents[i].Controls;
                if ((pOpenedControls == null) || (pOpenedControls.Count == 0))
                {
                    continue;
                }
                control = pOpenedControls[0];
                if (control == null)
                    continue;
                if (0 == string.Compare(control.Name, "Sch"))	//	Jest to widok schematu
                {
                    sch = control as Sch;
                    if ((sch != null) && (sch.zmiana != 0))
                    {
                        bRet = true;
                        break;
                    }
                }
                else if (0 == string.Compare(control.Name, "ES12Form"))	//	Konfiguracja ES12
                {
                    es12Cfg = control as ES12Form;
                    if ((es12Cfg != null) && (es12Cfg.bChanged))
                    {
                        bRet = true;
                        break;
                    }
                }
                else if (0 == string.Compare(control.Name, "ES03Form"))	//	Konfiguracja ES03
                {
                    es03Cfg = control as ES03Form;
                    if ((es03Cfg != null) && (es03Cfg.bChanged))
                    {
                        bRet = true;
                        break;
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// For each open file whose modify time on disk differs from the stored one, the new time
        /// is stored first. Then schematics and ES12 and ES03 forms are reopened only if the user
        /// answers Yes, while program text files are reloaded without asking. Because the time is
        /// stored before asking, a No answer is not asked again until the file changes once more.
        /// </summary>
        private void ReloadModifiedDocuments()
        {
            Control control = null;
            CTRL_PROP ctrlDlgProps = null;
            Control.ControlCollection pOpenedControls = null;
            RichTextBox richText = null;
            StreamReader sr;
            ES03Form es03Cfg = null;

            Sch sch = null;
            ES12Form es12Cfg = null;

            long shCurFileModifyTime;
            Point scollPos;
            long filetime1;
            IntPtr pSZ;

            string strText = null;
            control = null;
            ctrlDlgProps = null;
            richText = null;
            sr = null;
            es03Cfg = null;
            es12Cfg = null;
            sch = null;
            es12Cfg = null;

            // Nothing is checked while bUpdateFilePending is set.
            if (this.bUpdateFilePending == true)
                return;

            // Nie udostępniamy opcji tego polecenia na pasku menu, gdy trwa przesyłanie pliku.

            int nDocuments = sandDockManager1.Documents.Length;
            for (int i = 0; i < nDocuments; i++)
            {
                pOpenedControls = sandDockManager1.Documents[i].Controls;
                if ((pOpenedControls == null) || (pOpenedControls.Count == 0))
                {
                    continue;
                }
                control = pOpenedControls[0];
                if (control == null)
                    continue;
                if (0 == string.Compare(control.Name, "Sch"))	//	Jest to widok schematu
                {
                    sch = control as Sch;
                    ctrlDlgProps = sch.Tag as CTRL_PROP;
                    if (ctrlDlgProps != null)
                    {
                        pSZ = Marshal.StringToHGlobalAnsi(ctrlDlgProps.filename);
                        shCurFileModifyTime = Module1.GetFileModifyTime((sbyte*)pSZ.ToPointer());
                        Marshal.FreeHGlobal(pSZ);
                        // Any difference in the value counts as a change, whether the time is
                        // newer or older.
                        if (shCurFileModifyTime != ctrlDlgProps.shFileModifyTime)
                        {
                            ctrlDlgProps.shFileModifyTime = shCurFileModifyTime;
                            if (this.ReloadFileQuestionDialog(ctrlDlgProps.filename))
                            {
                                sch.schReopen();
                            }
                        }
                    }
                }
                else if (0 == string.Compare(control.Name, "ES12Form"))	//	Jest to widok konfiguracji ES12
                {
                    es12Cfg = control as ES12Form;
                    ctrlDlgProps = es12Cfg.Tag as CTRL_PROP;
                    if (ctrlDlgProps != null)
                    {
                        pSZ = Marshal.StringToHGlobalAnsi(ctrlDlgProps.filename);
                        shCurFileModifyTime = Module1.GetFileModifyTime((sbyte*)pSZ.ToPointer());
                        Marshal.FreeHGlobal(pSZ);
                        if (shCurFileModifyTime != ctrlDlgProps.shFileModifyTime)
                        {
                            ctrlDlgProps.shFileModifyTime = shCurFileModifyTime;
                            if (this.ReloadFileQuestionDialog(ctrlDlgProps.filename))
                            {
                                es12Cfg.ReopenES12ConfigFile();
                            }
                        }
                    }
                }
                else if (0 == string.Compare(control.Name, "RichTextBox"))	//	Jest to plik programu
                {
                    richText = control as RichTextBox;
                    ctrlDlgProps = richText.Tag as CTRL_PROP;
                    if (ctrlDlgProps != null)
                    {
                        pSZ = Marshal.StringToHGlobalAnsi(ctrlDlgProps.filename);
                        filetime1 = Module1.GetFileModifyTime((sbyte*)pSZ.ToPointer());
                        Marshal.FreeHGlobal(pSZ);
                        // Program text is reloaded silently, because it is shown without its own
                        // change tracking here.
                        if (filetime1 != ctrlDlgProps.shFileModifyTime)
                        {
                            ctrlDlgProps.shFileModifyTime = filetime1;
                            try
                            {
                                // The file is read as Windows code page 1250 text.
                                sr = new StreamReader(ctrlDlgProps.filename, System.Text.Encoding.GetEncoding(1250));

                                strText = sr.ReadToEnd();
                                sr.Close();
                                scollPos = new Point();
                                // Replacing Text moves the view, so the scroll position is saved
                                // before and restored after, and the user stays at the same place.
                                scollPos = this.GetRichTextBoxScrollPos(richText);
                                richText.Text = strText;
                                this.SetRichTextBoxScrollPos(richText, scollPos);
                            }
                            catch (System.Exception)
                            {
                                // The file could not be read now; the next pass tries again.
                                ctrlDlgProps.shFileModifyTime = 0;
                            }
                        }
                    }
                }
                else if (0 == string.Compare(control.Name, "ES03Form"))	//	Konfiguracja ES03
                {
                    es03Cfg = control as ES03Form;
                    ctrlDlgProps = es03Cfg.Tag as CTRL_PROP;
                    if (ctrlDlgProps != null)
                    {
                        pSZ = Marshal.StringToHGlobalAnsi(ctrlDlgProps.filename);
                        filetime1 = Module1.GetFileModifyTime((sbyte*)pSZ.ToPointer());
                        Marshal.FreeHGlobal(pSZ);
                        if (filetime1 != ctrlDlgProps.shFileModifyTime)
                        {
                            ctrlDlgProps.shFileModifyTime = filetime1;
                            if (this.ReloadFileQuestionDialog(ctrlDlgProps.filename))
                            {
                                es03Cfg.ReopenES03ConfigFile();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only for Yes. The message shows the file name inside the localized text.
        /// </summary>
        private bool ReloadFileQuestionDialog(string filename)
        {
            bool bRet;
            DialogResult result = DialogResult.None;

            result = MessageBox.Show(
                string.Format(mres.GetString("Form1_FileModifiedOutside"), filename),
                "ESTool",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                bRet = true;
            }
            else
            {
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Enables or disables the first control of every document. It always returns true.
        /// </summary>
        private bool EnableAllDocuments(bool bEnable)
        {
            int i;
            Control.ControlCollection pOpenedControls = null;
            Control control = null;
            int nDocuments = sandDockManager1.Documents.Length;

            for (i = 0; i < nDocuments; i++)
            {
                pOpenedControls = sandDockManager1.Documents[i].Controls;
                if ((pOpenedControls == null) || (pOpenedControls.Count == 0))
                {
                    continue;
                }
                control = pOpenedControls[0];
                if (control != null)
                {
                    control.Enabled = bEnable;
                }
            }
            bool bRet = true;
            return bRet;
        }

        //
        //	Powiązanie z konfiguracjami ES:
        //
        //	Metoda ta zapisze bieżący (najpierw aktywny) dokument, bez względu na to czy jest
        //	on aktualnym plikiem w aktualnej konfiguracji CPrjTree:: m_pActiveConfig.
        //	(Czyli bez znaczenia jest to jaki jest aktualny LoadSet w konfiguracji).
        //
		private void SaveActiveDocument()
		{            
            Control control = null;
            Sch sch = null;
            CTRL_PROP ctrlDlgProps = null;
            ES12Form es12 = null;
            ES03Form es03 = null;
            Control.ControlCollection pOpenedControls = null;
            TD.SandDock.DockControl activeDoc = null;
            IntPtr pSZ;

            pOpenedControls = null;
            control = null;
            sch = null;
            ctrlDlgProps = null;
            es12 = null;
            es03 = null;

            // Only the focused tabbed document is saved. Without one, nothing happens.
            activeDoc = sandDockManager1.ActiveTabbedDocument;
            if (activeDoc == null)
            {
                return;
            }
            pOpenedControls = activeDoc.Controls;
            if ((pOpenedControls != null) && (pOpenedControls.Count != 0))
            {
                control = pOpenedControls[0];
                if (control != null)
                {
                    // The rules match SaveAllOpenedSch: a schematic or ES12 form is saved only
                    // when changed, an ES03 form always, and each save refreshes the stored modify
                    // time.
                    if (0 == string.Compare(control.Name, "Sch"))	//	Jest to widok schematu
                    {
                        sch = control as Sch;
                        if ((sch != null) && (sch.zmiana != 0))
                        {
                            sch.schSave();
                            ctrlDlgProps = sch.Tag as CTRL_PROP;
                            if (ctrlDlgProps != null)
                            {
                                pSZ = Marshal.StringToHGlobalAnsi(ctrlDlgProps.filename);
                                ctrlDlgProps.shFileModifyTime = Module1.GetFileModifyTime((sbyte*)pSZ.ToPointer());
                                Marshal.FreeHGlobal(pSZ);
                            }
                        }
                    }
                    else if (0 == string.Compare(control.Name, "ES12Form"))	//	Konfiguracja ES12
                    {
                        es12 = control as ES12Form;
                        if ((es12 != null) && (es12.bChanged))
                        {
                            es12.SaveES12ConfigFile();
                            ctrlDlgProps = es12.Tag as CTRL_PROP;
                            if (ctrlDlgProps != null)
                            {
                                pSZ = Marshal.StringToHGlobalAnsi(ctrlDlgProps.filename);
                                ctrlDlgProps.shFileModifyTime = Module1.GetFileModifyTime((sbyte*)pSZ.ToPointer());
                                Marshal.FreeHGlobal(pSZ);
                            }
                        }
                    }
                    else if (0 == string.Compare(control.Name, "ES03Form"))	//	Konfiguracja ES03
                    {
                        es03 = control as ES03Form;
                        if (es03 != null)
                        {
                            es03.SaveES03ConfigFile();
                            ctrlDlgProps = es03.Tag as CTRL_PROP;
                            if (ctrlDlgProps != null)
                            {
                                pSZ = Marshal.StringToHGlobalAnsi(ctrlDlgProps.filename);
                                ctrlDlgProps.shFileModifyTime = Module1.GetFileModifyTime((sbyte*)pSZ.ToPointer());
                                Marshal.FreeHGlobal(pSZ);
                            }
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Classifies the active document by its first control's Name: 1 schematic, 2 program text,
        /// 3 recorded plot, 4 live trend, and 0 for no document or any other kind. pControl is set
        /// only when the result is not 0.
        /// </summary>
        private int GetActiveFileType(ref Control pControl)
        {
            Control control = null;
            int nRet;
            Control.ControlCollection pOpenedControls;
            TD.SandDock.DockControl activeDoc = null;

            pOpenedControls = null;
            control = null;

            activeDoc = sandDockManager1.ActiveTabbedDocument;
            if (activeDoc == null)
            {
                nRet = 0;
                return nRet;
            }
            pOpenedControls = activeDoc.Controls;
            if ((pOpenedControls != null) && (pOpenedControls.Count != 0))
            {
                control = pOpenedControls[0];
                if (control != null)
                {
                    if (0 == string.Compare(control.Name, "Sch"))	//	Jest to widok schematu
                    {
                        pControl = control;
                        nRet = 1;
                        return nRet;
                    }
                    if (0 == string.Compare(control.Name, "RecordView"))	//	Jest to hit
                    {
                        pControl = control;
                        nRet = 3;
                        return nRet;
                    }
                    if (0 == string.Compare(control.Name, "RecordView - LiveTrend"))	//	Jest to moduł LiveTrendu
                    {
                        pControl = control;
                        nRet = 4;
                        return nRet;
                    }
                    if (0 == string.Compare(control.Name, "RichTextBox"))
                    {
                        pControl = control;
                        nRet = 2;
                        return nRet;
                    }
                }
            }
            nRet = 0;
            return nRet;
		}

        /// <summary>
        /// Returns the active document's plot (a recorded plot or a live trend), or null.
        /// </summary>
        private RecordView GetActivePlotFile()
        {
            // The type code decides, so both a recorded plot (3) and a live trend (4) return their
            // RecordView.
            Control control = null;
            int nType = GetActiveFileType(ref control);
            if (nType == 3 || nType == 4)
                return control as RecordView;
            return null;
        }

		/// <summary>
		/// The current project is closed before the chosen one is opened. If opening fails, no
		/// project stays open, and the history and layout are left untouched.
		/// </summary>
		private void OpenProjCmd(Object sender, EventArgs e)
		{            
            OpenFileDialog dlg = null;
            PRJ_PROP prjProp = null;
            dlg = new OpenFileDialog();
            dlg.Filter = mres.GetString("Form1_FileFilterPrj");
			dlg.FilterIndex = 1;
			dlg.RestoreDirectory = true;
			dlg.Multiselect = false;
			dlg.Title = mres.GetString("Form1_OpenPrj1");
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				this.pt.CloseProject();
				if (this.pt.OpenProject(dlg.FileName))
				{
                    prjProp = this.pt.GetPrjProp();

                    // Only a project that opened successfully is added to the recent list and gets
                    // its saved layout back.
                    UpdatePrjHistory(prjProp.pszPrjName, prjProp.pszPrjFile);

                    dockControl1.Activate();	// Project TreeView

                    LoadCurrentProjectLayout(prjProp.pszPrjName);
                }
			}
        }

		/// <summary>
		/// The dock layout is saved under the project name before the project closes, so reopening
		/// the project restores it.
		/// </summary>
		private void CloseProjCmd(Object sender, EventArgs e)
        {
            PRJ_PROP pProp;

            pProp = this.pt.GetPrjProp();
            if (pProp != null)
            {
                SaveCurrentProjectLayout(pProp.pszPrjName);
            }

            this.pt.CloseProject();
            // Clearing the property grid keeps it from still showing an object of the closed
            // project.
            this.propertyGrid1.SelectedObject = null;
            this.propTitle.Text = null;
        }

		private void NewProjCmd(Object sender, EventArgs e)
		{
            // Unlike CloseProjCmd, no layout is saved before the new project replaces the old one.
            this.pt.NewProject();
            this.propertyGrid1.SelectedObject = null;
            this.propTitle.Text = null;
        }

        private void CompileProjCmd(Object sender, EventArgs e)
        {
            // Changed schematics of the active configuration are saved first, so the compiler
            // reads the current sheets from disk.
            this.SaveAllOpenedSch(true);
            this.CompileActiveProj(true);
        }

        private void SaveCmd(Object sender, EventArgs e)
        {
            this.SaveActiveDocument();
        }

        /// <summary>
        /// Saves the layout first, then the project file, then every open document whatever its
        /// configuration.
        /// </summary>
        private void SaveAllCmd(Object sender, EventArgs e)
        {
            PRJ_PROP pProp;
            PRJ_PROP pProp2 = null;

            pProp = null;
            pProp2 = null;

            pProp = this.pt.GetPrjProp();
            if (pProp != null)
            {
                SaveCurrentProjectLayout(pProp.pszPrjName);
            }

            if (this.pt.SaveProject() == true)
            {
                pProp2 = this.pt.GetPrjProp();
                // The property-change flag is cleared only when the project file was saved.
                this.bPropertyGridChanged = false;
                this.UpdatePrjHistory(pProp2.pszPrjName, pProp2.pszPrjFile);
            }
            this.SaveAllOpenedSch(false);
        }

        private void ViewProjektCmd(Object sender, EventArgs e)
        {
            // This and the following View handlers each reopen one docking pane.
            dockControl1.Open();
        }

        private void ViewHistoriaCmd(Object sender, EventArgs e)
        {
            dockControl2.Open();
        }

        private void ViewWlasciwosciCmd(Object sender, EventArgs e)
        {
            dockControl3.Open();
        }

        private void ViewKomunikatyCmd(Object sender, EventArgs e)
        {
            dockControl4.Open();
        }
        private void ViewInspektorCmd(Object sender, EventArgs e)
        {
            dockControl5.Open();
        }

        private void ViewRejestracjaCmd(Object sender, EventArgs e)
        {
            dockControl6.Open();
        }

        /// <summary>
        /// Needs an open link. After CheckBinNameDate allows the chosen file, DoAction(3, file)
        /// must return 1 before the follow-up dialog is shown. Dialog result 20 leads to
        /// DoAction(7) and 21 to DoAction(6); any other result, or Cancel, does nothing more.
        /// </summary>
        private void OnSendPrgFileButton(Object sender, EventArgs e)
        {            
            OpenFileDialog openFileDialog1 = null;
            RunActionDlg dlg = null;

            if (Com != null)
            {
                openFileDialog1 = new OpenFileDialog();
                openFileDialog1.Filter = mres.GetString("Form1_FileFilterBin");
                openFileDialog1.FilterIndex = 1;
                openFileDialog1.RestoreDirectory = true;
                openFileDialog1.Multiselect = false;
                openFileDialog1.Title = mres.GetString("Form1_OpenBinFile");
                if (openFileDialog1.ShowDialog() == DialogResult.OK)// Po wybraniu pliku do wysłania ...
                {                    
                    if (this.CheckBinNameDate(openFileDialog1.FileName) != true)
                        return;
                    
                    if (1 == Com.DoAction(3, openFileDialog1.FileName, null))
                    {
                        // ... pliku wykonalnego.
                        dlg = new RunActionDlg(Com.GetCT(), mres);
                        DialogResult result = dlg.ShowDialog();
                        if (result != DialogResult.Cancel)
                        {
                            switch (dlg.GetAction())
                            {
                                case 20:
                                    Com.DoAction(7, null, null);
                                    break;
                                case 21:
                                    Com.DoAction(6, null, null);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the active configuration's compiled &lt;device&gt;.bin the way OnSendPrgFileButton
        /// sends a chosen file.
        /// </summary>
        private void OnSendPrgButton(Object sender, EventArgs e)
        {
            RunActionDlg dlg = null;
            string file;

            if (Com != null)
            {
                // The path is formed from the active configuration's directory and device name, so
                // with directory D and name N it is D\N.bin.
                file = string.Format("{0}\\{1}.bin", pt.GetActiveCfgDir(), pt.GetActiveCfgDevName());
                if (this.CheckBinNameDate(file) != true)
                    return;

                // The follow-up steps are the same as in OnSendPrgFileButton.
                if (1 == Com.DoAction(3, file, null))
                {
                    dlg = new RunActionDlg(Com.GetCT(), mres);
                    if (dlg.ShowDialog() != DialogResult.Cancel)
                    {
                        switch (dlg.GetAction())
                        {
                            case 20:
                                Com.DoAction(7, null, null);
                                break;
                            case 21:
                                Com.DoAction(6, null, null);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// False, with a message, when the file does not exist. When its name and date are those
        /// of the program running in the PLC, the user decides whether it is sent again.
        /// </summary>
        private bool CheckBinNameDate(string file)
        {
            // A missing file is reported through ReceiveAction and stops the send.
            if (!File.Exists(file))
            {
                ReceiveAction(3, string.Format(mres.GetString("Form1_BinNotFound"), file), null);
                return false;
            }
            // The name is compared case-insensitively with the running program's name from the
            // last connect message. The date must equal the file's last write time exactly. If no
            // program is known, both tests fail and the send goes ahead.
            if ((0 == String.Compare(Path.GetFileName(file), currRunPrgName, true)) && (currRunDateTime != null)
                && ((DateTime)currRunDateTime == File.GetLastWriteTime(file)))
            {
                return (DialogResult.Yes == MessageBox.Show(string.Format(mres.GetString("Form1_SendPrgAgain"), currRunPrgName),
                    "ESTool", MessageBoxButtons.YesNo, MessageBoxIcon.Question));
            }
            return true;
        }

        /// <summary>
        /// Compiles the schematics of the active Program configuration with the component library
        /// it chooses. The previous outputs are replaced by the compiler's text files (items 3 to
        /// 6) and the status bar shows the counts; bShowMsgs writes the compiler's messages to the
        /// Messages pane.
        /// </summary>
        private void CompileActiveProj(bool bShowMsgs)
        {
            // eno and wno receive the error and warning counts from the compiler.
            string[] outFiles;
            ArrayList msgs = new ArrayList();
            int eno, wno, i;

            // Only an active configuration of type 1 can be compiled. Otherwise a message is shown
            // and nothing is deleted.
            if (pt.GetActiveCfgType() != 1)
            {
                ReceiveAction(2, mres.GetString("Form1_NoActivePrgCfg"), null);
                return;
            }
            // Every configuration file except the schematic items is removed first, so old
            // compiler outputs do not remain next to the new ones.
            pt.DelFilesExceptItemType(APLib.ES_ITEM_Protel98PCB);
            // GetActiveCfgNewProc chooses which component library file the compiler uses.
            outFiles = EsCompiler.Compile(pt.GetActiveCfgFiles(APLib.ES_ITEM_Protel98PCB), pt.GetActiveCfgDir(), pt.GetActiveCfgDevName(),
                pt.GetActiveCfgNewProc() ? szNewLibFileName : szOldLibFileName, msgs, out eno, out wno);
            for (i = 0; i < outFiles.Length; i++)
            {
                // Output i is registered as item type i + 3, so the first file becomes item 3 and
                // the second becomes item 4.
                pt.AddFileAsCfgItem(i + 3, outFiles[i]);
            }
            if (bShowMsgs)
            {
                foreach (string s in msgs)
                    ReceiveAction(2, s, null);
            }
            // The summary with the counts is always shown, even when bShowMsgs is false.
            ReceiveAction(2, string.Format(mres.GetString("Form1_CompileResult"), pt.GetActiveCfgDevName(), eno, wno), null);
            UpdateWarErrIcons(eno, wno, pt.GetActiveCfgDevName());
        }

        // The PrintPage event is raised for each page to be printed.
        private void PrintPageHandler(Object sender, System.Drawing.Printing.PrintPageEventArgs ev)
        {
            // PageBounds is the whole page, so the sheet is drawn without the printer margins.
            Rectangle marginBounds = ev.PageBounds;
            // A document that is not a schematic leaves its page blank.
            if (gpsch != null)
                gpsch.PrintSheet(ev.Graphics, marginBounds);
            // gCurPagePrinted counts from 1. With three documents, page 1 is drawn and the counter
            // moves to 2, page 2 moves it to 3, and after page 3 printing stops, giving three
            // pages.
            if (gCurPagePrinted >= gPagesToPrint)
            {
                // No more pages to print
                ev.HasMorePages = false;
            }
            else	// Umieszczanie w postaci drukowanej następnego schematu
            {
                // The next sheet is loaded into gpsch now, so the next PrintPage event draws it.
                gCurPagePrinted++;
                PrepareSchDocumentToPrint();
                ev.HasMorePages = true;
            }
        }

        private void PrepareSchDocumentToPrint()
        {
            Control control = null;
            Control.ControlCollection pOpenedControls = null;
            control = null;
            int i;

            // The page number counts from 1, while gdocs is indexed from 0, so page 1 uses
            // gdocs[0].
            i = gCurPagePrinted - 1;
            gpsch = null;
            pOpenedControls = gdocs[i].Controls;
            if ((pOpenedControls != null) && (pOpenedControls.Count != 0))
            {
                control = pOpenedControls[0];
                // Every sheet is printed in landscape; a document whose first control is not a
                // schematic leaves gpsch null, so its page stays blank.
                gpdoc.DefaultPageSettings.Landscape = true;
                if ((control != null) && (0 == string.Compare(control.Name, "Sch")))	//	Jest to widok schematu
                {
                    gpsch = control as Sch;
                    if (gpsch != null)
                    {
                        // The page number is reported with code 9, and the sheet's name is printed
                        // to the messages.
                        ReceiveAction(9, Convert.ToString(i + 1), null);
                        ReceiveAction(2, string.Format(mres.GetString("Form1_PrintingDoc"), gpsch.getName()), null);
                    }
                }
            }
        }

        /// <summary>
        /// The dialog writes the user's choices into the shared ps, so they remain for the next
        /// print. Choosing all pages prints every document as one job with one page per document,
        /// while Selection prints only the active schematic through its own handler.
        /// </summary>
        private void PrintCmd(Object sender, EventArgs e)
        {
            System.Drawing.Printing.PrintDocument pdoc = null;
            PrintDialog dlg = null;

            pdoc = null;
            Sch sch = null;
            Control control = null;
            Control.ControlCollection pOpenedControls = null;
            control = null;
            sch = null;

            dlg = new PrintDialog();
            pdoc = null;
            dlg.Document = pdoc;
            dlg.PrinterSettings = ps;
            // AllowSelection adds the Selection choice, which this method uses for the active
            // document.
            dlg.AllowSelection = true;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                if (ps.PrintRange == PrintRange.AllPages)
                {
                    // All document dock controls are collected, and Module1.RetrieveTabDocsOrder
                    // is given the array before printing.
                    gdocs = this.sandDockManager1.GetDockControls(TD.SandDock.DockSituation.Document);
                    int dwDocuments = gdocs.Length;

                    // Code 7 is sent with 0 and code 8 with the document count, before any page is
                    // printed.
                    ReceiveAction(7, Convert.ToString(0), null);
                    ReceiveAction(8, Convert.ToString(dwDocuments), null);

                    Module1.RetrieveTabDocsOrder(gdocs);


                    // A new PrintDocument is built for each job. StandardPrintController prints
                    // without showing the usual progress dialog.
                    gpdoc = new System.Drawing.Printing.PrintDocument();
                    gpdoc.PrinterSettings = ps;
                    gpdoc.PrintController = new System.Drawing.Printing.StandardPrintController();
                    gpdoc.DocumentName = mres.GetString("Form1_PrintingSchDocs");
                    gpdoc.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.PrintPageHandler);

                    gPagesToPrint = dwDocuments;
                    gCurPagePrinted = 1;	// Indeks pierwszego schematu

                    // The first sheet must be prepared before Print starts, because
                    // PrintPageHandler draws whatever gpsch holds when the event is raised.
                    this.PrepareSchDocumentToPrint();
                    // Print runs on this thread and returns after the last page has been printed.
                    gpdoc.Print();

                    ReceiveAction(9, Convert.ToString(0), null);

                }
                // Only a schematic can be printed this way. Other kinds of active document print
                // nothing, and other print ranges print nothing either.
                if (ps.PrintRange == PrintRange.Selection)	// Drukowanie bieżącego (aktywnego) dokumentu
                {
                    int r = this.sandDockManager1.Documents.Length;
                    pOpenedControls = this.sandDockManager1.ActiveTabbedDocument.Controls;
                    if ((pOpenedControls != null) && (pOpenedControls.Count != 0))
                    {
                        control = pOpenedControls[0];
                        if ((control != null) && (0 == string.Compare(control.Name, "Sch")))
                        {
                            sch = control as Sch;
                            if (sch != null)
                            {
                                pdoc = new System.Drawing.Printing.PrintDocument();
                                pdoc.PrinterSettings = ps;
                                // The schematic attaches its own page handler to the document, so
                                // the sheet decides how it is drawn.
                                sch.PreparePrintEventHandler(pdoc);
                                pdoc.DocumentName = sch.getName();
                                pdoc.PrintController = new System.Drawing.Printing.StandardPrintController();
                                pdoc.Print();
                            }
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Leaving any recent-project label clears the status text. Hovering over one shows the
		/// full path of its project file.
		/// </summary>
		private void recentLabels_MouseLeave(Object sender, EventArgs e)
		{
			this.messageText.Text = string.Empty;
		}

		private void recentLabel1_MouseEnter(Object sender, EventArgs e)
		{
			// Each recent label shows the file kept in the matching recPrjFile field, numbered 1
			// to 4.
			this.messageText.Text = this.recentPrjs.recPrjFile1;
		}

		private void recentLabel2_MouseEnter(Object sender, EventArgs e)
		{
			this.messageText.Text = this.recentPrjs.recPrjFile2;
		}

		private void recentLabel3_MouseEnter(Object sender, EventArgs e)
		{
			this.messageText.Text = this.recentPrjs.recPrjFile3;
		}

		private void recentLabel4_MouseEnter(Object sender, EventArgs e)
		{
			this.messageText.Text = this.recentPrjs.recPrjFile4;
		}
	}
}
