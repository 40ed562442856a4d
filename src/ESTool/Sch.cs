/*
 * Shows and edits a schematic held as one byte image in sch.pS, of which sch.lengthS bytes are in
 * use. The first 16 bytes are a header, and the records after it are tagged lines (0x10),
 * junctions (0x20), texts (0x30) and components (0x70). Files are read into that image whole and
 * written back whole, and on save any existing file is first renamed to a backup. Menu handlers
 * arm a mode in wstaw, usun, przesun or zaznacz and often build a pending record in tmpS. The next
 * left press at zoom 1 completes the action, and the wstaw methods splice the record into the
 * image next to others of its tag. While the net view is on, a background thread polls net values
 * through a communication form and repaints about every half second.
 */
namespace ESTool {
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;
	using TD.SandBar;
	using System.Resources;
	using System.Drawing.Printing;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Text;
	
	public partial class Sch : UserControl
	{
		/// <summary>
		/// Loop flag for the background threads. menuRS_Activate sets it before starting RsThread
		/// and StopThread clears it. ThreadRs checks it once per pass, so clearing it ends the loop
		/// at the next check rather than at once.
		/// </summary>
		private bool doThread;
		/// <summary>
		/// Host callback that menuRS_Activate uses to fetch the communication form and to show
		/// messages. It is called without a null check, so it must be assigned before the net view
		/// is switched on.
		/// </summary>
		public NotifyMethods pNotify;
		/// <summary>
		/// Source of the file filters and message texts. Only the three-argument constructor
		/// assigns it.
		/// </summary>
		private ResourceManager mres;

		/// <summary>
		///   Variable to store the error value
		/// </summary>
		private int m_iErrorValue;


		private SandBarManager sandBarManager1;
		private ToolBarContainer leftSandBarDock;
		private ToolBarContainer rightSandBarDock;
		private ToolBarContainer bottomSandBarDock;
		private ToolBarContainer topSandBarDock;
		private MenuBar menuBar1;
		private MenuBarItem menuBarItem1;
		private MenuBarItem menuBarItem2;
		private MenuBarItem menuBarItem3;
		private MenuBarItem menuBarItem4;
		private MenuBarItem menuBarItem5;
		private ContextMenuBarItem contextMenu1;
		private MenuButtonItem menuSave;
		private MenuButtonItem menuSaveAs;
		private MenuButtonItem menuLib;
		private MenuButtonItem menuFull;
		private MenuButtonItem menu1do1;
		private MenuButtonItem menuDelete;
		private MenuButtonItem menuMove;
		private MenuButtonItem menuAdd;
		private MenuButtonItem menuAddLine;
		private MenuButtonItem menuAddJnc;
		private MenuButtonItem menuAddText;
		private MenuButtonItem menuAddCmp;
		private TD.SandBar.ToolBar toolBar1;
		private ButtonItem buttonItem1;
		private MenuButtonItem menuPrint;
		private MenuButtonItem menuSel;
		private MenuButtonItem menuRS;
		private ButtonItem buttonItem2;
		private MenuButtonItem menuRamka;
		private MenuButtonItem menuNum;
		private MenuButtonItem menuSel1;
		private MenuButtonItem menuSelMove;
		private MenuButtonItem menuSelCopy;
		private MenuButtonItem menuSelPaste;
		private MenuButtonItem menuUnSel;
		private MenuButtonItem menuSelDel;
		private MenuButtonItem menuSelField;
		private SaveFileDialog saveFileDialog1;
		private OpenFileDialog openFileDialog1;
		private PrintDocument printDocument1;
		private PageSetupDialog pageSetupDialog1;
		private PrintDialog printDialog1;
		private CommunicForm pComm;
		
		/// <summary>
		/// Only stored and returned by UsingNewComponents.
		/// </summary>
		private bool bNewComponents;


