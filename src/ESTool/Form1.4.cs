/*
 * Reads document entries from layout XML files, handles two menu commands, starts the application
 * and builds the main window. Each LoadLayout method scans one file for sibling elements of one
 * name. It appends one RECENT_OPENED_DOC per element that has attributes to lai.tabdocs, so
 * calling several loaders in turn gathers entries of several kinds in one array. Main sets the UI
 * culture before constructing Form1. The constructor creates the shared resources, wires three
 * child views to ReceiveAction and starts a one-second timer.
 */
using System;
using System.Text;
using System.Windows.Forms;
using TD.SandDock;
using System.Drawing.Printing;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Xml;
namespace ESTool
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Each Txt element with attributes becomes one entry: guid, type and filename go on the
		/// entry and the scroll offsets into a RECENT_TXT_DATA. Attribute names match
		/// case-sensitively and others are ignored. A malformed guid or number throws from the Guid
		/// constructor or Convert.ToInt32. The result is always true, since flag never changes.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool LoadLayoutTxtInfo(string xmlname)
		{
			XmlTextReader mRelease = null;
			RECENT_OPENED_DOC item = null;
			int num;
			RECENT_TXT_DATA mRelease2 = null;
			mRelease = new XmlTextReader(xmlname);
			// With no resolver the reader fetches no external DTDs or entities that the file
			// references.
			mRelease.XmlResolver = null;
			bool result;
			Guid guid;
			bool flag = true;
			// If no Txt element exists the reader ends at end of file, the loop body sees no
			// attributes and ReadToNextSibling returns false, so nothing is appended.
			mRelease.ReadToFollowing("Txt");
			// Only siblings of the first Txt found are visited; Txt elements at another depth are
			// skipped.
			do
			{
				if (mRelease.HasAttributes)
				{
					// The array grows by exactly one per element and is copied each time: three
					// Txt elements on an empty list give lengths 1, 2 and 3, each new item stored
					// at the last index.
					if (lai.tabdocs == null)
					{
						lai.tabdocs = new RECENT_OPENED_DOC[1];
					}
					else
					{
						Array.Resize(ref lai.tabdocs, lai.tabdocs.Length + 1);
					}
					item = new RECENT_OPENED_DOC();
					mRelease2 = new RECENT_TXT_DATA();
					item.data = mRelease2;
					num = 0;
					while (num < mRelease.AttributeCount)
					{
						// Attributes are visited by index in document order.
						mRelease.MoveToAttribute(num);
						if (0 == string.Compare(mRelease.Name, "guid"))
						{
							guid = new Guid(mRelease.Value);
							item.guid = guid;
						}
						else if (0 == string.Compare(mRelease.Name, "type"))
						{
							item.type = Convert.ToInt32(mRelease.Value);
						}
						else if (0 == string.Compare(mRelease.Name, "filename"))
						{
							item.filename = mRelease.Value;
						}
						else if (0 == string.Compare(mRelease.Name, "xScroll"))
						{
							mRelease2.xScroll = Convert.ToInt32(mRelease.Value);
						}
						else if (0 == string.Compare(mRelease.Name, "yScroll"))
						{
							mRelease2.yScroll = Convert.ToInt32(mRelease.Value);
						}
						num++;
					}
					lai.tabdocs[lai.tabdocs.Length - 1] = item;
				}
			}
			while (mRelease.ReadToNextSibling("Txt"));
			if (mRelease != null)
			{
				mRelease.Close();
			}
			result = flag;
			return result;
		}

		/// <summary>
		/// Same scan as LoadLayoutTxtInfo over ES12Inputs elements, keeping the scroll offsets in a
		/// RECENT_ES12INPUTS_DATA; it also always returns true.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool LoadLayoutES12InputsInfo(string xmlname)
		{
			XmlTextReader mRelease = null;
			RECENT_OPENED_DOC item = null;
			int num;
			RECENT_ES12INPUTS_DATA mRelease2 = null;
			mRelease = new XmlTextReader(xmlname);
			mRelease.XmlResolver = null;
			bool result;
			Guid guid;
			bool flag = true;
			mRelease.ReadToFollowing("ES12Inputs");
			do
			{
				if (mRelease.HasAttributes)
				{
					if (lai.tabdocs == null)
					{
						lai.tabdocs = new RECENT_OPENED_DOC[1];
					}
					else
					{
						Array.Resize(ref lai.tabdocs, lai.tabdocs.Length + 1);
					}
					item = new RECENT_OPENED_DOC();
					mRelease2 = new RECENT_ES12INPUTS_DATA();
					item.data = mRelease2;
					num = 0;
					while (num < mRelease.AttributeCount)
					{
						mRelease.MoveToAttribute(num);
						if (0 == string.Compare(mRelease.Name, "guid"))
						{
							guid = new Guid(mRelease.Value);
							item.guid = guid;
						}
						else if (0 == string.Compare(mRelease.Name, "type"))
						{
							item.type = Convert.ToInt32(mRelease.Value);
						}
						else if (0 == string.Compare(mRelease.Name, "filename"))
						{
							item.filename = mRelease.Value;
						}
						else if (0 == string.Compare(mRelease.Name, "xScroll"))
						{
							mRelease2.xScroll = Convert.ToInt32(mRelease.Value);
						}
						else if (0 == string.Compare(mRelease.Name, "yScroll"))
						{
							mRelease2.yScroll = Convert.ToInt32(mRelease.Value);
						}
						num++;
					}
					lai.tabdocs[lai.tabdocs.Length - 1] = item;
				}
			}
			while (mRelease.ReadToNextSibling("ES12Inputs"));
			if (mRelease != null)
			{
				mRelease.Close();
			}
			result = flag;
			return result;
		}
		
		/// <summary>
		/// Same scan over ES03Config elements, but only guid, type and filename are read, so the
		/// RECENT_ES03CONFIG_DATA stays as constructed.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool LoadLayoutES03ConfigInfo(string xmlname)
		{
			XmlTextReader mRelease = null;
			RECENT_OPENED_DOC item = null;
			int num;
			RECENT_ES03CONFIG_DATA mRelease2 = null;
			mRelease = new XmlTextReader(xmlname);
			mRelease.XmlResolver = null;
			bool result;
			Guid guid;
			bool flag = true;
			mRelease.ReadToFollowing("ES03Config");
			do
			{
				if (mRelease.HasAttributes)
				{
					if (lai.tabdocs == null)
					{
						lai.tabdocs = new RECENT_OPENED_DOC[1];
					}
					else
					{
						Array.Resize(ref lai.tabdocs, lai.tabdocs.Length + 1);
					}
					item = new RECENT_OPENED_DOC();
					mRelease2 = new RECENT_ES03CONFIG_DATA();
					item.data = mRelease2;
					num = 0;
					while (num < mRelease.AttributeCount)
					{
						mRelease.MoveToAttribute(num);
						if (0 == string.Compare(mRelease.Name, "guid"))
						{
							guid = new Guid(mRelease.Value);
							item.guid = guid;
						}
						else if (0 == string.Compare(mRelease.Name, "type"))
						{
							item.type = Convert.ToInt32(mRelease.Value);
						}
						else if (0 == string.Compare(mRelease.Name, "filename"))
						{
							item.filename = mRelease.Value;
						}
						num++;
					}
					lai.tabdocs[lai.tabdocs.Length - 1] = item;
				}
			}
			while (mRelease.ReadToNextSibling("ES03Config"));
			if (mRelease != null)
			{
				mRelease.Close();
			}
			result = flag;
			return result;
		}
		/// <summary>
		/// Does nothing when Com is null; otherwise only a Yes answer sends action 7 through Com,
		/// while No, Cancel or closing the box send nothing.
		/// </summary>
		private void OnResetSterownika(object sender, EventArgs e)
		{
			if (Com != null)
			{
				DialogResult mRelease;
				object[] array = new object[0];
				// The prompt is the localized resource run through string.Format with an empty
				// argument list.
				mRelease = MessageBox.Show(string.Format(mres.GetString("Form1_PLCResetQuestion"), array), "ESTool", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
				DialogResult dialogResult = mRelease;
				if (dialogResult == DialogResult.Yes)
				{
					Com.DoAction(7, null, null);
				}
			}
		}

		/// <summary>
		/// Closes every document-docked control, iterating the array obtained before any close, and
		/// returns true in all cases.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool CloseAllOpenedDocuments()
		{
			int num;
			DockControl[] mRelease = null;
			mRelease = sandDockManager1.GetDockControls(TD.SandDock.DockSituation.Document);
			bool result;
			int num2 = mRelease.Length;
			num = 0;
			while (num < num2)
			{
				mRelease[num].Close();
				num++;
			}
			result = true;
			return result;
		}
		
		private void OnMenuWindowCloseAll(object sender, EventArgs e)
		{

			CloseAllOpenedDocuments();
		}
		/// <summary>
		/// Starts the program: the UI language from the registry, the splash (closed by Form1_Shown)
		/// and the main window with the first argument, a project file, or "".
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			// OpenSubKey returns null when the key is absent, which leaves lang null and the
			// default culture in place.
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\ES\\ESTool");
			string lang = (key == null) ? null : key.GetValue("UILanguage", "") as string;
			if (!String.IsNullOrEmpty(lang))
				System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lang);
			SplashScreen.SplashScreen.ShowSplashScreen();
			// With no arguments the form gets an empty string rather than null.
			Application.Run(new Form1((args.Length > 0) ? args[0] : ""));
		}

		public unsafe Form1(string cmdline)
		{
			System.Reflection.Assembly asm = typeof(Form1).Assembly;
			Version v = asm.GetName().Version;

			this.cmdline = cmdline;
			mres = new ResourceManager("ESTool.Resource", asm);
			recentPrjs = new RECENT_PRJS();
			lai = new LAYOUT_ADDITIONAL_INFO();
			verTable = new int[] { v.Major, v.Minor, v.Build, v.Revision };
			tabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			txtFileFont = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			txtFileFontFixed = new System.Drawing.Font("Courier New", 9F);
			iconTrNone = BlankIcon();
			iconTrOK = BlankIcon();
			iconTrBad = BlankIcon();
			// GetManifestResourceStream returns null for an unknown resource name and the Icon
			// constructor then throws, so these names must match the embedded resources exactly.
			iconErr = new System.Drawing.Icon(asm.GetManifestResourceStream("nodeerr.ico"));
			iconErrGray = new System.Drawing.Icon(asm.GetManifestResourceStream("nodeerr_gray.ico"));
			iconWar = new System.Drawing.Icon(asm.GetManifestResourceStream("nodewar.ico"));
			iconWarGray = new System.Drawing.Icon(asm.GetManifestResourceStream("nodewar_gray.ico"));
			bitmapRecord = new System.Drawing.Bitmap(16, 16);

			// Must run first, since the containers filled below (dockControl1, panelInspector,
			// panel2) and sandDockManager1 are used right after it.
			InitializeComponent();

			pt = new CPrjTree(mres);
			pt.Dock = DockStyle.Fill;
			// All three child views notify through ReceiveAction, so one method handles actions
			// from the tree, the watch list and the record list.
			pt.pNotify = new NotifyMethods(ReceiveAction);
			dockControl1.Controls.Add(pt);
			ListWatch = new Watch(mres);
			ListWatch.Dock = DockStyle.Fill;
			ListWatch.pNotify = new NotifyMethods(ReceiveAction);
			panelInspector.Controls.Add(ListWatch);
			rlv = new RecListView(mres);
			rlv.Dock = DockStyle.Fill;
			rlv.pNotify = new NotifyMethods(ReceiveAction);
			panel2.Controls.Add(rlv);

			sandDockManager1.ResolveDockControl += OnResolveDockControlEvent;
			sandDockManager1.DockControlClosing += DockControlClosingEvent;
			this.Closing += Form1_ClosingEvent;

			LoadRegistrySettings();
			// Mono's LinkLabel throws on a mouse move over an empty link area, so an empty recent
			// project slot is disabled.
			foreach (LinkLabel l in new LinkLabel[] { recentLabel1, recentLabel2, recentLabel3, recentLabel4, recentLabel5, recentLabel6 })
			{
				l.Enabled = (l.Text.Length > 0);
				// Keeps the enabled state in step when a slot's text changes later.
				l.TextChanged += delegate(object s, EventArgs e) { ((Control)s).Enabled = (((Control)s).Text.Length > 0); };
			}
			// Reads the same registry value Main used to set the culture.
			szUILanguage = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\ES\\ESTool").GetValue("UILanguage", "") as string;
			ApplyColorScheme(iCurrentRendererType);
			CommStatusNotify((int)ESUtility.MsgType.WINMSG_COMM_INIT, null);

			// AllocHGlobal returns uninitialized memory, so a freshly constructed struct is
			// written into the block at once.
			pc = (CPerfCounter*)Marshal.AllocHGlobal(sizeof(CPerfCounter));
			*pc = new CPerfCounter();
			// Created with components, so the timer is disposed with that container in fmf; it
			// fires Timer1Function every 1000 ms.
			Timer1 = new System.Windows.Forms.Timer(components);
			Timer1.Interval = 1000;
			Timer1.Tick += new EventHandler(Timer1Function);
			Timer1.Enabled = true;
		}

		/// <summary>
		/// A blank placeholder for the link state icons, which have no art here.
		/// </summary>
		private static System.Drawing.Icon BlankIcon()
		{
			return System.Drawing.Icon.FromHandle(new System.Drawing.Bitmap(16, 16).GetHicon());
		}

		/// <summary>
		/// Releases the components of the window.
		/// </summary>
		private void fmf()
		{
			if (components != null)
				components.Dispose();
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			// On true, components are released first and base.Dispose(true) runs in finally even
			// if that throws. On false only the base runs and managed components are left
			// untouched.
			if (A_0)
			{
				try
				{
					fmf();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		/// <summary>
		/// One static PrinterSettings shared by every Form1, created when the type is initialized.
		/// </summary>
		private static PrinterSettings ps = new PrinterSettings();
		/// <summary>
		/// Matches the signature of CommStatusNotify(int, object), as called in the constructor.
		/// </summary>
		public delegate void CommStatusNotifyDelegate(int iType, object o);
	}
}
namespace ESTool
{
	/// <summary>
	/// U1 marshals the bool return as one byte when the delegate crosses to native code.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal delegate bool SaveDelegate();
	/// <summary>
	/// The text arrives as raw sbyte pointers, so the delegate can only be used from unsafe code.
	/// </summary>
	public unsafe delegate void CallbackDelegate(int data, sbyte* text1, sbyte* text2);
}
