/*
 * Opens a tree node's item as a SandDock document tab, or finds a tab that already shows it.
 * OpenItemFile resolves the node's file and asks the user what to do when the file or its folder
 * is missing. It then picks OpenSchFile, OpenTxtFile, OpenES12InputsFile or OpenES03ConfigFile by
 * item type. Each of those builds the viewer control, wraps it in a TabbedDocument on
 * sandDockManager1, and tags the control with a CTRL_PROP holding file type, path and modify time.
 * GoToIfOpened and CheckModifiedOutside walk the document tabs and read that tag from each tab's
 * first control. OpenPlot adds record plots without such a tag and remembers the live-trend tab on
 * the form.
 */
namespace ESTool {
    partial class Form1 {
        /// <summary>
        /// Check if opened documents are pointing to modified outside files.
        /// </summary>
        public bool CheckModifiedOutside() {
            TD.SandDock.DockControl[] dc =null;
            int i;
            System.Windows.Forms.Control.ControlCollection cc = null;
            System.Windows.Forms.Control c =null;
            CTRL_PROP cp = null;

            dc = null;
            dc = this.sandDockManager1.GetDockControls(TD.SandDock.DockSituation.Document);
            int max = dc.Length;
            for (i = 0; i < max; i++) {
                // The viewer a tab hosts is taken to be its first child control, which is where
                // the openers below put the CTRL_PROP tag; tabs with no controls are skipped.
                cc = dc[i].Controls;
                if (null == cc || 0 == cc.Count) continue;
                c = cc[0];
                if (null == c) continue;
                cp = (c.Tag as CTRL_PROP);
                if (null == cp) return false;
            }
            return false;
        }

