using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using TD.SandDock;
using TD.SandBar;



namespace ESTool
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		private System.Resources.ResourceManager mres;

		private TD.SandDock.SandDockManager sandDockManager1;

		private TD.SandDock.DockableWindow dockControl1;

		private TD.SandDock.DockableWindow dockControl2;

		private TD.SandDock.DockableWindow dockControl3;

		private TD.SandDock.DockableWindow dockControl4;

		private TD.SandDock.DockableWindow dockControl5;
        
		private TD.SandDock.DockContainer dockContainer3;

		protected TD.SandDock.DockContainer dockContainer1;



		private TD.SandBar.SandBarManager sandBarManager1;

		private TD.SandBar.ToolBarContainer leftSandBarDock;

		private TD.SandBar.ToolBarContainer rightSandBarDock;

		private TD.SandBar.ToolBarContainer bottomSandBarDock;

		private TD.SandBar.ToolBarContainer topSandBarDock;

		private TD.SandBar.MenuBar menuBar1;

		private TD.SandBar.MenuBarItem menuBarItem1;

		private TD.SandBar.MenuBarItem menuBarItem2;

		private TD.SandBar.MenuBarItem menuBarItem3;

		private TD.SandBar.MenuBarItem menuBarItem4;

		private TD.SandBar.MenuBarItem menuBarItem5;

		private TD.SandBar.ToolBar toolBar1;

		private TD.SandBar.ToolBar toolBar2;



		private TD.SandBar.ButtonItem StartComm;

		private TD.SandBar.ButtonItem StopComm;

		private TD.SandBar.ProgressBarItem progressBarItem1;



		private System.Collections.ArrayList docs;

		private CPrjTree pt;

		private CommunicForm Com;

		private Watch ListWatch;

		private TextBox output;

		private MenuButtonItem menuOpen;

		private MenuButtonItem menuCloseFile;

		private MenuButtonItem menuNew;

		private MenuButtonItem menuNewFile;

		private MenuButtonItem menuNewProject;

		private MenuButtonItem menuOpenProject;

		private MenuButtonItem menuOpenFile;

		private MenuButtonItem menuExit;

		private MenuButtonItem menuSaveFile;

		private MenuButtonItem menuSaveAs;

		private MenuButtonItem menuSaveAll;

		private MenuButtonItem menuPageSetup;

		private MenuButtonItem menuPrint;

		private MenuButtonItem menuButtonItem1;

		private MenuButtonItem menuButtonItem2;

		private ButtonItem buttonOpenFile;

		private ButtonItem buttonNewProject;

		private ButtonItem buttonOpenProject;

		private ButtonItem buttonSaveFile;

		private ButtonItem buttonSaveAll;

		private ButtonItem buttonCompilePrj;

		private Panel panel1;

		private PropertyGrid propertyGrid1;

		private TextBox propTitle;

		private System.Drawing.Icon iconTrNone;
		private System.Drawing.Icon iconTrOK;
		private System.Drawing.Icon iconTrBad;
		private System.Drawing.Icon iconErr;
		private System.Drawing.Icon iconErrGray;
		private System.Drawing.Icon iconWar;
		private System.Drawing.Icon iconWarGray;
		private System.Drawing.Bitmap bitmapRecord;

		private StatusBarItem trStatus;
		private StatusBarItem messageText;
		private StatusBarItem systemName;
		private StatusBarItem runprgName;
		private StatusBarItem forcedAmount;
		private StatusBarItem prgCycle;
		private StatusBarItem prgSource;

		private TD.SandBar.StatusBar statusBar1;

		private System.Drawing.Font tabFont;

		private System.Drawing.Font txtFileFont;

		private System.Drawing.Font txtFileFontFixed;

		private MenuButtonItem menuViewProjekt;

		private MenuButtonItem menuViewWlasciwosci;

		private MenuButtonItem menuViewKomunikaty;

		private MenuButtonItem menuViewInspektor;

		private ButtonItem SendPrgFile;



		private bool bDocumentsOpened;

		private bool bPropertyGridChanged;

		private RECENT_PRJS recentPrjs;

		private int iCurrentRendererType;

		private unsafe CPerfCounter* pc;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.LinkLabel recentLabel1;
		private System.Windows.Forms.LinkLabel recentLabel2;
		private System.Windows.Forms.LinkLabel recentLabel3;
		private System.Windows.Forms.LinkLabel recentLabel4;
		private MenuButtonItem menuButtonTest;

		private MenuButtonItem menuHelpAbout;
		private TD.SandBar.ToolBar toolBar3;
		private System.ComponentModel.IContainer components;
		private System.Timers.Timer testTimer;
		private MenuButtonItem menuOpenRecFile;
		private MenuButtonItem menuMaximizeArea;
		private StatusBarItem errNo;
		private StatusBarItem warNo;

		private DockableWindow dockControl6;
		private TD.SandBar.ToolBar toolBar4;
		private ButtonItem StartRecButton;
		private ButtonItem StopRecButton;
		private ButtonItem AdjustColumnsButton;
		private RecListView rlv;
		private Panel panel2;
		private MenuButtonItem menuViewRejestracja;


		private ButtonItem PlotBegin;
		private ButtonItem PlotBigLeft;
		private ButtonItem PlotLeft;
		private ButtonItem PlotRight;
		private ButtonItem PlotBigRight;
		private ButtonItem PlotEnd;
		private ButtonItem PlotZoomIn;
		private ButtonItem PlotZoomOut;
		private ButtonItem PlotGotoCurrent;
		private ButtonItem PlotOrgTimeScale;
		private ButtonItem PlotNormalYScale;
		private ButtonItem PlotSymmetricYScale;
		private TD.SandBar.ToolBar toolBar5;
		private ButtonItem buttonItem4;
		private ButtonItem buttonItem5;
		private ButtonItem buttonItem6;
		private ButtonItem buttonItem7;
		private Panel panelInspector;

		private MainMenu mainMenu1;
		private MenuBarItem menuBarItem6;
		private MenuButtonItem menuAdresSieciowy;
		private MenuButtonItem Test2;

		private int[] verTable;

		private RecordView livePlot;
		private TabbedDocument livePlotDoc;



		private ButtonItem DelSelectedButton;
		private ButtonItem PlotMinMaxScale;
		private MenuButtonItem menuOpcje;
		private string szUILanguage;
		private string szNewLibFileName;
		private string szOldLibFileName;
		private bool bUseNewProc;
		private Panel panelOutput;
		private TD.SandBar.ToolBar toolBar6;
		private ButtonItem btnClearAll;
		private ButtonItem SendPrg;
		private bool bRecordActivated;
		private PRINT_PAGE[] printPagesTable;
		private MenuButtonItem menuCzasSterownika;
		private bool bUpdateFilePending;

		private int currentPrintPageIndex;

		private LAYOUT_ADDITIONAL_INFO lai;

		private string currRunPrgName;
		private ValueType currRunDateTime;



		private DropDownMenuItem PlotExportToTxt;
		private MenuButtonItem menuExportAll;
		private MenuButtonItem menuExportView;
		private ButtonItem buttonItem2;
		private ButtonItem buttonItem3;
		private ButtonItem buttonItem8;
		private ButtonItem buttonItem9;
		private ButtonItem buttonItem10;
		private ButtonItem PlotPageLeft;
		private ButtonItem PlotPageRight;


		private LinkLabel recentLabel5;
		private LinkLabel recentLabel6;

		private StreamWriter testFile;
		private MenuButtonItem menuResetSterownika;
		private MenuButtonItem menuViewHistoria;



		private static System.Windows.Forms.Timer Timer1;

		private MenuButtonItem menuCompile;
		private MenuButtonItem menuWindowCloseAll;

		private string cmdline;

		private static int gPagesToPrint, gCurPagePrinted;
		private static PrintDocument gpdoc;
		private static DockControl[] gdocs;
		private static Sch gpsch;

		public string GetVersionString()
		{
			string retStr = String.Format("{0}.{1}.{2}", verTable[0], verTable[1],verTable[2]);
			return retStr;
		}

		public unsafe void Timer1Function(object o,EventArgs e)
		{
			Timer1.Stop();
			if((false==Module1.cbk) && (0!=Module1.eqw(pc, Module1.cbj, 2)))
			{
				byte b = Module1.flk(Module1.g_token);
				if(  (0==b)
                    || (b>13)
      
	           ) {
					Module1.cbk = false;
					Module1.cbj = Module1.eqv(pc);
				}
				else
				{
					Module1.cbk = true;
					Module1.SetCurrentFunctionality(b);
					pt.Update_DEV_PROP_TypeConverter();
					EnableAllFunctionalities(true);
					Module1.fbi(pc);
				}
			}
			if((true==Module1.cbk) && (0!=Module1.eqw(pc, 10)))
			{
				byte b;
				b = Module1.flk(Module1.g_token);
				if(  (0==b)
                    || (b>13)
      
	           ) {
					Module1.cbk = false;
					Module1.cbj = Module1.eqv(pc);
					EnableAllFunctionalities(false);
					MessageBox.Show(mres.GetString("Form1_KeyNotFound2"), "ESTool", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				else
				{
					Module1.SetCurrentFunctionality(b);
					pt.Update_DEV_PROP_TypeConverter();
					Module1.fbi(pc);
				}
			}
			buttonCompilePrj.Enabled = menuCompile.Enabled = pt.HaveActiveCfg();
			SendPrg.Enabled = buttonCompilePrj.Enabled && (Com != null);
			ReloadModifiedDocuments();
			CheckModifiedState();
			UpdatePlotUI(null != GetActivePlotFile());
			Timer1.Interval = 1000;
			Timer1.Enabled = true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool LoadRegistrySettings()
		{
			RegistryKey key = null;
			bool retVal;
			RegistryKey baseKey;
			RegistryKey eSKey;
			RegistryKey eSToolKey;
			string szRecent = null;
			string szTmp = null;
		    StringBuilder str=null;

			baseKey = Microsoft.Win32.Registry.CurrentUser; 
			eSKey = baseKey.OpenSubKey("Software", true);
			eSToolKey = eSKey.CreateSubKey("ES");
			key = eSToolKey.CreateSubKey("ESTool");

			recentPrjs.recPrjName1 = key.GetValue("RecentProjectName1", "") as string;
			recentPrjs.recPrjFile1 = key.GetValue("RecentProjectFile1", "") as string;
			recentPrjs.recPrjName2 = key.GetValue("RecentProjectName2", "") as string;
			recentPrjs.recPrjFile2 = key.GetValue("RecentProjectFile2", "") as string;
			recentPrjs.recPrjName3 = key.GetValue("RecentProjectName3", "") as string;
			recentPrjs.recPrjFile3 = key.GetValue("RecentProjectFile3", "") as string;
			recentPrjs.recPrjName4 = key.GetValue("RecentProjectName4", "") as string;
			recentPrjs.recPrjFile4 = key.GetValue("RecentProjectFile4", "") as string;
			recentPrjs.recPrjName5 = key.GetValue("RecentProjectName5", "") as string;
			recentPrjs.recPrjFile5 = key.GetValue("RecentProjectFile5", "") as string;
			recentPrjs.recPrjName6 = key.GetValue("RecentProjectName6", "") as string;
			recentPrjs.recPrjFile6 = key.GetValue("RecentProjectFile6", "") as string;
            
			recentLabel1.Text = recentPrjs.recPrjName1;
			LinkArea r1 = new LinkArea(0, recentPrjs.recPrjName1.Length);
			recentLabel1.LinkArea = r1;

			recentLabel2.Text = recentPrjs.recPrjName2;
			LinkArea r2 = new LinkArea(0, recentPrjs.recPrjName2.Length);
			recentLabel2.LinkArea = r2;
        
			recentLabel3.Text = recentPrjs.recPrjName3;
			LinkArea r3 = new LinkArea(0, recentPrjs.recPrjName3.Length);
			recentLabel3.LinkArea = r3;

			recentLabel4.Text = recentPrjs.recPrjName4;
			LinkArea r4 = new LinkArea(0, recentPrjs.recPrjName4.Length);
			recentLabel4.LinkArea = r4;

			recentLabel5.Text = recentPrjs.recPrjName5;
			LinkArea r5 = new LinkArea(0, recentPrjs.recPrjName5.Length);
			recentLabel5.LinkArea = r5;

			recentLabel6.Text = recentPrjs.recPrjName6;
			LinkArea r6 = new LinkArea(0, recentPrjs.recPrjName6.Length);
			recentLabel6.LinkArea = r6;

			szRecent = key.GetValue("RendererType", "1") as string;
			iCurrentRendererType = Convert.ToInt32(szRecent);

			szTmp = key.GetValue("UseNewProc", "true") as string;
			bUseNewProc = Convert.ToBoolean(szTmp);

			szNewLibFileName = key.GetValue("NewLibFileName", "") as string;

			if(szNewLibFileName.Length == 0)
			{
			    str = new StringBuilder(Application.StartupPath);
			    str.Append("\\ES15.Lib");
			    szNewLibFileName = str.ToString();
			}

			szOldLibFileName = key.GetValue("OldLibFileName", "") as string;

			key.Close();
			eSToolKey.Close();
			eSKey.Close();
			retVal = true;

			return (retVal);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool SaveRegistryLibrary()
		{
			RegistryKey key = null;
			bool retVal;
			RegistryKey baseKey;
			RegistryKey eSKey;
			RegistryKey eSToolKey;
		
			baseKey = Microsoft.Win32.Registry.CurrentUser; 
			eSKey = baseKey.OpenSubKey("Software", true);
			eSToolKey = eSKey.OpenSubKey("ES", true);
			key = eSToolKey.OpenSubKey("ESTool", true);

			key.SetValue("NewLibFileName", szNewLibFileName);
			key.SetValue("OldLibFileName", szOldLibFileName);
			key.SetValue("UseNewProc", Convert.ToString(bUseNewProc));

			key.Close();
			eSToolKey.Close();
			eSKey.Close();
			retVal = true;

			return (retVal);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool SaveRegistryOtherSettings()
		{
			RegistryKey key = null;
			bool retVal;
			RegistryKey baseKey;
			RegistryKey eSKey;
			RegistryKey eSToolKey;
		
			baseKey = Microsoft.Win32.Registry.CurrentUser; 
			eSKey = baseKey.OpenSubKey("Software", true);
			eSToolKey = eSKey.OpenSubKey("ES", true);
			key = eSToolKey.OpenSubKey("ESTool", true);

			key.SetValue("UILanguage", szUILanguage);

			key.Close();
			eSToolKey.Close();
			eSKey.Close();
			retVal = true;

			return (retVal);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool SaveRegistryRecent()
		{
			RegistryKey key = null;
			bool retVal;
			RegistryKey baseKey;
			RegistryKey eSKey;
			RegistryKey eSToolKey;
		
			baseKey = Microsoft.Win32.Registry.CurrentUser; 
			eSKey = baseKey.OpenSubKey("Software", true);
			eSToolKey = eSKey.OpenSubKey("ES", true);
			key = eSToolKey.OpenSubKey("ESTool", true);

			key.SetValue("RecentProjectName1", recentPrjs.recPrjName1);
			key.SetValue("RecentProjectFile1", recentPrjs.recPrjFile1);
			key.SetValue("RecentProjectName2", recentPrjs.recPrjName2);
			key.SetValue("RecentProjectFile2", recentPrjs.recPrjFile2);
			key.SetValue("RecentProjectName3", recentPrjs.recPrjName3);
			key.SetValue("RecentProjectFile3", recentPrjs.recPrjFile3);
			key.SetValue("RecentProjectName4", recentPrjs.recPrjName4);
			key.SetValue("RecentProjectFile4", recentPrjs.recPrjFile4);
			key.SetValue("RecentProjectName5", recentPrjs.recPrjName5);
			key.SetValue("RecentProjectFile5", recentPrjs.recPrjFile5);
			key.SetValue("RecentProjectName6", recentPrjs.recPrjName6);
			key.SetValue("RecentProjectFile6", recentPrjs.recPrjFile6);

			key.Close();
			eSToolKey.Close();
			eSKey.Close();
			retVal = true;

			return (retVal);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool SaveRegistryRenderer()
		{
			RegistryKey key = null;
			bool retVal;
			RegistryKey baseKey;
			RegistryKey eSKey;
			RegistryKey eSToolKey;
		
			baseKey = Microsoft.Win32.Registry.CurrentUser; 
			eSKey = baseKey.OpenSubKey("Software", true);
			eSToolKey = eSKey.OpenSubKey("ES", true);
			key = eSToolKey.OpenSubKey("ESTool", true);

			key.SetValue("RendererType", String.Format("{0}",iCurrentRendererType));

			key.Close();
			eSToolKey.Close();
			eSKey.Close();
			retVal = true;

			return (retVal);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool SavePrjWithQuestion()
		{
		    PRJ_PROP p = null;
		    DialogResult result;

			if(pt.MustSave() || bPropertyGridChanged)
			{
				p = pt.GetPrjProp();
				if(p != null) {

				    result = MessageBox.Show(String.Format(mres.GetString("Form1_SaveChanges1"), p.Plik), "ESTool", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
					if (result == DialogResult.Cancel) {
						return false;
					} 
					else if(result == DialogResult.Yes)
					{
						pt.SaveProject();
						bPropertyGridChanged = false;
						UpdatePrjHistory(p.pszPrjName, p.pszPrjFile);
						return true;
					} 
					else if (result == DialogResult.No) {
						// The project's changes are dropped, and with them those made in the grid.
						bPropertyGridChanged = false;
						return true;
					}  
				}
			}
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool SaveAllSchWithQuestion()
		{
		    DialogResult result;

			if (IsAnyDocumentModified())
			{
				result = MessageBox.Show(mres.GetString("Form1_SaveChanges2"), "ESTool", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if (result == DialogResult.Cancel) 
				{
					return false;
				} 
				else if(result == DialogResult.Yes)
				{
					SaveAllOpenedSch(false);
					return true;
				} 
				else if (result == DialogResult.No) 
				{
					return true;
				}  

			}
			return true;
		}

		public void Form1_ClosingEvent(object sender, System.ComponentModel.CancelEventArgs e)
		{
			PRJ_PROP p = null;

            SaveRegistryRenderer();

			if(!pt.IsEmpty())
			{
				p = pt.GetPrjProp();
				if(p != null) {
					SaveCurrentProjectLayout(p.pszPrjName);
				}
			}

			if(!SavePrjWithQuestion()) 
			{
				e.Cancel = true;
			}
			else if(!SaveAllSchWithQuestion()) 
			{
				e.Cancel = true;
			} 
			else 
			{
				SaveRegistryRecent();
				SaveRegistryLibrary();
				SaveRegistryOtherSettings();
			}
		}

		public void DockControlClosingEvent(object sender, DockControlClosingEventArgs e)
		{
		    Control child;
		    SaveDelegate sd;
		    bool savenow;
		    string fname;
		    Sch sch;
		    ES12Form es12Form;
		    RecordView livePlot = null;
		    ES03Form es03Form;
		    DialogResult result;
		    Control.ControlCollection controls = null;

			child = null;
			sd = null;
			fname = null;
			sch = null;
			es12Form = null;
			es03Form = null;

			if(0==String.Compare(e.DockControl.Name,"Projekt")) return;
			if(0==String.Compare(e.DockControl.Name,"Wlasciwosci")) return;
			if(0==String.Compare(e.DockControl.Name,"Komunikaty")) return;
			if(0==String.Compare(e.DockControl.Name,"Inspektor")) return;


			controls = e.DockControl.Controls;
			if(controls == null) return;
			if(controls.Count == 0) return;
			child = controls[0];
			if(child == null) return;

			sd = null;
			savenow = false;
			fname = null;
			if(0==String.Compare(child.Name,"Sch"))
			{
				sch = child as Sch;
				if(sch == null) return;
				sd = new SaveDelegate(sch.schSave);
				if(sch.zmiana != 0)
				{
					savenow = true;
					fname = sch.getName();
				} else return;
			}
			else if(0==String.Compare(child.Name,"ES12Form"))
			{
				es12Form = (child as ES12Form);
				if(es12Form == null) return;
				sd = new SaveDelegate(es12Form.SaveES12ConfigFile);
				if(es12Form.bChanged == true)
				{
					savenow = true;
					fname = es12Form.GetFileName();
				} else return;
			}
			else if(0==String.Compare(child.Name,"RecordView - LiveTrend")) 
			{
				livePlot = (child as RecordView); 
				if(livePlot == null) return;
				StopRecordAction();
				return; //timeline do not need saving
			}
			else if(0==String.Compare(child.Name,"ES03Form")) 
			{
				es03Form = (child as ES03Form);
				if(es03Form == null) return;
				sd = new SaveDelegate(es03Form.SaveES03ConfigFile);
				if(es03Form.bChanged == true)
				{
					savenow = true;
					fname = es03Form.GetFileName();
				} else return;
			}
			else
			{
				return;
			} 
			System.Windows.Forms.DialogResult answer;
			answer = MessageBox.Show(String.Format(mres.GetString("Form1_SaveChanges3"), fname), "ESTool", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			result = answer;
			if (result == DialogResult.Cancel) 
			{
				e.Cancel = true;
			} 
			else if(result == DialogResult.Yes)
			{
				if(savenow) sd();
			} 
		}

		public void PropertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			bPropertyGridChanged = true;
		}

		public delegate void Bring2FrontDelegate();
		public void Bring2Front()
		{
			if(this.InvokeRequired == false)
				this.BringToFront();
			else
			{
                Bring2FrontDelegate d = new Bring2FrontDelegate(Bring2Front);
                this.BeginInvoke(d);
			}//end else
		}

		public delegate void ProgressActionDelegate(int iType, object o);
		public void ProgressAction(int iType, object o)
		{
			object[] param;

			param = null;

			if(this.progressBarItem1.ToolBar.InvokeRequired == false)
			{
				switch(iType)
				{
					
				case (int)ESUtility.COMMUNIC_MSG.PROGRESS_BAR_SET_MIN_VAL:
				{
					progressBarItem1.Minimum = Convert.ToInt32(o);
				}
					break;
				case (int)ESUtility.COMMUNIC_MSG.PROGRESS_BAR_SET_MAX_VAL:
				{
					progressBarItem1.Maximum = Convert.ToInt32(o);
				}
					break;
				case (int)ESUtility.COMMUNIC_MSG.PROGRESS_BAR_SET_CUR_VAL:
				{
					progressBarItem1.Value = Convert.ToInt32(o);
				}
					break;
				default:
					break;
				}//end switch
			}//end if
			else
			{
				ProgressActionDelegate d = new ProgressActionDelegate(ProgressAction);
				param = new Object[2]{iType, o};
				this.BeginInvoke(d, param);
			}
		}
		public delegate void AppendLogDelegate(string text);
		public void AppendLog(string text)
		{
			object[] param;

			param = null;

			int num = System.Environment.NewLine.Length + text.Length;
			if (false==output.InvokeRequired) 
			{
				if( (output.Text.Length + num) > output.MaxLength) 
				{
					output.Text = output.Text.Remove(0, output.MaxLength/10);
				}
				output.SelectionStart = output.Text.Length;
				output.SelectedText = System.String.Concat(text,System.Environment.NewLine);
			}
			else
			{
				AppendLogDelegate d = new AppendLogDelegate(AppendLog);
				param = new Object[1]{text};
				this.BeginInvoke(d, param);
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool ReceiveAction(int action, object p1, object p2)
		{
		    bool retVal;
		    _ObjectWrapper pARE;

			bool rdOnly_Adres;
			bool rdOnly_Protokol;
			DEV_PROP dp = null;
		    IEnumerator ien;
		    ArrayList al = null;

			ien = null;
			pARE = null;

			switch(action)
			{
				case (int)ESUtility.MsgType.WINMSG_OPEN_ITEM_FILE: 
				{
					if(GoToIfOpened(p1) == false)
					{
						OpenItemFile(p1);
					}
				} break;
				case (int)ESUtility.MsgType.WINMSG_APPEND_LOG: 
				{
					AppendLog(p1 as string);
				} break;
				case (int)ESUtility.MsgType.WINMSG_ERROR:
				{
					MessageBox.Show(p1 as string, mres.GetString("Form1_Err"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				} break;
				case (int)ESUtility.MsgType.WINMSG_GET_COMMUNIC_TASK_PTR: 
				{
					pARE = p2 as _ObjectWrapper;
					pARE.o = Com;
				} break;
				case (int)ESUtility.MsgType.WINMSG_SET_TYPE_TITLE: 
				{
					propTitle.Text = p1 as string;
				} break;
				case (int)ESUtility.MsgType.WINMSG_BIND_GRID_OBJ: 
				{
					propertyGrid1.SelectedObject = p1;
					propertyGrid1.Refresh();
					dp = p1 as DEV_PROP;
					if(dp != null) 
					{
						if(dp.Sterownik == 9) //inteligent relay
						{
							rdOnly_Adres = dp.GetReadOnlyAttribute("Adres");
							rdOnly_Protokol = dp.GetReadOnlyAttribute("Protokol");
						}
					}
				} break;
				case (int)ESUtility.MsgType.WINMSG_PROGRESS_BAR_SET_MIN_VAL:
				case (int)ESUtility.MsgType.WINMSG_PROGRESS_BAR_SET_MAX_VAL:
				case (int)ESUtility.MsgType.WINMSG_PROGRESS_BAR_SET_CUR_VAL:
				{
					ProgressAction(action, p1);
				} break;
				case (int)ESUtility.MsgType.WINMSG_COMM_STATUS_CONNECT: 
				case (int)ESUtility.MsgType.WINMSG_COMM_STATUS_CONNECTING:
				case (int)ESUtility.MsgType.WINMSG_COMM_STATUS_DISCONNECT:
				case (int)ESUtility.MsgType.WINMSG_COMM_STATUS_DISCONNECTING:
				case (int)ESUtility.MsgType.WINMSG_COMM_STATUS_TYPEKOMBI:
				case (int)ESUtility.MsgType.WINMSG_COMM_STATUS_ERROR:
				case (int)ESUtility.MsgType.WINMSG_COMM_STATUS_UNDEFINED:
				case (int)ESUtility.MsgType.WINMSG_COMM_INIT:
				{
					CommStatusNotify(action,p1);
				} break;
				case (int)ESUtility.MsgType.WINMSG_RECORD_AND_RT_STATUS_NOTIFYED:
				{
					if(bRecordActivated==true)
					{
					if((null!=rlv)&&(null!=Com)&&(null!=livePlot)) 
						rlv.RefreshSignals(Com, livePlot);
					}
				} break;
				case (int)ESUtility.MsgType.WINMSG_CMD_TO_COM_THREAD:
				{
					if((null!=Com)&&(1==Com.DoAction((int)ESUtility.COMMUNIC_MSG.COM_TASK_TAKE_CMD_PROC, p1 as string, null)))
					{
						return (true);
					}
				} break;
				case (int)ESUtility.MsgType.WINMSG_RES_FROM_COM_THREAD:
				{
					if((null!=Com)&&(1==Com.DoAction((int)ESUtility.COMMUNIC_MSG.COM_TASK_TAKE_RES_PROC, p1 as string, null)))
					{
						return (true);
					}
				} break;
				case (int)ESUtility.MsgType.WINMSG_INVOKE_STATIC_CMD:
				{
					if((null!=Com)&&(1==Com.DoAction((int)ESUtility.COMMUNIC_MSG.COM_TASK_TAKE_STATIC_CMD, p1 as string, null)))
					{
						return (true);
					}
				} break;
				case (int)ESUtility.MsgType.WINMSG_INVOKE_STATIC_DEBUG:
				{
					if((null!=Com)&&(1==Com.DoAction((int)ESUtility.COMMUNIC_MSG.COM_TASK_TAKE_STATIC_DEBUG, p1 as string, null)))
					{
						return (true);
					}
				} break;
				case (int)ESUtility.MsgType.WINMSG_ADD_TO_RECORD:
				{
					return (rlv.AddRecordedSignal(p1 as _SRC_PROP));
				} 
				case (int)ESUtility.MsgType.WINMSG_DEL_FROM_RECORD:
				{
					return (rlv.DelRecordedSignal(p1 as _SRC_PROP));
				} 
				case 19: //get the network number into the boxed byte p1 (NetNoDlg)
				{
					pARE = new _ObjectWrapper();
					if((null!=Com)&&(1==Com.DoAction(action, null, pARE)))
					{
						GCHandle h = GCHandle.Alloc(p1, GCHandleType.Pinned);
						Marshal.WriteByte(h.AddrOfPinnedObject(), (byte)pARE.o);
						h.Free();
						return (true);
					}
				} break;
				case 20: //set the network number
				case 21: //read PLC memory (DateTimeDlg MEM_PARAMS)
				case 22: //write PLC memory
				{
					if((null!=Com)&&(1==Com.DoAction(action, p1, null)))
					{
						return (true);
					}
				} break;
				case 26: //go to a recorded signal's source: the Inspector with its row (yPos counts from 1) selected
				{
					_SRC_PROP sp = p1 as _SRC_PROP;
					if((sp.yPos > 0) && (sp.yPos <= ListWatch.Items.Count))
					{
						dockControl5.Activate();
						ListWatch.SelectedItems.Clear();
						ListWatch.Items[sp.yPos - 1].Selected = true;
						ListWatch.Items[sp.yPos - 1].EnsureVisible();
					}
				} break;
				case (int)ESUtility.MsgType.WINMSG_EXEC_APPLY_LAYOUT: //apply layouts
				case (int)ESUtility.MsgType.WINMSG_EXEC_APPLY_LAYOUT2: //apply layouts
				{
					if(sandDockManager1.ActiveTabbedDocument != null) 
						if(sandDockManager1.ActiveTabbedDocument.Controls[0] != null)
							sandDockManager1.ActiveTabbedDocument.Controls[0].Focus();
				} break;
				case (int)ESUtility.MsgType.WINMSG_EXEC_LOCAL_HISTORY:
				{
					al = p1 as ArrayList;
					if(al != null)
					{
						ien = al.GetEnumerator();
						while(ien.MoveNext())
						{
							OpenItemFile(ien.Current);
						}
					}
				} break;
			    
                
				default:
					break;

			}//end switch

			retVal = false;

			return (retVal);
		}
	}
}