		/// <summary>
		/// Nonzero once the image has unsaved edits. Sch_Paint enables Save when it sees this, and
		/// the save methods reset it to 0.
		/// </summary>
		public int zmiana;
		/// <summary>
		/// Owns the byte image that every insert, delete, paint and save works on.
		/// </summary>
		private sheet sch;
		/// <summary>
		/// Component library that dodajCmp copies pin and bitmap bytes from.
		/// </summary>
		private Library lib;
		/// <summary>
		/// Reused for each open and save, and closed again before each of those methods returns.
		/// </summary>
		private FileStream schStream;
		/// <summary>
		/// Path used by Save, schSave() and schReopen.
		/// </summary>
		private string schName;
		/// <summary>
		/// In this code only StopThread, through flt, refers to it.
		/// </summary>
		private System.Threading.Thread ScreenThread;
		private System.Threading.Thread RsThread;
		/// <summary>
		/// Pending record that the next press (or the drop of a moved item) inserts. Its length
		/// depends on the tag in byte 0.
		/// </summary>
		byte[] tmpS;
		int mouseX;
		int mouseY;
		/// <summary>
		/// Pending insertion: 1 text, 3 line waiting for its first end, 4 line waiting for its
		/// second end, 5 junction, 7 component, 0 none.
		/// </summary>
		int wstaw;
		/// <summary>
		/// 0 idle, 1 armed to pick an item up, 2 item held, 5 selected block to drag, 6 pasted
		/// block to drag.
		/// </summary>
		int przesun;
		/// <summary>
		/// 1 while the delete mode is armed. Only Esc and menuFull_Click clear it.
		/// </summary>
		int usun;
		/// <summary>
		/// 1 selects one item per press; 5 selects by dragging a field.
		/// </summary>
		int zaznacz;
		/// <summary>
		/// 1 is the 1:1 editable view, 0 is the fitted whole-sheet view. Sch_MouseDown ignores
		/// every press unless this is 1.
		/// </summary>
		int zoom;
		int width;
		int hight;
		/// <summary>
		/// Screen offset of the sheet origin. Painting adds it and sheetXY subtracts it, and
		/// panning changes it.
		/// </summary>
		int xe0;
		int ye0;
		/// <summary>
		/// Drawing extent handed to drawSheet, recomputed on every paint.
		/// </summary>
		int eszer;
		int ewys;
		/// <summary>
		/// Snapped sheet point where a drag started or last moved. For panning it holds the raw
		/// screen point instead.
		/// </summary>
		int xm0;
		int ym0;
		/// <summary>
		/// xe0 and ye0 at the moment panning started.
		/// </summary>
		int ex0;
		int ey0;
		/// <summary>
		/// Current press: 0 none, 1 panning, 5 field, 6 block drag. It is copied to sch.MDown.
		/// </summary>
		int MDown;
		/// <summary>
		/// Offset in sch.pS of the record found under the mouse.
		/// </summary>
		int poz;
		/// <summary>
		/// Component anchor that wstawCmp places its two points from.
		/// </summary>
		int xr_old;
		int yr_old;
		int xt;
		int yt;
		/// <summary>
		/// Byte length of the component record in tmpS, already rounded to 16.
		/// </summary>
		int dlCmp;
		int pozTxt;
		int ttt;
		bool isCtrl;
        private IContainer components;
		/// <summary>
		/// Starts with an empty image in the fitted view (zoom 0), with the editing menus disabled.
		/// If any step throws, the finally block disposes the control before the exception leaves.
		/// </summary>
		public Sch()
		{
			bool flag = false;
			try
			{
				this.InitializeComponent();
				base.Dock = DockStyle.Fill;
				this.sch = new sheet();
				this.lib = new Library();
				this.zoom = 0;
				this.zmiana = 0;
				this.usun = 0;
				this.wstaw = 0;
				this.poz = 0;
				this.xe0 = 0;
				this.ye0 = 0;
				this.eszer = 0x612;
				this.ewys = 0x456;
				this.menuFull.Enabled = false;
				this.menuDelete.Enabled = false;
				this.menuMove.Enabled = false;
				this.menuAdd.Enabled = false;
				this.menuNum.Enabled = true;
				this.menuSel.Enabled = false;
				this.menuLib.Enabled = true;
				this.menuSave.Enabled = false;
				this.menuSaveAs.Enabled = true;
				this.sch.rsNet = false;
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}
		
		/// <summary>
		/// Opens fileName in the 1:1 view with editing enabled. If any step throws, the finally
		/// block disposes the control before the exception leaves.
		/// </summary>
		public Sch(string fileName, [MarshalAs(UnmanagedType.U1)] bool bCreateNewFile, ResourceManager rm)
		{
			bool flag = false;
			try
			{
				this.mres = rm;
				this.InitializeComponent();
				this.m_iErrorValue = 0;
				base.Dock = DockStyle.Fill;
				this.sch = new sheet();
				this.lib = new Library();
				// A new file is written first so that the schOpen below has something to read. The
				// result of schOpen is not checked here; a missing or oversized file only shows up
				// in GetErrorValue.
				if (bCreateNewFile)
				{
					this.schNew(fileName);
				}
				this.schOpen(fileName);
				this.zoom = 1;
				this.zmiana = 0;
				this.usun = 0;
				this.wstaw = 0;
				this.poz = 0;
				this.xe0 = 0;
				this.ye0 = 0;
				this.eszer = 0x612;
				this.ewys = 0x456;
				this.menuFull.Enabled = true;
				this.menu1do1.Enabled = false;
				this.menuDelete.Enabled = true;
				this.menuMove.Enabled = true;
				this.menuSel.Enabled = true;
				this.menuAdd.Enabled = true;
				this.menuNum.Enabled = true;
				this.menuLib.Enabled = true;
				this.menuSave.Enabled = false;
				this.menuSaveAs.Enabled = true;
				this.sch.rsNet = false;
				// Tabela is one of the three values menuRamka_Activate cycles through; 1 shows as
				// checked.
				this.sch.Tabela = 1;
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}
		
		/// <summary>
		/// Called from Dispose.
		/// </summary>
		private void flt()
		{
			this.StopThread(this.RsThread);
			this.StopThread(this.ScreenThread);
		}
		
		/// <summary>
		/// Clears the single shared flag whenever the argument is non-null, so stopping either
		/// thread ends both loops. It does not wait for the thread to finish.
		/// </summary>
		public void StopThread(System.Threading.Thread thread)
		{
			if (thread != null)
			{
				this.doThread = false;
			}
		}


		#region Component Designer generated code

        /// <summary>
        /// Builds the SandBar bars and wires the events. contextMenu1 gets 13 items in a fixed
        /// order, and onoffMenu addresses them by index. SetSandBarMenu attaches that menu to this
        /// control. printDocument1 gets the page handler, but menuPrint_Activate prints through a
        /// fresh document of its own.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = null;
            ToolbarItemBase[] value4;
            ToolbarItemBase[] value5;
            ToolbarItemBase[] value2;
            ToolbarItemBase[] value3;
            ToolbarItemBase[] value;
            value4 = null;
            value5 = null;
            value2 = null;
            value3 = null;
            value = null;
            this.components = new Container();
            resources = new ComponentResourceManager(typeof(Sch));
            this.openFileDialog1 = new OpenFileDialog();
            this.sandBarManager1 = new SandBarManager(this.components);
            this.leftSandBarDock = new ToolBarContainer();
            this.rightSandBarDock = new ToolBarContainer();
            this.bottomSandBarDock = new ToolBarContainer();
            this.topSandBarDock = new ToolBarContainer();
            this.menuBar1 = new MenuBar();
            this.contextMenu1 = new ContextMenuBarItem();
            this.menuSave = new MenuButtonItem();
            this.menuSaveAs = new MenuButtonItem();
            this.menuLib = new MenuButtonItem();
            this.menuPrint = new MenuButtonItem();
            this.menuFull = new MenuButtonItem();
            this.menu1do1 = new MenuButtonItem();
            this.menuRS = new MenuButtonItem();
            this.menuRamka = new MenuButtonItem();
            this.menuDelete = new MenuButtonItem();
            this.menuMove = new MenuButtonItem();
            this.menuSel = new MenuButtonItem();
            this.menuSel1 = new MenuButtonItem();
            this.menuSelField = new MenuButtonItem();
            this.menuSelMove = new MenuButtonItem();
            this.menuSelCopy = new MenuButtonItem();
            this.menuSelPaste = new MenuButtonItem();
            this.menuSelDel = new MenuButtonItem();
            this.menuUnSel = new MenuButtonItem();
            this.menuAdd = new MenuButtonItem();
            this.menuAddLine = new MenuButtonItem();
            this.menuAddJnc = new MenuButtonItem();
            this.menuAddText = new MenuButtonItem();
            this.menuAddCmp = new MenuButtonItem();
            this.menuNum = new MenuButtonItem();
            this.toolBar1 = new TD.SandBar.ToolBar();
            this.buttonItem1 = new ButtonItem();
            this.buttonItem2 = new ButtonItem();
            this.menuBarItem1 = new MenuBarItem();
            this.menuBarItem2 = new MenuBarItem();
            this.menuBarItem3 = new MenuBarItem();
            this.menuBarItem4 = new MenuBarItem();
            this.menuBarItem5 = new MenuBarItem();
            this.saveFileDialog1 = new SaveFileDialog();
            this.printDocument1 = new PrintDocument();
            this.pageSetupDialog1 = new PageSetupDialog();
            this.printDialog1 = new PrintDialog();
            this.topSandBarDock.SuspendLayout();
            base.SuspendLayout();
            resources.ApplyResources(this.openFileDialog1, "openFileDialog1");
            this.sandBarManager1.OwnerForm = null;
            resources.ApplyResources(this.leftSandBarDock, "leftSandBarDock");
            Guid guid = new Guid("b26a2019-c75c-40c0-bd9d-25727f5bea9d");
            this.leftSandBarDock.Guid = guid;
            this.leftSandBarDock.Manager = this.sandBarManager1;
            this.leftSandBarDock.Name = "leftSandBarDock";
            resources.ApplyResources(this.rightSandBarDock, "rightSandBarDock");
            Guid guid2 = new Guid("73ff4260-188c-42a0-94fb-b5f40c1f8305");
            this.rightSandBarDock.Guid = guid2;
            this.rightSandBarDock.Manager = this.sandBarManager1;
            this.rightSandBarDock.Name = "rightSandBarDock";
            resources.ApplyResources(this.bottomSandBarDock, "bottomSandBarDock");
            Guid guid3 = new Guid("4dd58396-b214-4821-a44f-e83d0719f1ea");
            this.bottomSandBarDock.Guid = guid3;
            this.bottomSandBarDock.Manager = this.sandBarManager1;
            this.bottomSandBarDock.Name = "bottomSandBarDock";
            resources.ApplyResources(this.topSandBarDock, "topSandBarDock");
            this.topSandBarDock.Controls.Add(this.menuBar1);
            this.topSandBarDock.Controls.Add(this.toolBar1);
            Guid guid4 = new Guid("bd94bb1e-c677-4e82-abf6-12902e743d6d");
            this.topSandBarDock.Guid = guid4;
            this.topSandBarDock.Manager = this.sandBarManager1;
            this.topSandBarDock.Name = "topSandBarDock";
            resources.ApplyResources(this.menuBar1, "menuBar1");
            Guid guid2_2 = new Guid("5ab14549-8aaf-4541-8ed6-30bcab555781");
            this.menuBar1.Guid = guid2_2;
            value4 = new ToolbarItemBase[1];
            value4[0] = this.contextMenu1;
            this.menuBar1.Items.AddRange(value4);
            this.menuBar1.Name = "menuBar1";
            this.menuBar1.OwnerForm = null;
            value5 = new ToolbarItemBase[13];
            value5[0] = this.menuSave;
            value5[1] = this.menuSaveAs;
            value5[2] = this.menuLib;
            value5[3] = this.menuPrint;
            value5[4] = this.menuFull;
            value5[5] = this.menu1do1;
            value5[6] = this.menuRS;
            value5[7] = this.menuRamka;
            value5[8] = this.menuDelete;
            value5[9] = this.menuMove;
            value5[10] = this.menuSel;
            value5[11] = this.menuAdd;
            value5[12] = this.menuNum;
            this.contextMenu1.Items.AddRange(value5);
            resources.ApplyResources(this.contextMenu1, "contextMenu1");
            this.contextMenu1.Activate += new EventHandler(this.contextMenu1_Activate);
            resources.ApplyResources(this.menuSave, "menuSave");
            this.menuSave.Activate += new EventHandler(this.menuSave_Click);
            resources.ApplyResources(this.menuSaveAs, "menuSaveAs");
            this.menuSaveAs.Activate += new EventHandler(this.menuSaveAs_Click);
            resources.ApplyResources(this.menuLib, "menuLib");
            this.menuLib.Activate += new EventHandler(this.menuLib_Click);
            resources.ApplyResources(this.menuPrint, "menuPrint");
            this.menuPrint.Activate += new EventHandler(this.menuPrint_Activate);
            this.menuFull.BeginGroup = true;
            resources.ApplyResources(this.menuFull, "menuFull");
            this.menuFull.Activate += new EventHandler(this.menuFull_Click);
            resources.ApplyResources(this.menu1do1, "menu1do1");
            this.menu1do1.Activate += new EventHandler(this.menu1do1_Click);
            resources.ApplyResources(this.menuRS, "menuRS");
            this.menuRS.Activate += new EventHandler(this.menuRS_Activate);
            resources.ApplyResources(this.menuRamka, "menuRamka");
            this.menuRamka.Activate += new EventHandler(this.menuRamka_Activate);
            this.menuDelete.BeginGroup = true;
            resources.ApplyResources(this.menuDelete, "menuDelete");
            this.menuDelete.Activate += new EventHandler(this.menuDelete_Click);
            resources.ApplyResources(this.menuMove, "menuMove");
            this.menuMove.Activate += new EventHandler(this.menuMove_Click);
            value2 = new ToolbarItemBase[7];
            value2[0] = this.menuSel1;
            value2[1] = this.menuSelField;
            value2[2] = this.menuSelMove;
            value2[3] = this.menuSelCopy;
            value2[4] = this.menuSelPaste;
            value2[5] = this.menuSelDel;
            value2[6] = this.menuUnSel;
            this.menuSel.Items.AddRange(value2);
            resources.ApplyResources(this.menuSel, "menuSel");
            this.menuSel.Activate += new EventHandler(this.menuSel_Activate);
            resources.ApplyResources(this.menuSel1, "menuSel1");
            this.menuSel1.Activate += new EventHandler(this.menuSel1_Activate);
            resources.ApplyResources(this.menuSelField, "menuSelField");
            this.menuSelField.Activate += new EventHandler(this.menuSelField_Activate);
            resources.ApplyResources(this.menuSelMove, "menuSelMove");
            this.menuSelMove.Activate += new EventHandler(this.menuSelMove_Activate);
            resources.ApplyResources(this.menuSelCopy, "menuSelCopy");
            this.menuSelCopy.Activate += new EventHandler(this.menuSelCopy_Activate);
            resources.ApplyResources(this.menuSelPaste, "menuSelPaste");
            this.menuSelPaste.Activate += new EventHandler(this.menuSelPaste_Activate);
            resources.ApplyResources(this.menuSelDel, "menuSelDel");
            this.menuSelDel.Activate += new EventHandler(this.menuSelDel_Activate);
            resources.ApplyResources(this.menuUnSel, "menuUnSel");
            this.menuUnSel.Activate += new EventHandler(this.menuUnSel_Activate);
            value3 = new ToolbarItemBase[4];
            value3[0] = this.menuAddLine;
            value3[1] = this.menuAddJnc;
            value3[2] = this.menuAddText;
            value3[3] = this.menuAddCmp;
            this.menuAdd.Items.AddRange(value3);
            resources.ApplyResources(this.menuAdd, "menuAdd");
            resources.ApplyResources(this.menuAddLine, "menuAddLine");
            this.menuAddLine.Activate += new EventHandler(this.menuAddLine_Click);
            resources.ApplyResources(this.menuAddJnc, "menuAddJnc");
            this.menuAddJnc.Activate += new EventHandler(this.menuAddJnc_Click);
            resources.ApplyResources(this.menuAddText, "menuAddText");
            this.menuAddText.Activate += new EventHandler(this.menuAddText_Click);
            resources.ApplyResources(this.menuAddCmp, "menuAddCmp");
            this.menuAddCmp.Activate += new EventHandler(this.menuAddCmp_Click);
            resources.ApplyResources(this.menuNum, "menuNum");
            this.menuNum.Activate += new EventHandler(this.menuNum_Activate);
            resources.ApplyResources(this.toolBar1, "toolBar1");
            this.toolBar1.DockLine = 1;
            Guid guid5 = new Guid("c7ed90ad-babd-433b-a2b1-c1ba894c5fa7");
            this.toolBar1.Guid = guid5;
            value = new ToolbarItemBase[2];
            value[0] = this.buttonItem1;
            value[1] = this.buttonItem2;
            this.toolBar1.Items.AddRange(value);
            this.toolBar1.Name = "toolBar1";
            resources.ApplyResources(this.buttonItem1, "buttonItem1");
            resources.ApplyResources(this.buttonItem2, "buttonItem2");
            resources.ApplyResources(this.menuBarItem1, "menuBarItem1");
            resources.ApplyResources(this.menuBarItem2, "menuBarItem2");
            resources.ApplyResources(this.menuBarItem3, "menuBarItem3");
            this.menuBarItem4.MdiWindowList = true;
            resources.ApplyResources(this.menuBarItem4, "menuBarItem4");
            resources.ApplyResources(this.menuBarItem5, "menuBarItem5");
            resources.ApplyResources(this.saveFileDialog1, "saveFileDialog1");
            this.saveFileDialog1.OverwritePrompt = false;
            this.printDocument1.PrintPage += new PrintPageEventHandler(this.printDocument1_PrintPage);
            resources.ApplyResources(this, "$this");
            Color backColor = Color.LightGray;
            base.BackColor = backColor;
            base.Controls.Add(this.leftSandBarDock);
            base.Controls.Add(this.rightSandBarDock);
            base.Controls.Add(this.bottomSandBarDock);
            base.Controls.Add(this.topSandBarDock);
            base.Cursor = Cursors.Default;
            base.Name = "Sch";
            this.menuBar1.SetSandBarMenu(this, this.contextMenu1);
            base.Paint += new PaintEventHandler(this.Sch_Paint);
            base.KeyDown += new KeyEventHandler(this.Sch_KeyDown);
            base.MouseDown += new MouseEventHandler(this.Sch_MouseDown);
            base.MouseMove += new MouseEventHandler(this.Sch_MouseMove);
            base.MouseUp += new MouseEventHandler(this.Sch_MouseUp);
            base.Resize += new EventHandler(this.Sch_Resize);
            this.topSandBarDock.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        #endregion

		public bool UsingNewComponents
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.bNewComponents;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.bNewComponents = value;
			}
		}
		