        /// <summary>
        /// Going to Tab if it is already opened.  TRUE was returned in that case.
        /// </summary>
        /// <param name="p">NODE_PROP; ID will be ignored for speed.</param>
        public bool GoToIfOpened(object p) {
            int i;
            TD.SandDock.DockControl[] dc = null;
            // Precondition: p is a NODE_PROP whose pNodeData is a CFG_ITEM_PROP, or the
            // dereferences below throw.
            NODE_PROP npHost = (p as NODE_PROP);
            CFG_ITEM_PROP item = (npHost.pNodeData as CFG_ITEM_PROP);

            dc = null;
            dc = this.sandDockManager1.GetDockControls(TD.SandDock.DockSituation.Document);
            int max = dc.Length;
            for (i = 0; i < max; i++) {

                System.Windows.Forms.Control.ControlCollection cc =
                    dc[i].Controls;
                if (null == cc || 0 == cc.Count) continue;

                System.Windows.Forms.Control c = cc[0];
                if (null == c) continue;
    
                CTRL_PROP cp = (c.Tag as CTRL_PROP);
                // An untagged first control, as a plot's, names no file and is passed over.
                if (null == cp) continue;

                // The match uses the exact path text the openers stored in the tag, compared
                // case-sensitively, so paths that differ only in letter case do not match.
                if (0 == System.String.Compare(cp.filename, item.pszFileName)) {
                    // Activate brings the tab to the front, then Select gives focus to the hosted
                    // viewer itself.
                    dc[i].Activate();
                    c.Select();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opening individual file via FILETYPE and execute it.  Prototype = NODE_PROP
        /// </summary>
        public bool OpenItemFile(object p) {
            // Same precondition as GoToIfOpened: p is a NODE_PROP carrying a CFG_ITEM_PROP in
            // pNodeData.
            NODE_PROP npHost = (p as NODE_PROP);
            CFG_ITEM_PROP ci = (npHost.pNodeData as CFG_ITEM_PROP);

            if (null == npHost) return false;

            System.IO.FileInfo fn = new System.IO.FileInfo(ci.pszFileName);
            System.IO.DirectoryInfo fd = fn.Directory;
            bool bFileExists, bPathExists;

            bFileExists = fn.Exists;
            bPathExists = fd.Exists;

            // bOpenAnyway becomes true only when the user picks DLG_RELEASE. It is passed on as
            // the bCreateNewFile argument of the schematic, ES12 and ES03 openers; text items
            // never receive it.
            bool bOpenAnyway = false;
            if (!bFileExists || !bPathExists) { 
                // file not found, bring a dialog to indicate whether to release
                // the path or selecting another filename.
                FileNotFoundActionDlg dl = new FileNotFoundActionDlg(mres);

                // Only the schematic, ES12 and ES03 item types pass bPathExists to the dialog;
                // text items 3 to 6 always pass false there. Other item types leave the dialog
                // unconfigured.
                switch (ci.iItemType) {
                case APLib.ES_ITEM_Protel98PCB:
                case APLib.ES_ITEM_ES12TYPE:
                case APLib.ES_ITEM_ES03CONFIG:
                    dl.ConfigureDialog(ci.pszFileName, bPathExists, true, true);
                    break;

                case 3:
                case 4:
                case 5:
                case 6:
                    dl.ConfigureDialog(ci.pszFileName, false, false, true);
                    break;
                }
                int rc;
                // Cancelling the dialog aborts the open. DLG_DELETE_NODE removes the node through
                // pt and also aborts; any other result falls through with bOpenAnyway still false.
                if (System.Windows.Forms.DialogResult.OK == dl.ShowDialog()) {
                    rc = dl.GetResult();
                    switch (rc) {
                    case FileNotFoundActionDlg.DLG_RELEASE:
                            bOpenAnyway = true;
                        break;

                    case FileNotFoundActionDlg.DLG_DELETE_NODE:
                            pt.DelNode();
                            return false;
                    }
                } else return false;

                // Choosing another file replaces the item's stored path, renames the tree node to
                // the new short file name and calls pt.SetMustSave. The new path is then opened
                // like an existing file, with bOpenAnyway false.
                if (rc == FileNotFoundActionDlg.DLG_OTHER_FILENAME) {
                    System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                    ofd.Title = this.mres.GetString("Form1_IndicateFileName1");
                    ofd.Multiselect = false;
                    // The picker starts in the folder of the missing path.
                    ofd.InitialDirectory = fn.Directory.ToString();

                    // Text items 3 to 6 get no Filter set here.
                    switch (ci.iItemType) {
                    case APLib.ES_ITEM_Protel98PCB:
                            ofd.Filter = this.mres.GetString("Form1_FileFilterProtel");
                        break;

                    case APLib.ES_ITEM_ES12TYPE:
                            ofd.Filter = this.mres.GetString("Form1_FileFilterES");
                        break;

                    case APLib.ES_ITEM_ES03CONFIG:
                        ofd.Filter = this.mres.GetString("Form1_FileFilterES");
                        break;
                    }

                    if (System.Windows.Forms.DialogResult.OK == ofd.ShowDialog()) {
                        ci.pszFileName = ofd.FileName;
                        System.Text.StringBuilder sb = new System.Text.StringBuilder(
                                APLib.GetShortFileName(ci.pszFileName));
                            
                        npHost.node.Text = sb.ToString();
                        this.pt.SetMustSave();
                    } else {
                        return false;
                    }
                }
            }

                // 3 and 4 open as text with txtFileFont, 5 and 6 with txtFileFontFixed; an
                // unlisted type opens nothing and returns false. The guid passed is always
                // Guid.Empty, so each opener calls Open on its new tab.
                switch (ci.iItemType) {
                case APLib.ES_ITEM_Protel98PCB:
                    return OpenSchFile(ci.pszFileName, System.Guid.Empty, npHost, null, bOpenAnyway);

                case 3:
                    return OpenTxtFile(ci.pszFileName, System.Guid.Empty,
                        3, this.txtFileFont, null);

                case 4:
                    return OpenTxtFile(ci.pszFileName, System.Guid.Empty,
                        4, this.txtFileFont, null);

                case 5:
                    return OpenTxtFile(ci.pszFileName, System.Guid.Empty,
                        5, this.txtFileFontFixed, null);

                case 6:
                    return OpenTxtFile(ci.pszFileName, System.Guid.Empty,
                        6, this.txtFileFontFixed, null);

                case APLib.ES_ITEM_ES12TYPE:
                    return OpenES12InputsFile(ci.pszFileName, System.Guid.Empty, null, bOpenAnyway);

                case APLib.ES_ITEM_ES03CONFIG:
                    return OpenES03ConfigFile(ci.pszFileName, System.Guid.Empty, null, bOpenAnyway);
                }

            return false;
        }

        /// <summary>
        /// Open a schematic with the new or the old component library, as bUseNewProc of the
        /// program configuration owning node (else of the options) chooses; RECENT_SCH_DATA
        /// restores the view the tab was closed with.
        /// </summary>
        public unsafe bool OpenSchFile(string filename, System.Guid guid, NODE_PROP node, RECENT_SCH_DATA data,
            bool bCreateNewFile) {
            Sch sch = null;
            TD.SandDock.TabbedDocument tDoc = null;
            CTRL_PROP cpRoot = null;
            // Library choice: start from bUseNewProc, let pt.GetComponentsType write the owning
            // node's setting over it, then let restored data win over both. Example: bUseNewProc
            // true, node writes false, data null, so szOldLibFileName is loaded.
            bool bNew = this.bUseNewProc;

            try {
                // A non-zero GetErrorValue, or any exception from Sch or the tab constructor,
                // returns false before any tab is opened.
                sch = new Sch(filename, bCreateNewFile, this.mres);
                if (0 != sch.GetErrorValue()) {
                    return false;
                }
                tDoc = new TD.SandDock.TabbedDocument(this.sandDockManager1, sch, APLib.GetShortFileName(filename));
            } catch (System.Exception) {
                return false;
            }
            if (null != node) {
                // The address of the local bNew is handed to pt so it can write into it; this
                // pointer use is one reason the method is unsafe.
                this.pt.GetComponentsType(node.node, &bNew);
            }
            if (null != data) {
                bNew = data.bNewComponents;
            }
            sch.InitializeCmpLibrary(bNew ? this.szNewLibFileName : this.szOldLibFileName);
            sch.UsingNewComponents = bNew;
            sch.pNotify = new NotifyMethods(ReceiveAction);
            cpRoot = new CTRL_PROP();
            cpRoot.filetype = FILETYPE.ES_FILETYPE_SCH;
            cpRoot.filename = filename;
            // The path is copied to unmanaged ANSI memory only for the Module1.GetFileModifyTime
            // call and freed right after; the result is kept in the tag beside the path.
            System.IntPtr pSZ = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(filename);
            cpRoot.shFileModifyTime = Module1.GetFileModifyTime((sbyte*)pSZ.ToPointer());
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pSZ);
            // GoToIfOpened matches against this tag on the hosted control, so a file opened here
            // is found again instead of reopened.
            sch.Tag = cpRoot;

            tDoc.Font = this.tabFont;
            tDoc.PersistState = true;
            tDoc.Name = "Sch";

            // A non-empty guid is assigned to the tab instead of calling Open, so only calls with
            // Guid.Empty, as from OpenItemFile, open the tab here.
            if (guid.CompareTo(System.Guid.Empty) != 0) {
                tDoc.Guid = guid;
            } else {
                tDoc.Open();
            }

            // Saved view offsets and zoom are applied after the tab is set up, restoring how a
            // previously closed tab looked.
            if (data != null) {
                sch.SheetXOffset = data.xOffset;
                sch.SheetYOffset = data.yOffset;
                sch.SheetZoom = data.zoom;
            }
            return true;
        }

        /// <summary>
        /// Open a ES12 Inputs File, X/Y
        /// </summary>
        public unsafe bool OpenES12InputsFile(string filename, System.Guid guid, RECENT_ES12INPUTS_DATA red,
            bool bCreateNewFile) {
            ES12Form es12 = null;
            TD.SandDock.TabbedDocument tDoc = null;
            CTRL_PROP cpRoot=null;

            try {
                es12 = new ES12Form(filename, bCreateNewFile, this.mres);
                // A form reporting an error is disposed before returning false.
                if (0 != es12.GetErrorValue()) {
                    es12.Dispose();
                    return false;
                }
                tDoc = new TD.SandDock.TabbedDocument(this.sandDockManager1, es12, APLib.GetShortFileName(filename));
            } catch (System.Exception) {
                return false;
            }

            if ((null == tDoc) || (null == es12)) {
                return false;
            } else {
                es12.pNotify = new NotifyMethods(ReceiveAction);
                cpRoot = new CTRL_PROP();
                // Type 7 marks ES12 inputs tags and 8 marks ES03 config tags; text tabs carry
                // their own types 3 to 6.
                cpRoot.filetype = 7;
                cpRoot.filename = filename;
                System.IntPtr pSZ = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(filename);
                cpRoot.shFileModifyTime = Module1.GetFileModifyTime((sbyte*)pSZ.ToPointer());
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pSZ);
                es12.Tag = cpRoot;

                tDoc.Font = this.tabFont;
                tDoc.PersistState = true;
                tDoc.Name = "ES12Inputs";

                if (guid.CompareTo(System.Guid.Empty) != 0) {
                    tDoc.Guid = guid;
                } else {
                    tDoc.Open();
                }

                // Go to the last position.
                if (red != null) {
                    // Scroll values are applied only after the tab exists. Each must lie within
                    // its scrollbar's Minimum to Maximum range, or setting Value throws.
                    es12.HorizontalScroll.Value = red.xScroll;
                    es12.VerticalScroll.Value = red.yScroll;
                }
            }
            return true;
        }

        /// <summary>
        /// Open a ES03 Config file
        /// </summary>
        public unsafe bool OpenES03ConfigFile(string filename, System.Guid guid, RECENT_ES03CONFIG_DATA red,
            bool bCreateNewFile) {
            TD.SandDock.TabbedDocument tabINI = null;
            ES03Form es03f=null;
            CTRL_PROP cpRoot=null;

            try {
                es03f = new ES03Form(filename, bCreateNewFile, this.mres);
                if (0 != es03f.GetErrorValue()) {
                    es03f.Dispose();
                    return false;
                }

                // The tab title is the short file name, while the full path stays in the tag.
                tabINI = new TD.SandDock.TabbedDocument(this.sandDockManager1, es03f,
                            APLib.GetShortFileName(filename));
            } catch (System.Exception) {
                return false;
            }
            if ((null == tabINI) || (null == es03f)) {
                return false;
            } else {
                es03f.pNotify = new NotifyMethods(ReceiveAction);
                cpRoot = new CTRL_PROP();
                cpRoot.filetype = 8;
                cpRoot.filename = filename;
                System.IntPtr pSZ = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(filename);
                cpRoot.shFileModifyTime = Module1.GetFileModifyTime((sbyte*)pSZ.ToPointer());
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pSZ);
                es03f.Tag = cpRoot;

                tabINI.Font = this.tabFont;
                tabINI.PersistState = true;
                tabINI.Name = "ES03Config";

                // As in the other openers, a non-empty guid replaces the Open call.
                if (guid.CompareTo(System.Guid.Empty) != 0) {
                    tabINI.Guid = guid;
                } else {
                    tabINI.Open();
                }

            }
            return true;
        }

        /// <summary>
        /// Open a plot of histtrend type?
        /// </summary>
        public bool OpenPlot(bool bHistTrend, string fname) {
            RecordView tabRecord = null;
            TD.SandDock.TabbedDocument tabDoc = null;

            // With bHistTrend true, fname is opened as a history trend. With false, a live trend
            // is built that must get its signals from rlv over Com before any tab is made.
            tabRecord = new RecordView(bHistTrend, fname, this.mres);
            if (null == tabRecord) {
                return false;
            }
            // A plot whose isOK() returns 0 is disposed and nothing is opened.
            if (0 == tabRecord.GetPlotObject().isOK()) {
                if (null != tabRecord) tabRecord.Dispose();
                return false;
            }

            if (!bHistTrend && !this.rlv.SendSignalsToPlot(this.Com, tabRecord)) {
                if (null != tabRecord) tabRecord.Dispose();
                return false;
            }

            // Plots get no CTRL_PROP tag and no Guid handling; the tab is always opened straight
            // away.
            tabRecord.GetPlotObject().pNotify = new NotifyMethods(ReceiveAction);
            tabDoc = new TD.SandDock.TabbedDocument(this.sandDockManager1, tabRecord, APLib.GetShortFileName(fname));
            if (null == tabDoc) {
                return false;
            }

            tabDoc.Font = this.tabFont;
            tabDoc.PersistState = true;
            tabDoc.Open();
            // Only a live trend is stored in livePlot and livePlotDoc, gets the record bitmap on
            // its tab and sets bRecordActivated.
            if (!bHistTrend) {
                this.livePlot = tabRecord;
                tabDoc.TabImage = this.bitmapRecord;
                tabRecord.Name = "RecordView - LiveTrend";
                this.livePlotDoc = tabDoc;
                this.bRecordActivated = true;
            }
            
            return true;
        }