		/// <summary>
		/// Setting it takes effect at the next paint, since nothing here calls Invalidate.
		/// </summary>
		public int SheetXOffset
		{
			get
			{
				return this.xe0;
			}
			set
			{
				this.xe0 = value;
			}
		}
		
		public int SheetYOffset
		{
			get
			{
				return this.ye0;
			}
			set
			{
				this.ye0 = value;
			}
		}
		
		/// <summary>
		/// Setting it changes neither the menus nor the screen until the next paint.
		/// </summary>
		public int SheetZoom
		{
			get
			{
				return this.zoom;
			}
			set
			{
				this.zoom = value;
			}
		}
		
		/// <summary>
		/// Returns false for Esc and true for any other key.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected virtual bool ProcessCmdKey(ValueType msg, Keys keyData)
		{
			bool flag;
			if (keyData == Keys.Escape)
			{
				flag = false;
			}
			else
			{
				flag = true;
			}
			return flag;
		}
		
		/// <summary>
		/// Draws nothing while the image is empty (lengthS 0).
		/// </summary>
		private void Sch_Paint(object sender, PaintEventArgs e)
		{
			Graphics pGraphics = null;
			// A change made anywhere makes Save available at the first repaint after it.
			if (this.zmiana > 0)
			{
				this.menuSave.Enabled = true;
			}
			if (this.sch.lengthS > 0)
			{
				pGraphics = e.Graphics;
				// At zoom 1 the extent is fixed; otherwise it follows the control size, with 10
				// pixels taken off the height.
				if (this.zoom == 1)
				{
					this.eszer = 0x612;
					this.ewys = 0x456;
				}
				else
				{
					this.eszer = base.Width;
					this.ewys = base.Height - 10;
				}
				// Resetting sch.zoom on every paint undoes the zoom 0 that printing leaves behind
				// in sch.
				this.sch.zoom = this.zoom;
				this.sch.drawSheet(pGraphics, this.xe0, this.ye0, this.eszer, this.ewys);
				IDisposable disposable = pGraphics;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		private bool sprNet(string adr, string wart)
		{
			bool flag;
			if (adr[0] == 'B')
			{
				if (string.Compare(wart, "0") == 0)
				{
					flag = true;
				}
				else if (string.Compare(wart, "1") == 0)
				{
					flag = true;
				}
				else
				{
					flag = false;
				}
			}
			else if (adr[0] == 'A')
			{
				try
				{
					// Dots become commas before parsing with the current culture; for example,
					// "2.5" is parsed as "2,5".
					wart = wart.Replace(".", ",");
					float num = Convert.ToSingle(wart);
					flag = true;
				}
				catch (OverflowException)
				{
					flag = false;
				}
				catch (FormatException)
				{
					flag = false;
				}
				catch (ArgumentNullException)
				{
					flag = false;
				}
			}
			else
			{
				flag = true;
			}
			return flag;
		}
		
		/// <summary>
		/// Shows or hides each of the 13 items added to contextMenu1 in InitializeComponent.
		/// </summary>
		private void onoffMenu([MarshalAs(UnmanagedType.U1)] bool onoff)
		{
			this.contextMenu1.Items[0].Visible = onoff;
			this.contextMenu1.Items[1].Visible = onoff;
			this.contextMenu1.Items[2].Visible = onoff;
			this.contextMenu1.Items[3].Visible = onoff;
			this.contextMenu1.Items[4].Visible = onoff;
			this.contextMenu1.Items[5].Visible = onoff;
			this.contextMenu1.Items[6].Visible = onoff;
			this.contextMenu1.Items[7].Visible = onoff;
			this.contextMenu1.Items[8].Visible = onoff;
			this.contextMenu1.Items[9].Visible = onoff;
			this.contextMenu1.Items[10].Visible = onoff;
			this.contextMenu1.Items[11].Visible = onoff;
			this.contextMenu1.Items[12].Visible = onoff;
		}
		
		/// <summary>
		/// Repaints only when a file was actually loaded.
		/// </summary>
		private void menuOpen_Click(object sender, EventArgs e)
		{
			if (this.schOpen())
			{
				this.Invalidate();
			}
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public bool schOpen(string fName)
		{
			BinaryReader reader;
			byte[] reader2 = null;
			reader = null;
			reader2 = null;
			this.StopThread(this.RsThread);
			this.StopThread(this.ScreenThread);
			// The name is stored before the existence check, so a failed open still changes what
			// schReopen and Save use.
			this.schName = fName;
			bool flag;
			if (!File.Exists(fName))
			{
				this.m_iErrorValue = 1;
				flag = false;
			}
			else
			{
				base.Text = Path.GetFileName(this.schName);
				this.schStream = new FileStream(this.schName, FileMode.Open, FileAccess.Read);
				// A file longer than the image buffer is refused before anything in the image
				// changes.
				if (this.schStream.Length > this.sch.pS.Length)
				{
					this.schStream.Close();
					this.m_iErrorValue = 1;
					return false;
				}
				this.sch.lengthS = (int) this.schStream.Length;
				reader = new BinaryReader(this.schStream);
				reader.BaseStream.Position = (long) 0;
				reader2 = reader.ReadBytes(this.sch.lengthS);
				// lengthS is reset from the bytes actually read, in case ReadBytes returned fewer.
				this.sch.lengthS = reader2.Length;
				Array.Copy(reader2, this.sch.pS, this.sch.lengthS);
				reader.Close();
				this.schStream.Close();
				this.m_iErrorValue = 0;
				flag = true;
			}
			return flag;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public bool schOpen()
		{
			BinaryReader reader;
			byte[] reader2;
			bool flag;
			string[] strArray = null;
			reader = null;
			this.openFileDialog1.Filter = this.mres.GetString("Form1_FileFilterProtel");
			this.openFileDialog1.FilterIndex = 1;
			DialogResult result = this.openFileDialog1.ShowDialog();
			reader2 = null;
			if (result == DialogResult.OK)
			{
				strArray = this.openFileDialog1.FileNames;
				this.schStream = new FileStream(strArray[0], FileMode.Open, FileAccess.Read);
				if (this.schStream.Length > this.sch.pS.Length)
				{
					this.schStream.Close();
					return false;
				}
				this.schName = strArray[0];
				base.Text = Path.GetFileName(this.schName);
				this.sch.lengthS = (int) this.schStream.Length;
				reader = new BinaryReader(this.schStream);
				reader.BaseStream.Position = (long) 0;
				reader2 = reader.ReadBytes(this.sch.lengthS);
				this.sch.lengthS = reader2.Length;
				Array.Copy(reader2, this.sch.pS, this.sch.lengthS);
				reader.Close();
				this.schStream.Close();
				flag = true;
			}
			else
			{
				flag = false;
			}
			return flag;
		}

		/// <summary>
		/// Reports the result of the last schOpen(string) or of the three-argument constructor.
		/// </summary>
		public int GetErrorValue()
		{
            return this.m_iErrorValue;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public bool schReopen()
		{
			BinaryReader reader;
			bool flag;
			byte[] reader2;
			reader = null;
			if (this.schName == null)
			{
				flag = false;
			}
			else
			{
				reader2 = null;
				this.StopThread(this.RsThread);
				this.StopThread(this.ScreenThread);
				if (!File.Exists(this.schName))
				{
					flag = false;
				}
				else
				{
					base.Text = Path.GetFileName(this.schName);
					this.schStream = new FileStream(this.schName, FileMode.Open, FileAccess.Read);
					if (this.schStream.Length > this.sch.pS.Length)
					{
						this.schStream.Close();
						return false;
					}
					this.sch.lengthS = (int) this.schStream.Length;
					reader = new BinaryReader(this.schStream);
					reader.BaseStream.Position = (long) 0;
					reader2 = reader.ReadBytes(this.sch.lengthS);
					this.sch.lengthS = reader2.Length;
					Array.Copy(reader2, this.sch.pS, this.sch.lengthS);
					reader.Close();
					this.schStream.Close();
					this.Invalidate();
					flag = true;
				}
			}
			return flag;
		}
		
		/// <summary>
		/// Writes to the current name and then records the file time in the host's CTRL_PROP, when
		/// Tag holds one.
		/// </summary>
		private unsafe void menuSave_Click(object sender, EventArgs e)
		{
			CTRL_PROP cp = this.Tag as CTRL_PROP;
			IntPtr pSZ;
			this.schSave(this.schName);
			// As Form1's Save does: our own write is no outside change for ReloadModifiedDocuments.
			if (cp != null)
			{
				pSZ = Marshal.StringToHGlobalAnsi(this.schName);
				cp.shFileModifyTime = Module1.GetFileModifyTime((sbyte*)pSZ.ToPointer());
				Marshal.FreeHGlobal(pSZ);
			}
		}
		
		/// <summary>
		/// schName changes only after schSave returns, so a failing save keeps the old name.
		/// </summary>
		private void menuSaveAs_Click(object sender, EventArgs e)
		{
			string fileName = null;
			this.saveFileDialog1.Filter = this.mres.GetString("Form1_FileFilterProtel");
			this.saveFileDialog1.FilterIndex = 1;
			this.saveFileDialog1.RestoreDirectory = true;
			if (this.saveFileDialog1.ShowDialog() == DialogResult.OK)
			{
				fileName = this.saveFileDialog1.FileName;
				this.schSave(fileName);
				this.schName = fileName;
			}
		}
		
		/// <summary>
		/// Writes the image to wName. The version cell is raised by one first, and any existing
		/// file is moved to a backup.
		/// </summary>
		public void schSave(string wName)
		{
			int num2;
			string str = null;
			string path = null;
			BinaryWriter writer = null;
			int num = 0;
			// Header byte 1 is set to 2, the same value schNew writes.
			this.sch.pS[1] = 2;
			num2 = 16;
			while (num2 < this.sch.lengthS && this.sch.pS[num2] != 0x30)
			{
				num2 += 0x10;
			}
			while (num2 < this.sch.lengthS && this.sch.pS[num2] == 0x30)
			{
				if (this.sch.pS[6 + num2] == 0x81)
				{
					this.sch.pS[6 + num2] = (byte) 0x81;
				}
				num2 += 0x20;
			}
			// schVer runs before the write, so every save stores a raised version; kasujZazn, as
			// in menuUnSel, runs before the write too.
			this.schVer();
			this.sch.kasujZazn();
			// An existing file is first renamed to a backup whose extension has B as its second
			// character, for example .sch becomes .Bch; an extension-less name gets the extension
			// "B". Any earlier backup is deleted first, because File.Move fails when the target
			// exists. An extension with B there already names the file itself: no backup then.
			if (File.Exists(wName))
			{
				str = Path.GetExtension(wName);
				if (str.Length != 0)
				{
					str = str.Remove(1, 1);
					str = str.Insert(1, "B");
				}
				else
				{
					str = str.Insert(0, "B");
				}
				path = Path.ChangeExtension(wName, str);
				if (0 != String.Compare(path, wName, true))
				{
					if (File.Exists(path))
					{
						File.Delete(path);
					}
					File.Move(wName, path);
				}
			}
			// FileMode.Create truncates, so the file holds exactly lengthS bytes.
			this.schStream = new FileStream(wName, FileMode.Create, FileAccess.ReadWrite);
			writer = new BinaryWriter(this.schStream);
			writer.Write(this.sch.pS, 0, this.sch.lengthS);
			writer.Close();
			this.schStream.Close();
			this.menuSave.Enabled = false;
			this.zmiana = 0;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public bool schSave()
		{
			int num2;
			string path;
			string str3 = null;
			path = null;
			string path2 = null;
			BinaryWriter writer = null;
			bool flag;
			int num = 0;
			str3 = this.schName;
			this.sch.pS[1] = 2;
			num2 = 16;
			while (num2 < this.sch.lengthS && this.sch.pS[num2] != 0x30)
			{
				num2 += 0x10;
			}
			while (num2 < this.sch.lengthS && this.sch.pS[num2] == 0x30)
			{
				if (this.sch.pS[6 + num2] == 0x81)
				{
					this.sch.pS[6 + num2] = (byte) 0x81;
				}
				num2 += 0x20;
			}
			this.schVer();
			this.sch.kasujZazn();
			if (File.Exists(str3))
			{
				path = Path.GetExtension(str3);
				if (path.Length != 0)
				{
					path = path.Remove(1, 1);
					path = path.Insert(1, "B");
				}
				else
				{
					path = path.Insert(0, "B");
				}
				path2 = Path.ChangeExtension(str3, path);
				if (0 != String.Compare(path2, str3, true))
				{
					if (File.Exists(path2))
					{
						File.Delete(path2);
					}
					File.Move(str3, path2);
				}
			}
			this.schStream = new FileStream(str3, FileMode.Create, FileAccess.ReadWrite);
			writer = new BinaryWriter(this.schStream);
			writer.Write(this.sch.pS, 0, this.sch.lengthS);
			writer.Close();
			this.schStream.Close();
			this.menuSave.Enabled = false;
			this.zmiana = 0;
			flag = true;
			return flag;
		}
		
		/// <summary>
		/// Writes a file holding only a 16-byte header, with the same backup step as schSave, and
		/// makes it the current name. The in-memory image is left with that header alone.
		/// </summary>
		public void schNew(string wName)
		{
			string path = null;
			string str3 = null;
			BinaryWriter writer = null;
			if (File.Exists(wName))
			{
				path = Path.GetExtension(wName);
				if (path.Length != 0)
				{
					path = path.Remove(1, 1);
					path = path.Insert(1, "B");
				}
				else
				{
					path = path.Insert(0, "B");
				}
				str3 = Path.ChangeExtension(wName, path);
				if (0 != String.Compare(str3, wName, true))
				{
					if (File.Exists(str3))
					{
						File.Delete(str3);
					}
					File.Move(wName, str3);
				}
			}
			// With lengthS 16, every record search that starts at offset 16 finds the end at once.
			this.sch.lengthS = 0x10;
			this.sch.pS[0] = 0;
			this.sch.pS[1] = 2;
			this.sch.pS[2] = 1;
			this.sch.pS[4] = 11;
			this.sch.pS[5] = 0x53;
			this.sch.pS[6] = 0x43;
			this.sch.pS[7] = 0x48;
			this.sch.pS[8] = 0x45;
			this.sch.pS[9] = 0x4d;
			this.sch.pS[10] = 0x41;
			this.sch.pS[11] = 0x54;
			this.sch.pS[12] = 0x49;
			this.sch.pS[13] = 0x43;
			this.schStream = new FileStream(wName, FileMode.Create, FileAccess.ReadWrite);
			writer = new BinaryWriter(this.schStream);
			writer.Write(this.sch.pS, 0, this.sch.lengthS);
			writer.Close();
			this.schStream.Close();
			this.menuSave.Enabled = false;
			this.zmiana = 0;
			this.schName = wName;
		}
		
		/// <summary>
		/// A cancelled dialog leaves the loaded library as it was.
		/// </summary>
		private void menuLib_Click(object sender, EventArgs e)
		{
			this.openFileDialog1.Filter = this.mres.GetString("PropPage2_FileFilterLib");
			this.openFileDialog1.FilterIndex = 1;
			if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				this.lib.openLib(this.openFileDialog1.FileName);
			}
		}
		
		/// <summary>
		/// Switches to the whole-sheet view. It resets the offsets, disarms the editing modes and
		/// disables the menus that need 1:1.
		/// </summary>
		private void menuFull_Click(object sender, EventArgs e)
		{
			this.xe0 = 0;
			this.ye0 = 0;
			this.zoom = 0;
			this.menuFull.Enabled = false;
			this.menu1do1.Enabled = true;
			this.menuDelete.Enabled = false;
			this.menuMove.Enabled = false;
			this.menuAdd.Enabled = false;
			this.menuNum.Enabled = true;
			this.menuSel.Enabled = false;
			this.przesun = 0;
			this.usun = 0;
			this.wstaw = 0;
			this.Invalidate();
		}
		
		/// <summary>
		/// The pan offsets kept from before are reused, since menuFull_Click zeroed them and
		/// panning changes them.
		/// </summary>
		private void menu1do1_Click(object sender, EventArgs e)
		{
			this.zoom = 1;
			this.menuFull.Enabled = true;
			this.menu1do1.Enabled = false;
			this.menuDelete.Enabled = true;
			this.menuMove.Enabled = true;
			this.menuAdd.Enabled = true;
			this.menuNum.Enabled = true;
			this.menuSel.Enabled = true;
			this.Invalidate();
		}
		
		private void Sch_Resize(object sender, EventArgs e)
		{
			this.Invalidate();
		}
		
		/// <summary>
		/// Writes the last screen point that Sch_MouseMove saw. Both pointers must be valid.
		/// </summary>
		public unsafe void xyMouse(int* x, int* y)
		{
			*x = this.mouseX;
			*y = this.mouseY;
		}
		
		public string getName()
		{
			 string str = this.schName;
            return str;
		}
		
		/// <summary>
		/// Lets the host see whether an insertion is pending (0 means none).
		/// </summary>
		public int getWstaw()
		{
			int num = this.wstaw;
			return num;
		}
		
		/// <summary>
		/// Arms deletion; the next left press removes the item under the mouse.
		/// </summary>
		private void menuDelete_Click(object sender, EventArgs e)
		{
			this.usun = 1;
			base.Cursor = Cursors.Cross;
		}
		
		/// <summary>
		/// Arms picking up; see Sch_MouseDown and Sch_MouseUp.
		/// </summary>
		private void menuMove_Click(object sender, EventArgs e)
		{
			this.przesun = 1;
			base.Cursor = Cursors.Hand;
		}
		
		private void menuAddLine_Click(object sender, EventArgs e)
		{
			this.dodajLine();
		}
		
		/// <summary>
		/// Prepares a blank line record and waits for two presses, which fill its ends at bytes
		/// 1..4 and 5..8.
		/// </summary>
		public void dodajLine()
		{
			this.tmpS = new byte[0x10];
			for (int index = 0; index < 0x10; index++)
			{
				this.tmpS[index] = 0;
			}
			this.tmpS[0] = 0x10;
			this.tmpS[9] = 1;
			this.wstaw = 3;
			base.Cursor = Cursors.UpArrow;
		}
		
		/// <summary>
		/// Inserts the 16-byte line at offset 16, right after the header, so the newest line comes
		/// first.
		/// </summary>
		private void wstawLine()
		{
			int num2;
			int num = 0x10;
			// The copy runs from the top down so that no byte is overwritten before it has moved.
			// It starts at lengthS, so the buffer needs room for lengthS + 17 bytes.
			for (num2 = this.sch.lengthS; num2 >= num; num2--)
			{
				this.sch.pS[num2 + 0x10] = this.sch.pS[num2];
			}
			this.sch.lengthS += 0x10;
			for (num2 = 0; num2 < 0x10; num2++)
			{
				this.sch.pS[num + num2] = this.tmpS[num2];
			}
			this.zmiana = 1;
			this.wstaw = 0;
		}
		
		private void menuAddJnc_Click(object sender, EventArgs e)
		{
			this.dodajJnc();
		}
		
		/// <summary>
		/// Prepares a junction record; each press then fills its point at bytes 1..4.
		/// </summary>
		public void dodajJnc()
		{
			this.tmpS = new byte[0x10];
			for (int index = 0; index < 0x10; index++)
			{
				this.tmpS[index] = 0;
			}
			this.tmpS[0] = 0x20;
			this.wstaw = 5;
		}
		
		/// <summary>
		/// Inserts the 16-byte junction ahead of the first junction, text or component, so it sits
		/// after all lines.
		/// </summary>
		private void wstawJnc()
		{
			int num2;
			int num = 0x10;
			while (((this.sch.pS[num] != 0x20) && (num < this.sch.lengthS)) && ((this.sch.pS[num] != 0x30) && (this.sch.pS[num] != 0x70)))
			{
				num += 0x10;
			}
			for (num2 = this.sch.lengthS; num2 >= num; num2--)
			{
				this.sch.pS[num2 + 0x10] = this.sch.pS[num2];
			}
			this.sch.lengthS += 0x10;
			for (num2 = 0; num2 < 0x10; num2++)
			{
				this.sch.pS[num + num2] = this.tmpS[num2];
			}
			this.zmiana = 1;
			// A new junction leaves wstaw at 5, so every later press places another until Esc.
			// Only the drop of a moved junction clears wstaw and re-arms the pick-up mode.
			if (this.przesun == 2)
			{
				this.przesun = 1;
				this.wstaw = 0;
			}
		}
		
		private void menuAddText_Click(object sender, EventArgs e)
		{
			this.dodajTxt();
		}
		
		/// <summary>
		/// Asks for a text and builds a 32-byte text record whose second half starts with 0x31.
		/// Byte 6 holds the net flag and byte 8 the length. The record waits for a press to set its
		/// point.
		/// </summary>
		public void dodajTxt()
		{
			int num2;
			EdTekst text;
			int num3;
			int num4;
			string text1 = null;
			text = null;
			text1 = "";
			text = new EdTekst(this.mres);
			text.addText("", true, this.mouseX + 50, this.mouseY + 70);
			text.setWstaw();
			if (text.ShowDialog() == DialogResult.OK)
			{
				this.tmpS = new byte[0x20];
				for (num2 = 0; num2 < 0x20; num2++)
				{
					this.tmpS[num2] = 0;
				}
				this.tmpS[0] = 0x30;
				this.tmpS[0x10] = 0x31;
				this.tmpS[5] = 1;
				if (text.getNet())
				{
					this.tmpS[6] = 1;
				}
				else
				{
					this.tmpS[6] = 0;
				}
				text1 = text.getText();
				num4 = text1.Length;
				// Only the first 20 characters are kept, since the record has room for 20.
				if (num4 > 20)
				{
					num4 = 20;
				}
				this.tmpS[8] = (byte) num4;
				num2 = 0;
				// The index skips byte 16. For example, "ABCDEFGHIJ" puts A..G at 9..15 and H..J
				// at 17..19.
				for (num3 = 0; num3 < num4; num3++)
				{
					if (num3 == 7)
					{
						num2 += 1;
					}
					this.tmpS[num2 + 9] = (byte) text1[num3];
					num2 += 1;
				}
				this.wstaw = 1;
			}
		}
		
		/// <summary>
		/// Inserts the 32-byte text ahead of the first text or component, so it sits after lines
		/// and junctions.
		/// </summary>
		private void wstawTxt()
		{
			int num2;
			int num = 0x10;
			while (((this.sch.pS[num] != 0x30) && (num < this.sch.lengthS)) && (this.sch.pS[num] != 0x70))
			{
				num += 0x10;
			}
			for (num2 = this.sch.lengthS; num2 >= num; num2--)
			{
				this.sch.pS[num2 + 0x20] = this.sch.pS[num2];
			}
			this.sch.lengthS += 0x20;
			for (num2 = 0; num2 < 0x20; num2++)
			{
				this.sch.pS[num + num2] = this.tmpS[num2];
			}
			this.zmiana = 1;
			this.wstaw = 0;
			if (this.przesun == 2)
			{
				this.przesun = 1;
			}
		}
		
		private void menuAddCmp_Click(object sender, EventArgs e)
		{
			this.dodajCmp();
		}
		
		/// <summary>
		/// Offers the name of the first component in the sheet as a suggestion. After the dialog it
		/// builds a full component record from the library selection and arms wstaw 7.
		/// </summary>
		public void dodajCmp()
		{
			int num;
			int num2;
			int num3;
			string text1 = null;
			EdCmp1 obj2 = null;
			text1 = "";
			this.poz = 16;
			// Records are read in steps of 16, starting after the header.
			while ((this.sch.pS[this.poz] != 0x70) && (this.poz < this.sch.lengthS))
			{
				this.poz += 0x10;
			}
			num3 = this.sch.pS[this.poz + 1];
			for (num = 0; num < num3; num++)
			{
				// The name stops at the first byte that is not above 0x40, and "?" is appended
				// there.
				if (this.sch.pS[(this.poz + 2) + num] > 0x40)
				{
					char ch = Convert.ToChar(this.sch.pS[(this.poz + 2) + num]);
					text1 = text1 + ch.ToString();
				}
				else
				{
					text1 = text1 + "?";
					break;
				}
			}
			obj2 = new EdCmp1(this.lib);
			obj2.setName(text1);
			if (obj2.ShowDialog() == DialogResult.OK)
			{
				// The record size is 0x50 + dlBmp + 16 bytes per pin, rounded up to a multiple of
				// 16 so that records stay 16-byte aligned. For example, with 3 pins and dlBmp =
				// 20: 48 + 80 + 20 = 148, which rounds up to 160.
				this.dlCmp = (this.lib.ilPin * 0x10) + (0x50 + this.lib.dlBmp);
				if ((this.dlCmp % 0x10) != 0)
				{
					this.dlCmp = ((this.dlCmp / 0x10) * 0x10) + 0x10;
				}
				this.tmpS = new byte[this.dlCmp];
				for (num2 = 0; num2 < this.dlCmp; num2++)
				{
					this.tmpS[num2] = 0;
				}
				text1 = obj2.getName();
				num3 = text1.Length;
				// The name and the type are each cut to 10 characters, at bytes 2 and 0x12, with
				// their lengths at bytes 1 and 0x11.
				if (num3 > 10)
				{
					num3 = 10;
				}
				this.tmpS[1] = (byte) num3;
				for (num = 0; num < num3; num++)
				{
					this.tmpS[num + 2] = (byte) text1[num];
				}
				text1 = obj2.getType();
				num3 = text1.Length;
				if (num3 > 10)
				{
					num3 = 10;
				}
				this.tmpS[0x11] = (byte) num3;
				for (num = 0; num < num3; num++)
				{
					this.tmpS[num + 0x12] = (byte) text1[num];
				}
				this.tmpS[0] = 0x70;
				this.tmpS[0x10] = 0x41;
				this.tmpS[0x1c] = (byte) this.lib.szerBmp;
				this.tmpS[30] = (byte) this.lib.wysBmp;
				this.tmpS[0x20] = 0x42;
				this.tmpS[0x2b] = 1;
				this.tmpS[0x2c] = 1;
				this.tmpS[0x2d] = (byte) this.lib.szer;
				this.tmpS[0x2e] = (byte) this.lib.wys;
				this.tmpS[0x2f] = (byte) this.lib.typCmp;
				this.tmpS[0x30] = 0x43;
				this.tmpS[0x31] = (byte) this.lib.ilPin;
				this.tmpS[50] = 1;
				this.tmpS[0x33] = 1;
				this.tmpS[0x40] = (byte) this.lib.iBmp;
				this.tmpS[0x42] = (byte) this.lib.szer;
				this.tmpS[0x43] = (byte) this.lib.wys;
				// Pin data, 16 bytes per pin, is copied from lib.pLib at pozPin to offset 80, and
				// the bitmap bytes follow right after it.
				num3 = this.lib.ilPin * 0x10;
				for (num = 0; num < num3; num++)
				{
					this.tmpS[num + 80] = this.lib.pLib[this.lib.pozPin + num];
				}
				for (num = 0; num < this.lib.dlBmp; num++)
				{
					this.tmpS[(num3 + 80) + num] = this.lib.pLib[this.lib.pozBmp + num];
				}
				this.wstaw = 7;
			}
		}
		
		/// <summary>
		/// Inserts the dlCmp-byte component ahead of the first existing component. It derives the
		/// two points at bytes 0x23..0x2a from the anchor in xr_old and yr_old.
		/// </summary>
		private void wstawCmp()
		{
			this.poz = 16;
			while ((this.sch.pS[this.poz] != 0x70) && (this.poz < this.sch.lengthS))
			{
				this.poz += 0x10;
			}
			int num2 = 0;
			int num;
			for (num = this.sch.lengthS; num >= this.poz; num--)
			{
				this.sch.pS[num + this.dlCmp] = this.sch.pS[num];
			}
			int x;
			int y1;
			int y2;
			// Byte 0x21 chooses how the points sit relative to the anchor. A new record has 0
			// there, while a moved component keeps its stored value.
			int num3 = this.tmpS[0x21];
			switch (num3)
			{
				case 0:
				case 3:
				{
					x = this.xr_old;
					y1 = this.yr_old - 10;
					y2 = this.yr_old;
					this.tmpS[0x24] = (byte) (x / 0x100);
					this.tmpS[0x23] = (byte) (x % 0x100);
					this.tmpS[0x26] = (byte) (y1 / 0x100);
					this.tmpS[0x25] = (byte) (y1 % 0x100);
					this.tmpS[40] = (byte) (x / 0x100);
					this.tmpS[0x27] = (byte) (x % 0x100);
					this.tmpS[0x2a] = (byte) (y2 / 0x100);
					this.tmpS[0x29] = (byte) (y2 % 0x100);
					break;
				}
				case 1:
				{
					// For example, with bytes 0x2d = 4 and 0x2e = 3 and the anchor at (200, 300):
					// x = 230, y1 = 250, y2 = 260.
					num2 = this.tmpS[0x2d] * 10;
					num = this.tmpS[0x2e] * 10;
					x = this.xr_old + num;
					y1 = (this.yr_old - num2) - 10;
					y2 = this.yr_old - num2;
					this.tmpS[0x24] = (byte) (x / 0x100);
					this.tmpS[0x23] = (byte) (x % 0x100);
					this.tmpS[0x26] = (byte) (y1 / 0x100);
					this.tmpS[0x25] = (byte) (y1 % 0x100);
					this.tmpS[40] = (byte) (x / 0x100);
					this.tmpS[0x27] = (byte) (x % 0x100);
					this.tmpS[0x2a] = (byte) (y2 / 0x100);
					this.tmpS[0x29] = (byte) (y2 % 0x100);
					break;
				}
				case 2:
				{
					num2 = this.tmpS[0x2d] * 10;
					num = this.tmpS[0x2e] * 10;
					x = this.xr_old - num2;
					y1 = (this.yr_old - num) - 10;
					y2 = this.yr_old - num;
					this.tmpS[0x24] = (byte) (x / 0x100);
					this.tmpS[0x23] = (byte) (x % 0x100);
					this.tmpS[0x26] = (byte) (y1 / 0x100);
					this.tmpS[0x25] = (byte) (y1 % 0x100);
					this.tmpS[40] = (byte) (x / 0x100);
					this.tmpS[0x27] = (byte) (x % 0x100);
					this.tmpS[0x2a] = (byte) (y2 / 0x100);
					this.tmpS[0x29] = (byte) (y2 % 0x100);
					break;
				}
				case 4:
				{
					num2 = this.tmpS[0x2d] * 10;
					x = this.xr_old - num2;
					y1 = this.yr_old - 10;
					y2 = this.yr_old;
					this.tmpS[0x24] = (byte) (x / 0x100);
					this.tmpS[0x23] = (byte) (x % 0x100);
					this.tmpS[0x26] = (byte) (y1 / 0x100);
					this.tmpS[0x25] = (byte) (y1 % 0x100);
					this.tmpS[40] = (byte) (x / 0x100);
					this.tmpS[0x27] = (byte) (x % 0x100);
					this.tmpS[0x2a] = (byte) (y2 / 0x100);
					this.tmpS[0x29] = (byte) (y2 % 0x100);
					break;
				}
				// Value 5 keeps the points already in the record.
				case 5:
					break;
				case 6:
				{
					num2 = this.tmpS[0x2d] * 10;
					num = this.tmpS[0x2e] * 10;
					x = this.xr_old + num2;
					y1 = (this.yr_old - num) - 10;
					y2 = this.yr_old - num;
					this.tmpS[0x24] = (byte) (x / 0x100);
					this.tmpS[0x23] = (byte) (x % 0x100);
					this.tmpS[0x26] = (byte) (y1 / 0x100);
					this.tmpS[0x25] = (byte) (y1 % 0x100);
					this.tmpS[40] = (byte) (x / 0x100);
					this.tmpS[0x27] = (byte) (x % 0x100);
					this.tmpS[0x2a] = (byte) (y2 / 0x100);
					this.tmpS[0x29] = (byte) (y2 % 0x100);
					break;
				}
			}
			// The record is written into the gap opened above before lengthS grows.
			for (num = 0; num < this.dlCmp; num++)
			{
				this.sch.pS[this.poz + num] = this.tmpS[num];
			}
			this.sch.lengthS += this.dlCmp;
			this.zmiana = 1;
			this.wstaw = 0;
			if (this.przesun == 2)
			{
				this.przesun = 1;
			}
		}
		
		/// <summary>
		/// Prints through a new landscape document after the print dialog; a cancelled dialog
		/// prints nothing.
		/// </summary>
		private void menuPrint_Activate(object sender, EventArgs e)
		{
			PrintDocument document = null;
			document = new PrintDocument();
			this.printDialog1.Document = document;
			if (this.printDialog1.ShowDialog() == DialogResult.OK)
			{
				document.PrintPage += new PrintPageEventHandler(this.printDocument1_PrintPage);
				document.DefaultPageSettings.Landscape = true;
				document.Print();
			}
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public bool PreparePrintEventHandler(PrintDocument pdoc)
		{
			bool flag;
			if (pdoc == null)
			{
				flag = false;
			}
			else
			{
				pdoc.PrintPage += new PrintPageEventHandler(this.printDocument1_PrintPage);
				pdoc.DefaultPageSettings.Landscape = true;
				flag = true;
			}
			return flag;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public bool PrintSheet(Graphics g, Rectangle bounds)
		{
			bool flag;
			if (this.sch.lengthS > 0)
			{
				int num;
				int num2;
				Rectangle rectangle = new Rectangle(0, 0, 0, 0);
				rectangle = bounds;
				num = rectangle.Height;
				num2 = rectangle.Width;
				this.sch.zoom = 0;
				// The sheet fills 90% of the bounds at (0, 10). For example, 1100 × 850 gives 990
				// × 765.
				this.sch.printSheet(g, 0, 10, (int) (0.9 * ((double) num2)), (int) (0.9 * ((double) num)));
			}
			flag = true;
			return flag;
		}
		
		/// <summary>
		/// Does the same drawing as PrintSheet, using the page bounds.
		/// </summary>
		private void printDocument1_PrintPage(object sender, PrintPageEventArgs e)
		{
			Graphics pGraphics = null;
			if (this.sch.lengthS > 0)
			{
				pGraphics = e.Graphics;
				int num;
				int num2;
				Rectangle rectangle = new Rectangle(0, 0, 0, 0);
				rectangle = e.PageBounds;
				num = rectangle.Height;
				num2 = rectangle.Width;
				this.sch.zoom = 0;
				this.sch.printSheet(pGraphics, 0, 10, (int) (0.9 * ((double) num2)), (int) (0.9 * ((double) num)));
			}
		}
		
		private void menuSel_Activate(object sender, EventArgs e)
		{
		}
		
		/// <summary>
		/// Toggles only when the net view is off, so repeated calls do nothing more. It can still
		/// fail quietly when there is no connection.
		/// </summary>
		public void StartNetRs()
		{
			if (!this.sch.rsNet)
			{
				menuRS_Activate(null, null);
			}
		}
		
		/// <summary>
		/// Toggles only when the net view is on.
		/// </summary>
		public void StopNetRs()
		{
			bool flag = true;
			if (this.sch.rsNet == flag)
			{
				menuRS_Activate(null, null);
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool InitializeCmpLibrary(string szLibFileName)
		{
			bool flag = this.lib.openLib(szLibFileName);
			return flag;
		}
		
		/// <summary>
		/// Toggles the net view. Turning it off clears doThread and re-enables editing at 1:1.
		/// Turning it on needs a connected communication form from the host and disables editing
		/// while values are polled.
		/// </summary>
		private void menuRS_Activate(object sender, EventArgs e)
		{
			bool flag = true;
			_ObjectWrapper wrapper = null;
			if (this.sch.rsNet == flag)
			{
				this.sch.rsNet = false;
				this.menuRS.Checked = false;
				if (this.zoom == 1)
				{
					this.menuDelete.Enabled = true;
					this.menuMove.Enabled = true;
					this.menuAdd.Enabled = true;
					this.menuNum.Enabled = true;
					this.menuSel.Enabled = true;
				}
				this.StopThread(this.RsThread);
				this.Invalidate();
			}
			else
			{
				wrapper = new _ObjectWrapper();
				// The host returns the form through wrapper.o, and null means there is none.
				this.pNotify(NotifyContext.GetCommunicationForm, null, wrapper);
				this.pComm = (CommunicForm) wrapper.o;
				if (this.pComm == null)
				{
					this.pNotify(NotifyContext.ShowMessage, this.mres.GetString("Sch_NoActiveConnection"), null);
				}
				else if (!this.pComm.IsProperlyConnected())
				{
					this.pNotify(NotifyContext.ShowMessage, this.mres.GetString("Sch_NoActiveConnection"), null);
				}
				else
				{
					this.sch.rsNet = true;
					this.menuRS.Checked = true;
					if (this.zoom == 1)
					{
						this.menuDelete.Enabled = false;
						this.menuMove.Enabled = false;
						this.menuAdd.Enabled = false;
						this.menuNum.Enabled = false;
						this.menuSel.Enabled = false;
					}
					// findNet runs before the thread starts, since ThreadRs walks sch.Net from its
					// first pass.
					this.sch.findNet();
					this.doThread = true;
					// doThread is set before Start, and a previous RsThread stops once this one
					// replaces it in the field.
					this.RsThread = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadRs));
					this.RsThread.Start();
				}
			}
		}

		/// <summary>
		/// Reads every net label's value and status from pComm into sch.Net about twice a second
		/// and repaints, until StopThread clears doThread or a newer RsThread replaces this one.
		/// </summary>
		private void ThreadRs()
		{
			gc_shortVar g = new gc_shortVar();
			while (this.doThread && (this.RsThread == System.Threading.Thread.CurrentThread))
			{
				// One gc_shortVar is reused for each net; only its name is set before each GETVAR
				// call.
				foreach (sheet.Vars v in this.sch.Net)
				{
					g.varName = v.varName;
					this.pComm.DoAction((int)Actions.GETVAR, g, null);
					v.varValue = g.varValue;
					v.varStatus = g.varStatus;
				}
				try
				{
					// Invalidate is posted to the UI thread. If the control has no handle any
					// more, BeginInvoke throws and the thread ends.
					this.BeginInvoke(new MethodInvoker(this.Invalidate));
				}
				catch (InvalidOperationException)
				{
					return;
				}
				System.Threading.Thread.Sleep(500);
			}
		}
		
		/// <summary>
		/// Cycles Tabela 0 → 1 → 2 → 0 and shows 1 and 2 as checked. Any other value is left as it
		/// is.
		/// </summary>
		private void menuRamka_Activate(object sender, EventArgs e)
		{
			int index = this.sch.Tabela;
			switch (index)
			{
				case 0:
				{
					this.sch.Tabela = 1;
					this.menuRamka.Checked = true;
					break;
				}
				case 1:
				{
					this.sch.Tabela = 2;
					this.menuRamka.Checked = true;
					break;
				}
				case 2:
				{
					this.sch.Tabela = 0;
					this.menuRamka.Checked = false;
					break;
				}
			}
			this.Invalidate();
		}
		
		private void contextMenu1_Activate(object sender, EventArgs e)
		{
		}
		
		/// <summary>
		/// Passes the text entered in the dialog to sch.numCmp. Only an OK marks the sheet changed,
		/// but the control repaints either way.
		/// </summary>
		private void menuNum_Activate(object sender, EventArgs e)
		{
			EdTekst tekst;
			string text1 = null;
			tekst = null;
			text1 = "";
			tekst = new EdTekst(this.mres);
			tekst.addText("", false, this.mouseX, this.mouseY);
			tekst.resetUsun();
			DialogResult result = tekst.ShowDialog();
			if (result == DialogResult.OK)
			{
				text1 = tekst.getText();
				this.sch.numCmp(text1);
				this.zmiana = 1;
			}
			this.Invalidate();
		}
		
		/// <summary>
		/// Arms single selection; each later press adds the item under the mouse until Esc.
		/// </summary>
		private void menuSel1_Activate(object sender, EventArgs e)
		{
			this.zaznacz = 1;
			base.Cursor = Cursors.Hand;
		}
		
		/// <summary>
		/// Deletes what is selected and disarms the move and selection modes.
		/// </summary>
		private void menuSelDel_Activate(object sender, EventArgs e)
		{
			this.przesun = 0;
			this.zaznacz = 0;
			this.zmiana = 1;
			this.sch.usunBlok();
			this.Invalidate();
		}
		
		/// <summary>
		/// The sheet is marked changed as soon as the mode is armed, before any drag.
		/// </summary>
		private void menuSelMove_Activate(object sender, EventArgs e)
		{
			this.przesun = 5;
			this.zmiana = 1;
			base.Cursor = Cursors.Hand;
		}
		
		/// <summary>
		/// Only copies; the selection stays in place until Paste.
		/// </summary>
		private void menuSelCopy_Activate(object sender, EventArgs e)
		{
			this.sch.kopiujBlok();
			this.przesun = 0;
			this.Invalidate();
		}
		
		private void menuUnSel_Activate(object sender, EventArgs e)
		{
			this.przesun = 0;
			this.zaznacz = 0;
			this.sch.kasujZazn();
			this.Invalidate();
		}
		
		/// <summary>
		/// Arms a field; the next press and release mark its corners.
		/// </summary>
		private void menuSelField_Activate(object sender, EventArgs e)
		{
			this.zaznacz = 5;
			base.Cursor = Cursors.PanSE;
		}

		/// <summary>
		/// Pastes the block Copy put on the clipboard where it was copied from, as the only
		/// selection, and arms przesun 6 so that the next drag carries it, lines whole, to its place.
		/// </summary>
		private void menuSelPaste_Activate(object sender, EventArgs e)
		{
			this.sch.kasujZazn();
			if (this.sch.wstawBlok())
			{
				this.przesun = 6;
				this.zmiana = 1;
				base.Cursor = Cursors.Hand;
			}
			this.Invalidate();
		}

		/// <summary>
		/// Raises by one the number that ends the text in the title block's version cell (findVer),
		/// so "1.9" becomes "1.10" and a text without a number gets "1". A sheet without a text in
		/// that cell is left as it is.
		/// </summary>
		public unsafe void schVer()
		{
			int wsk = 0;
			int i;
			int j;
			string str = "";
			// A sheet without a version cell is not changed.
			if (!this.sch.findVer(&wsk))
			{
				return;
			}
			// Characters sit at 9..15 and 17..29; byte 16 holds the 0x31 tag.
			for (i = 0; (i < this.sch.pS[wsk + 8]) && (i < 20); i++)
			{
				j = (i < 7) ? (wsk + 9 + i) : (wsk + 10 + i);
				str = str + Convert.ToChar(this.sch.pS[j]).ToString();
			}
			i = str.Length;
			// Trailing digits are found by walking back from the end. For example, "A12" gives i =
			// 1 and j = 12, so the text becomes "A13".
			while ((i > 0) && char.IsDigit(str[i - 1]))
			{
				i--;
			}
			j = (i < str.Length) ? Convert.ToInt32(str.Substring(i)) : 0;
			str = str.Substring(0, i) + Convert.ToString(j + 1);
			// A result over 20 characters, such as a 20-character text ending in 9, leaves the
			// cell unchanged.
			if (str.Length > 20)
			{
				return;
			}
			this.sch.pS[wsk + 8] = (byte) str.Length;
			for (i = 0; i < str.Length; i++)
			{
				j = (i < 7) ? (wsk + 9 + i) : (wsk + 10 + i);
				this.sch.pS[j] = (byte) str[i];
			}
		}

		/// <summary>
		/// Sheet position of a mouse point at 1:1, snapped to the 10-unit grid that numCmp numbers
		/// by when snap is set.
		/// </summary>
		private void sheetXY(MouseEventArgs e, bool snap, out int x, out int y)
		{
			x = e.X - this.xe0;
			y = e.Y - this.ye0;
			if (snap)
			{
				// Rounds to the nearest multiple of 10. For example, 124 becomes 120 and 125
				// becomes 130.
				x = ((x + 5) / 10) * 10;
				y = ((y + 5) / 10) * 10;
			}
		}

		/// <summary>
		/// Offset of the junction, line, text or component (body or one of its texts) at (x, y),
		/// looked for in that order, or 0.
		/// </summary>
		private unsafe int findItem(int x, int y)
		{
			int wsk = 0;
			// The first search that hits wins, so a junction lying on a line is found before the
			// line. Returning 0 means nothing was found, since records start at offset 16.
			if (this.sch.findJnc(x, y, &wsk) || this.sch.findLine(x, y, &wsk) || this.sch.findText(x, y, &wsk)
				|| this.sch.findCmp(x, y, &wsk) || this.sch.findTxtCmp(x, y, &wsk))
			{
				return wsk;
			}
			return 0;
		}

		/// <summary>
		/// Sets the selection flag of the record at poz the way zaznaczPole does (both ends of a line).
		/// </summary>
		private void zaznaczItem(int poz)
		{
			// The flag sits at a different byte for each tag: byte 10 of a line, byte 7 of a text,
			// byte 34 of a component, and byte 5 of anything else.
			switch (this.sch.pS[poz])
			{
				case 0x10:
					this.sch.pS[poz + 10] = 0x44;
					break;
				case 0x30:
					this.sch.pS[poz + 7] = 0x40;
					break;
				case 0x70:
					this.sch.pS[poz + 34] = 0x40;
					break;
				default:
					this.sch.pS[poz + 5] = 0x40;
					break;
			}
		}

		/// <summary>
		/// Stores x and then y as 16-bit little-endian values starting at index i. For example, x =
		/// 300 gives the bytes 44 and 1.
		/// </summary>
		private static void setXY(byte[] rec, int i, int x, int y)
		{
			rec[i] = (byte) (x % 0x100);
			rec[i + 1] = (byte) (x / 0x100);
			rec[i + 2] = (byte) (y % 0x100);
			rec[i + 3] = (byte) (y / 0x100);
		}

		/// <summary>
		/// A left press at 1:1 does what the menus armed: wstaw 1, 5 and 7 place the pending text,
		/// junction or component (anchored at the point), wstaw 3 and 4 give the two ends of a line;
		/// usun deletes the item under the mouse; przesun 1 picks an item up, to be dropped where the
		/// button is let go, and przesun 5 and 6 start dragging the selected or pasted block; zaznacz
		/// 1 selects the item under the mouse and zaznacz 5 starts a field. With nothing armed the
		/// press starts panning the sheet.
		/// </summary>
		private void Sch_MouseDown(object sender, MouseEventArgs e)
		{
			int x;
			int y;
			int xs;
			int ys;
			// Presses are ignored outside the 1:1 view and for any button but the left one.
			if ((this.zoom != 1) || (e.Button != MouseButtons.Left))
			{
				return;
			}
			base.Focus();
			// Snapped points are used for placing and dragging; raw points are used for hit tests,
			// so an item can be hit between grid steps.
			this.sheetXY(e, true, out x, out y);
			this.sheetXY(e, false, out xs, out ys);
			if (this.wstaw == 3)
			{
				// The first end is stored and also handed to sch as both start and current point,
				// so the line follows the mouse until the second press.
				setXY(this.tmpS, 1, x, y);
				this.wstaw = 4;
				this.sch.xm0 = x;
				this.sch.ym0 = y;
				this.sch.xr_old = x;
				this.sch.yr_old = y;
			}
			else if (this.wstaw == 4)
			{
				setXY(this.tmpS, 5, x, y);
				this.wstawLine();
				base.Cursor = Cursors.Default;
			}
			else if (this.wstaw == 1)
			{
				setXY(this.tmpS, 1, x, y);
				this.wstawTxt();
			}
			else if (this.wstaw == 5)
			{
				setXY(this.tmpS, 1, x, y);
				this.wstawJnc();
			}
			else if (this.wstaw == 7)
			{
				// The anchor goes to bytes 12..15, where Sch_MouseUp reads it back when the
				// component is moved.
				setXY(this.tmpS, 12, x, y);
				this.xr_old = x;
				this.yr_old = y;
				this.wstawCmp();
			}
			else if (this.usun == 1)
			{
				// kasujZazn runs first, so only the record zaznaczItem marks is flagged when
				// usunBlok runs.
				this.poz = this.findItem(xs, ys);
				if (this.poz != 0)
				{
					this.sch.kasujZazn();
					this.zaznaczItem(this.poz);
					this.sch.usunBlok();
					this.zmiana = 1;
				}
			}
			else if (this.przesun == 1)
			{
				this.poz = this.findItem(xs, ys);
				if (this.poz != 0)
				{
					// Only a hit picks the item up; a press on empty space leaves przesun at 1.
					this.przesun = 2;
					this.xm0 = x;
					this.ym0 = y;
				}
			}
			else if (this.zaznacz == 1)
			{
				this.poz = this.findItem(xs, ys);
				if (this.poz != 0)
				{
					this.zaznaczItem(this.poz);
				}
			}
			else if ((this.przesun == 5) || (this.przesun == 6) || (this.zaznacz == 5))
			{
				// The field and the block drag both store their start point here and in sch; only
				// MDown tells the two apart.
				this.MDown = (this.zaznacz == 5) ? 5 : 6;
				this.xm0 = x;
				this.ym0 = y;
				this.sch.xm0 = x;
				this.sch.ym0 = y;
				this.sch.xr_old = x;
				this.sch.yr_old = y;
			}
			else
			{
				// With nothing armed, the raw screen point and the current offsets are stored for
				// panning.
				this.MDown = 1;
				this.xm0 = e.X;
				this.ym0 = e.Y;
				this.ex0 = this.xe0;
				this.ey0 = this.ye0;
			}
			// sch gets the current mode after every press.
			this.sch.wstaw = this.wstaw;
			this.sch.MDown = this.MDown;
			this.Invalidate();
		}

		/// <summary>
		/// Keeps the screen point for the dialogs (mouseX, mouseY), pulls the line being drawn or
		/// the field to the mouse, drags the block (przesunBlok stretches lines cut by the field,
		/// przesunBlok1 carries pasted lines whole) or pans the sheet.
		/// </summary>
		private void Sch_MouseMove(object sender, MouseEventArgs e)
		{
			int x;
			int y;
			// Screen coordinates, unlike e.X and e.Y, are what the text dialogs are given.
			this.mouseX = Control.MousePosition.X;
			this.mouseY = Control.MousePosition.Y;
			this.sheetXY(e, true, out x, out y);
			if ((this.wstaw == 4) || (this.MDown == 5))
			{
				this.sch.xr_old = x;
				this.sch.yr_old = y;
			}
			else if ((this.MDown == 6) && ((x != this.xm0) || (y != this.ym0)))
			{
				// Each call moves the block only by the step since the last call, because xm0 and
				// ym0 follow the mouse.
				if (this.przesun == 5)
				{
					this.sch.przesunBlok(this.xm0, this.ym0, x, y);
				}
				else
				{
					this.sch.przesunBlok1(this.xm0, this.ym0, x, y);
				}
				this.xm0 = x;
				this.ym0 = y;
				this.zmiana = 1;
			}
			else if (this.MDown == 1)
			{
				// For example, a pan that started at offset 0 with the press at x = 100 gives xe0
				// = 30 when the mouse reaches x = 130.
				this.xe0 = (this.ex0 + e.X) - this.xm0;
				this.ye0 = (this.ey0 + e.Y) - this.ym0;
			}
			else
			{
				// Ordinary moves with nothing in progress do not repaint.
				return;
			}
			this.Invalidate();
		}

		/// <summary>
		/// Drops the item picked up (przesun 2): it is taken out of the sheet and inserted again,
		/// moved by the drag, through the same wstaw code as a new one. Ends a field (selecting what
		/// lies inside), a block drag or panning.
		/// </summary>
		private void Sch_MouseUp(object sender, MouseEventArgs e)
		{
			int x;
			int y;
			int dl;
			int p = this.poz;
			this.sheetXY(e, true, out x, out y);
			if ((this.przesun == 2) && ((x != this.xm0) || (y != this.ym0)))
			{
				// Lines and junctions take 16 bytes and texts take 32; a component's length is
				// computed from its own bytes.
				dl = 0x10;
				if (this.sch.pS[p] == 0x30)
				{
					dl = 0x20;
				}
				else if (this.sch.pS[p] == 0x70)
				{
					// The sum is 16 per pin, plus 64, plus 16 for each two of byte 44, plus byte
					// 64 times the word product plus one. For example, with 3 pins, byte 44 = 1,
					// words 8 and 2, and byte 64 = 2: 48 + 64 + 16 + 34 = 162, rounded up to 176.
					dl = this.sch.pS[p + 49] * 16 + 64 + ((this.sch.pS[p + 44] + 1) / 2) * 16 + ((this.sch.pS[p + 28] + this.sch.pS[p + 29] * 256) * (this.sch.pS[p + 30] + this.sch.pS[p + 31] * 256) + 1) * this.sch.pS[p + 64];
					if ((dl % 16) != 0)
					{
						dl = (dl / 16) * 16 + 16;
					}
				}
				this.tmpS = new byte[dl];
				// The record is copied out before usunBlok, since the deletion shifts the image
				// under p.
				Array.Copy(this.sch.pS, p, this.tmpS, 0, dl);
				this.sch.kasujZazn();
				this.zaznaczItem(p);
				this.sch.usunBlok();
				// From here on, x and y hold the snapped drag distance that the stored points are
				// moved by.
				x = x - this.xm0;
				y = y - this.ym0;
				if (this.tmpS[0] == 0x70)
				{
					this.xr_old = (this.tmpS[12] + this.tmpS[13] * 256) + x;
					this.yr_old = (this.tmpS[14] + this.tmpS[15] * 256) + y;
					setXY(this.tmpS, 12, this.xr_old, this.yr_old);
					this.dlCmp = dl;
					this.wstawCmp();
				}
				else
				{
					setXY(this.tmpS, 1, (this.tmpS[1] + this.tmpS[2] * 256) + x, (this.tmpS[3] + this.tmpS[4] * 256) + y);
					if (this.tmpS[0] == 0x10)
					{
						setXY(this.tmpS, 5, (this.tmpS[5] + this.tmpS[6] * 256) + x, (this.tmpS[7] + this.tmpS[8] * 256) + y);
						this.wstawLine();
					}
					else if (this.tmpS[0] == 0x30)
					{
						this.wstawTxt();
					}
					else
					{
						this.wstawJnc();
					}
				}
			}
			else if (this.MDown == 5)
			{
				this.sch.zaznaczPole(this.xm0, this.ym0, x, y);
				this.zaznacz = 0;
				base.Cursor = Cursors.Default;
			}
			else if (this.MDown == 6)
			{
				this.przesun = 0;
				base.Cursor = Cursors.Default;
			}
			// After a drop, or a press and release without movement, the pick-up mode stays armed
			// for the next item.
			if (this.przesun == 2)
			{
				this.przesun = 1;
			}
			// Every release ends the press, both here and in sch.
			this.MDown = 0;
			this.sch.MDown = 0;
			this.Invalidate();
		}

		/// <summary>
		/// Esc ends whatever the menus armed.
		/// </summary>
		private void Sch_KeyDown(object sender, KeyEventArgs e)
		{
			// Only the modes are cleared; a pending record in tmpS is simply never inserted.
			if (e.KeyCode == Keys.Escape)
			{
				this.wstaw = 0;
				this.usun = 0;
				this.przesun = 0;
				this.zaznacz = 0;
				this.MDown = 0;
				this.sch.wstaw = 0;
				this.sch.MDown = 0;
				base.Cursor = Cursors.Default;
				this.Invalidate();
			}
		}
		
		/// <summary>
		/// Signals the threads to stop and disposes the components container (the bar manager)
		/// before base disposal, and the finally block makes sure base disposal still runs if that
		/// fails.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
			{
				try
				{
					this.flt();
					if (this.components != null)
					{
						this.components.Dispose();
					}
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
	}
}