        /// <summary>
        /// Open a text file as the filetype specified.  RECENT_TXT_DATA is used to indicate where
        /// to jump, and the font to use is also structure dependent.
        /// </summary>
        public unsafe bool OpenTxtFile(string filename, System.Guid guid, int filetype, System.Drawing.Font font, RECENT_TXT_DATA rtd) {
            System.Windows.Forms.RichTextBox rt =null;
            TD.SandDock.TabbedDocument tabDoc=null;
            CTRL_PROP cpRoot=null;

            rt = new System.Windows.Forms.RichTextBox();
            if (null == rt) {
                return false;
            }

            System.IO.StreamReader sr=null;
            string sval=null;
            try {
                // The whole file is decoded with the Windows-1250 code page whatever its real
                // encoding. Any open or read error returns false and no tab is created.
                sr = new System.IO.StreamReader(filename, 
                    System.Text.Encoding.GetEncoding(1250));
                sval = sr.ReadToEnd();
                sr.Close();
            }
            catch (System.Exception) {
                return false;
            }

            rt.Dock = System.Windows.Forms.DockStyle.Fill;
            // The text is read-only with word wrap off, so long lines keep their layout and scroll
            // sideways.
            rt.ReadOnly = true;
            rt.BackColor = System.Drawing.Color.Silver;
            rt.Name = "RichTextBox";
            rt.WordWrap = false;
            rt.Text = sval;

            tabDoc = new TD.SandDock.TabbedDocument(this.sandDockManager1, rt, APLib.GetShortFileName(filename));
            // The tab's Tag holds the plain path string, while the CTRL_PROP goes on the rich text
            // box, which is the control GoToIfOpened inspects.
            tabDoc.Tag = filename;
            if (null == tabDoc) {
                return false;
            }

            // filetype chooses the tab colour and the default font: 3 light coral and 4 moccasin
            // with txtFileFont, 5 and 6 silver with txtFileFontFixed. A non-null font argument
            // overrides the default, and any other filetype leaves both unset. Example: filetype 5
            // with font null gives txtFileFontFixed.
            switch (filetype) {
            case 3:
                tabDoc.BackColor = System.Drawing.Color.LightCoral;
                if (font != null) {
                    rt.Font = font;
                } else {
                    rt.Font = this.txtFileFont;
                }
                break;

            case 4:
                tabDoc.BackColor = System.Drawing.Color.Moccasin;
                if (font != null) {
                    rt.Font = font;
                } else {
                    rt.Font = this.txtFileFont;
                }
                break;

            case 5:
            case 6:
                tabDoc.BackColor = System.Drawing.Color.Silver;
                if (font != null) {
                    rt.Font = font;
                } else {
                    rt.Font = this.txtFileFontFixed;
                }
                break;

            }

            cpRoot = new CTRL_PROP();
            // The tag keeps which of the four text kinds this tab shows, alongside its path and
            // modify time.
            cpRoot.filetype = filetype;
            cpRoot.filename = filename;
            System.IntPtr pSZ = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(filename);
            cpRoot.shFileModifyTime = Module1.GetFileModifyTime((sbyte*)pSZ.ToPointer());
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pSZ);
            rt.Tag = cpRoot;

            // A 4-pixel margin is left around the text box inside the tab.
            tabDoc.DockPadding.All = 4;
            tabDoc.Font = this.tabFont;
            tabDoc.PersistState = true;
            tabDoc.Name = "RichTextBox";

            if (guid.CompareTo(System.Guid.Empty) != 0) {
                tabDoc.Guid = guid;
            } else {
                tabDoc.Open();
            }

            // Go to the last position.
            if (rtd != null) {
                // The saved scroll point is applied through SetRichTextBoxScrollPos only after the
                // text is loaded and the tab set up.
                System.Drawing.Point pt = new System.Drawing.Point(rtd.xScroll, rtd.yScroll);
                SetRichTextBoxScrollPos(rt, pt);
            }
            return true;
        }
    }
}
