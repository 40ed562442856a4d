namespace ESTool
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using TD.SandDock;
    using TD.SandBar;

    public partial class Form1 : System.Windows.Forms.Form
    {
        private void InitializeComponent()
        {
            TD.SandBar.MenuButtonItem menuButtonItem3;
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.sandDockManager1 = new TD.SandDock.SandDockManager();
            this.dockControl1 = new TD.SandDock.DockableWindow();
            this.dockControl2 = new TD.SandDock.DockableWindow();
            this.recentLabel6 = new System.Windows.Forms.LinkLabel();
            this.recentLabel5 = new System.Windows.Forms.LinkLabel();
            this.recentLabel4 = new System.Windows.Forms.LinkLabel();
            this.recentLabel3 = new System.Windows.Forms.LinkLabel();
            this.recentLabel2 = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.recentLabel1 = new System.Windows.Forms.LinkLabel();
            this.dockControl3 = new TD.SandDock.DockableWindow();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.propTitle = new System.Windows.Forms.TextBox();
            this.dockControl4 = new TD.SandDock.DockableWindow();
            this.panelOutput = new System.Windows.Forms.Panel();
            this.output = new System.Windows.Forms.TextBox();
            this.toolBar6 = new TD.SandBar.ToolBar();
            this.btnClearAll = new TD.SandBar.ButtonItem();
            this.dockControl5 = new TD.SandDock.DockableWindow();
            this.panelInspector = new System.Windows.Forms.Panel();
            this.toolBar5 = new TD.SandBar.ToolBar();
            this.buttonItem6 = new TD.SandBar.ButtonItem();
            this.buttonItem7 = new TD.SandBar.ButtonItem();
            this.buttonItem4 = new TD.SandBar.ButtonItem();
            this.buttonItem5 = new TD.SandBar.ButtonItem();
            this.sandBarManager1 = new TD.SandBar.SandBarManager(this.components);
            this.leftSandBarDock = new TD.SandBar.ToolBarContainer();
            this.rightSandBarDock = new TD.SandBar.ToolBarContainer();
            this.bottomSandBarDock = new TD.SandBar.ToolBarContainer();
            this.topSandBarDock = new TD.SandBar.ToolBarContainer();
            this.menuBar1 = new TD.SandBar.MenuBar();
            this.menuBarItem1 = new TD.SandBar.MenuBarItem();
            this.menuNew = new TD.SandBar.MenuButtonItem();
            this.menuNewProject = new TD.SandBar.MenuButtonItem();
            this.menuNewFile = new TD.SandBar.MenuButtonItem();
            this.menuOpen = new TD.SandBar.MenuButtonItem();
            this.menuOpenProject = new TD.SandBar.MenuButtonItem();
            this.menuOpenFile = new TD.SandBar.MenuButtonItem();
            this.menuCloseFile = new TD.SandBar.MenuButtonItem();
            this.menuButtonItem1 = new TD.SandBar.MenuButtonItem();
            this.menuButtonItem2 = new TD.SandBar.MenuButtonItem();
            this.menuOpenRecFile = new TD.SandBar.MenuButtonItem();
            this.menuSaveFile = new TD.SandBar.MenuButtonItem();
            this.menuSaveAs = new TD.SandBar.MenuButtonItem();
            this.menuSaveAll = new TD.SandBar.MenuButtonItem();
            this.menuPageSetup = new TD.SandBar.MenuButtonItem();
            this.menuPrint = new TD.SandBar.MenuButtonItem();
            this.menuExit = new TD.SandBar.MenuButtonItem();
            this.menuBarItem2 = new TD.SandBar.MenuBarItem();
            this.menuBarItem3 = new TD.SandBar.MenuBarItem();
            this.menuViewProjekt = new TD.SandBar.MenuButtonItem();
            this.menuViewHistoria = new TD.SandBar.MenuButtonItem();
            this.menuViewWlasciwosci = new TD.SandBar.MenuButtonItem();
            this.menuViewKomunikaty = new TD.SandBar.MenuButtonItem();
            this.menuViewInspektor = new TD.SandBar.MenuButtonItem();
            this.menuViewRejestracja = new TD.SandBar.MenuButtonItem();
            this.menuMaximizeArea = new TD.SandBar.MenuButtonItem();
            this.menuButtonTest = new TD.SandBar.MenuButtonItem();
            this.Test2 = new TD.SandBar.MenuButtonItem();
            this.menuBarItem4 = new TD.SandBar.MenuBarItem();
            this.menuWindowCloseAll = new TD.SandBar.MenuButtonItem();
            this.menuBarItem6 = new TD.SandBar.MenuBarItem();
            this.menuCompile = new TD.SandBar.MenuButtonItem();
            this.menuAdresSieciowy = new TD.SandBar.MenuButtonItem();
            this.menuCzasSterownika = new TD.SandBar.MenuButtonItem();
            this.menuResetSterownika = new TD.SandBar.MenuButtonItem();
            this.menuOpcje = new TD.SandBar.MenuButtonItem();
            this.menuBarItem5 = new TD.SandBar.MenuBarItem();
            this.menuHelpAbout = new TD.SandBar.MenuButtonItem();
            this.toolBar1 = new TD.SandBar.ToolBar();
            this.buttonNewProject = new TD.SandBar.ButtonItem();
            this.buttonOpenProject = new TD.SandBar.ButtonItem();
            this.buttonOpenFile = new TD.SandBar.ButtonItem();
            this.buttonSaveFile = new TD.SandBar.ButtonItem();
            this.buttonSaveAll = new TD.SandBar.ButtonItem();
            this.toolBar2 = new TD.SandBar.ToolBar();
            this.buttonCompilePrj = new TD.SandBar.ButtonItem();
            this.SendPrg = new TD.SandBar.ButtonItem();
            this.SendPrgFile = new TD.SandBar.ButtonItem();
            this.StartComm = new TD.SandBar.ButtonItem();
            this.StopComm = new TD.SandBar.ButtonItem();
            this.toolBar3 = new TD.SandBar.ToolBar();
            this.PlotBegin = new TD.SandBar.ButtonItem();
            this.PlotPageLeft = new TD.SandBar.ButtonItem();
            this.PlotBigLeft = new TD.SandBar.ButtonItem();
            this.PlotLeft = new TD.SandBar.ButtonItem();
            this.PlotRight = new TD.SandBar.ButtonItem();
            this.PlotBigRight = new TD.SandBar.ButtonItem();
            this.PlotPageRight = new TD.SandBar.ButtonItem();
            this.PlotEnd = new TD.SandBar.ButtonItem();
            this.PlotZoomIn = new TD.SandBar.ButtonItem();
            this.PlotZoomOut = new TD.SandBar.ButtonItem();
            this.PlotOrgTimeScale = new TD.SandBar.ButtonItem();
            this.PlotNormalYScale = new TD.SandBar.ButtonItem();
            this.PlotSymmetricYScale = new TD.SandBar.ButtonItem();
            this.PlotMinMaxScale = new TD.SandBar.ButtonItem();
            this.buttonItem2 = new TD.SandBar.ButtonItem();
            this.buttonItem3 = new TD.SandBar.ButtonItem();
            this.buttonItem8 = new TD.SandBar.ButtonItem();
            this.buttonItem9 = new TD.SandBar.ButtonItem();
            this.buttonItem10 = new TD.SandBar.ButtonItem();
            this.PlotGotoCurrent = new TD.SandBar.ButtonItem();
            this.PlotExportToTxt = new TD.SandBar.DropDownMenuItem();
            this.menuExportAll = new TD.SandBar.MenuButtonItem();
            this.menuExportView = new TD.SandBar.MenuButtonItem();
            this.statusBar1 = new TD.SandBar.StatusBar();
            this.trStatus = new TD.SandBar.StatusBarItem();
            this.messageText = new TD.SandBar.StatusBarItem();
            this.systemName = new TD.SandBar.StatusBarItem();
            this.runprgName = new TD.SandBar.StatusBarItem();
            this.prgSource = new TD.SandBar.StatusBarItem();
            this.prgCycle = new TD.SandBar.StatusBarItem();
            this.forcedAmount = new TD.SandBar.StatusBarItem();
            this.errNo = new TD.SandBar.StatusBarItem();
            this.warNo = new TD.SandBar.StatusBarItem();
            this.progressBarItem1 = new TD.SandBar.ProgressBarItem();
            this.dockContainer3 = new TD.SandDock.DockContainer();
            this.dockContainer1 = new TD.SandDock.DockContainer();
            this.dockControl6 = new TD.SandDock.DockableWindow();
            this.panel2 = new System.Windows.Forms.Panel();
            this.toolBar4 = new TD.SandBar.ToolBar();
            this.StartRecButton = new TD.SandBar.ButtonItem();
            this.StopRecButton = new TD.SandBar.ButtonItem();
            this.DelSelectedButton = new TD.SandBar.ButtonItem();
            this.AdjustColumnsButton = new TD.SandBar.ButtonItem();
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            menuButtonItem3 = new TD.SandBar.MenuButtonItem();
            this.dockControl2.SuspendLayout();
            this.dockControl3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.dockControl4.SuspendLayout();
            this.panelOutput.SuspendLayout();
            this.dockControl5.SuspendLayout();
            this.topSandBarDock.SuspendLayout();
            this.dockContainer3.SuspendLayout();
            this.dockContainer1.SuspendLayout();
            this.dockControl6.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuButtonItem3
            // 
            menuButtonItem3.Enabled = false;
            menuButtonItem3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, (System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline), System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            resources.ApplyResources(menuButtonItem3, "menuButtonItem3");
            // 
            // sandDockManager1
            // 
            this.sandDockManager1.DockSystemContainer = this;
            this.sandDockManager1.OwnerForm = this;
            this.sandDockManager1.SerializeTabbedDocuments = true;
            // 
            // dockControl1
            // 
            resources.ApplyResources(this.dockControl1, "dockControl1");
            this.dockControl1.BorderStyle = TD.SandDock.Rendering.BorderStyle.Flat;
            this.dockControl1.FloatingSize = new System.Drawing.Size(100, 100);
            this.dockControl1.Guid = new System.Guid("8a7f5c73-dd08-46ff-8c06-c83a7404935c");
            this.dockControl1.Name = "dockControl1";
            this.dockControl1.TabImage = ((System.Drawing.Image)(resources.GetObject("dockControl1.TabImage")));
            // 
            // dockControl2
            // 
            resources.ApplyResources(this.dockControl2, "dockControl2");
            this.dockControl2.BorderStyle = TD.SandDock.Rendering.BorderStyle.Flat;
            this.dockControl2.Controls.Add(this.recentLabel6);
            this.dockControl2.Controls.Add(this.recentLabel5);
            this.dockControl2.Controls.Add(this.recentLabel4);
            this.dockControl2.Controls.Add(this.recentLabel3);
            this.dockControl2.Controls.Add(this.recentLabel2);
            this.dockControl2.Controls.Add(this.label1);
            this.dockControl2.Controls.Add(this.recentLabel1);
            this.dockControl2.FloatingSize = new System.Drawing.Size(100, 100);
            this.dockControl2.Guid = new System.Guid("cff9af50-84de-4b8c-ac63-41aeec16da5c");
            this.dockControl2.Name = "dockControl2";
            this.dockControl2.TabImage = ((System.Drawing.Image)(resources.GetObject("dockControl2.TabImage")));
            // 
            // recentLabel6
            // 
            resources.ApplyResources(this.recentLabel6, "recentLabel6");
            this.recentLabel6.Name = "recentLabel6";
            this.recentLabel6.TabStop = true;
            this.recentLabel6.UseCompatibleTextRendering = true;
            this.recentLabel6.Click += new System.EventHandler(this.recentLabel6_Click);
            // 
            // recentLabel5
            // 
            resources.ApplyResources(this.recentLabel5, "recentLabel5");
            this.recentLabel5.Name = "recentLabel5";
            this.recentLabel5.TabStop = true;
            this.recentLabel5.UseCompatibleTextRendering = true;
            this.recentLabel5.Click += new System.EventHandler(this.recentLabel5_Click);
            // 
            // recentLabel4
            // 
            resources.ApplyResources(this.recentLabel4, "recentLabel4");
            this.recentLabel4.Name = "recentLabel4";
            this.recentLabel4.TabStop = true;
            this.recentLabel4.UseCompatibleTextRendering = true;
            this.recentLabel4.Click += new System.EventHandler(this.recentLabel4_Click);
            this.recentLabel4.MouseEnter += new System.EventHandler(this.recentLabel4_MouseEnter);
            this.recentLabel4.MouseLeave += new System.EventHandler(this.recentLabels_MouseLeave);
            // 
            // recentLabel3
            // 
            resources.ApplyResources(this.recentLabel3, "recentLabel3");
            this.recentLabel3.Name = "recentLabel3";
            this.recentLabel3.TabStop = true;
            this.recentLabel3.UseCompatibleTextRendering = true;
            this.recentLabel3.Click += new System.EventHandler(this.recentLabel3_Click);
            this.recentLabel3.MouseEnter += new System.EventHandler(this.recentLabel3_MouseEnter);
            this.recentLabel3.MouseLeave += new System.EventHandler(this.recentLabels_MouseLeave);
            // 
            // recentLabel2
            // 
            resources.ApplyResources(this.recentLabel2, "recentLabel2");
            this.recentLabel2.Name = "recentLabel2";
            this.recentLabel2.TabStop = true;
            this.recentLabel2.UseCompatibleTextRendering = true;
            this.recentLabel2.Click += new System.EventHandler(this.recentLabel2_Click);
            this.recentLabel2.MouseEnter += new System.EventHandler(this.recentLabel2_MouseEnter);
            this.recentLabel2.MouseLeave += new System.EventHandler(this.recentLabels_MouseLeave);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.SystemColors.Info;
            this.label1.Name = "label1";
            // 
            // recentLabel1
            // 
            resources.ApplyResources(this.recentLabel1, "recentLabel1");
            this.recentLabel1.Name = "recentLabel1";
            this.recentLabel1.TabStop = true;
            this.recentLabel1.UseCompatibleTextRendering = true;
            this.recentLabel1.Click += new System.EventHandler(this.recentLabel1_Click);
            this.recentLabel1.MouseEnter += new System.EventHandler(this.recentLabel1_MouseEnter);
            this.recentLabel1.MouseLeave += new System.EventHandler(this.recentLabels_MouseLeave);
            // 
            // dockControl3
            // 
            resources.ApplyResources(this.dockControl3, "dockControl3");
            this.dockControl3.BorderStyle = TD.SandDock.Rendering.BorderStyle.Flat;
            this.dockControl3.Controls.Add(this.propertyGrid1);
            this.dockControl3.Controls.Add(this.panel1);
            this.dockControl3.FloatingSize = new System.Drawing.Size(200, 200);
            this.dockControl3.Guid = new System.Guid("f045e809-79f5-430a-ae41-394cf8ce33c0");
            this.dockControl3.Name = "dockControl3";
            this.dockControl3.TabImage = ((System.Drawing.Image)(resources.GetObject("dockControl3.TabImage")));
            // 
            // propertyGrid1
            // 
            resources.ApplyResources(this.propertyGrid1, "propertyGrid1");
            this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGrid1.ToolbarVisible = false;
            this.propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.PropertyGrid1_PropertyValueChanged);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.propTitle);
            this.panel1.Name = "panel1";
            // 
            // propTitle
            // 
            resources.ApplyResources(this.propTitle, "propTitle");
            this.propTitle.Name = "propTitle";
            this.propTitle.ReadOnly = true;
            // 
            // dockControl4
            // 
            resources.ApplyResources(this.dockControl4, "dockControl4");
            this.dockControl4.Controls.Add(this.panelOutput);
            this.dockControl4.Controls.Add(this.toolBar6);
            this.dockControl4.FloatingSize = new System.Drawing.Size(100, 100);
            this.dockControl4.Guid = new System.Guid("9b5ca2da-454c-4e25-be99-db9be89df691");
            this.dockControl4.Name = "dockControl4";
            this.dockControl4.TabImage = ((System.Drawing.Image)(resources.GetObject("dockControl4.TabImage")));
            // 
            // panelOutput
            // 
            resources.ApplyResources(this.panelOutput, "panelOutput");
            this.panelOutput.Controls.Add(this.output);
            this.panelOutput.Name = "panelOutput";
            // 
            // output
            // 
            resources.ApplyResources(this.output, "output");
            this.output.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.output.Name = "output";
            // 
            // toolBar6
            // 
            resources.ApplyResources(this.toolBar6, "toolBar6");
            this.toolBar6.Guid = new System.Guid("a2882399-e40d-4372-b213-7f82a9a1c8e7");
            this.toolBar6.Items.AddRange(new ToolbarItemBase[] { this.btnClearAll });
            this.toolBar6.Name = "toolBar6";
            // 
            // btnClearAll
            // 
            this.btnClearAll.Icon = ((System.Drawing.Icon)(resources.GetObject("btnClearAll.Icon")));
            resources.ApplyResources(this.btnClearAll, "btnClearAll");
            this.btnClearAll.Activate += new System.EventHandler(this.btnClearAll_Activate);
            // 
            // dockControl5
            // 
            resources.ApplyResources(this.dockControl5, "dockControl5");
            this.dockControl5.Controls.Add(this.panelInspector);
            this.dockControl5.Controls.Add(this.toolBar5);
            this.dockControl5.FloatingSize = new System.Drawing.Size(100, 100);
            this.dockControl5.Guid = new System.Guid("5b84d6be-f390-4a5b-a4a8-f3fce87bf67a");
            this.dockControl5.Name = "dockControl5";
            this.dockControl5.TabImage = ((System.Drawing.Image)(resources.GetObject("dockControl5.TabImage")));
            // 
            // panelInspector
            // 
            resources.ApplyResources(this.panelInspector, "panelInspector");
            this.panelInspector.Name = "panelInspector";
            // 
            // toolBar5
            // 
            resources.ApplyResources(this.toolBar5, "toolBar5");
            this.toolBar5.Guid = new System.Guid("f368519f-9936-4009-9636-75317a69c8bd");
            this.toolBar5.Items.AddRange(new ToolbarItemBase[] { this.buttonItem6, this.buttonItem7, this.buttonItem4, this.buttonItem5 });
            this.toolBar5.Name = "toolBar5";
            this.toolBar5.Renderer = new TD.SandBar.WhidbeyRenderer();
            // 
            // buttonItem6
            // 
            this.buttonItem6.Icon = ((System.Drawing.Icon)(resources.GetObject("buttonItem6.Icon")));
            resources.ApplyResources(this.buttonItem6, "buttonItem6");
            this.buttonItem6.Activate += new System.EventHandler(this.Watch_OpenList);
            // 
            // buttonItem7
            // 
            this.buttonItem7.Icon = ((System.Drawing.Icon)(resources.GetObject("buttonItem7.Icon")));
            resources.ApplyResources(this.buttonItem7, "buttonItem7");
            this.buttonItem7.Activate += new System.EventHandler(this.Watch_SaveList);
            // 
            // buttonItem4
            // 
            this.buttonItem4.Icon = ((System.Drawing.Icon)(resources.GetObject("buttonItem4.Icon")));
            resources.ApplyResources(this.buttonItem4, "buttonItem4");
            this.buttonItem4.Activate += new System.EventHandler(this.Watch_IncreaseFont);
            // 
            // buttonItem5
            // 
            this.buttonItem5.Icon = ((System.Drawing.Icon)(resources.GetObject("buttonItem5.Icon")));
            resources.ApplyResources(this.buttonItem5, "buttonItem5");
            this.buttonItem5.Activate += new System.EventHandler(this.Watch_AdjustColumn);
            // 
            // sandBarManager1
            // 
            this.sandBarManager1.OwnerForm = this;
            this.sandBarManager1.Renderer = new TD.SandBar.WhidbeyRenderer();
            // 
            // leftSandBarDock
            // 
            resources.ApplyResources(this.leftSandBarDock, "leftSandBarDock");
            this.leftSandBarDock.Guid = new System.Guid("1cab86e8-7d37-4676-bcb6-c38873cd7ef4");
            this.leftSandBarDock.Manager = this.sandBarManager1;
            this.leftSandBarDock.Name = "leftSandBarDock";
            // 
            // rightSandBarDock
            // 
            resources.ApplyResources(this.rightSandBarDock, "rightSandBarDock");
            this.rightSandBarDock.Guid = new System.Guid("cf534c66-6897-413b-b2cb-1cd187de5a16");
            this.rightSandBarDock.Manager = this.sandBarManager1;
            this.rightSandBarDock.Name = "rightSandBarDock";
            // 
            // bottomSandBarDock
            // 
            resources.ApplyResources(this.bottomSandBarDock, "bottomSandBarDock");
            this.bottomSandBarDock.Guid = new System.Guid("1e7ec5bc-32ca-4b8d-a309-bc69d9124d4d");
            this.bottomSandBarDock.Manager = this.sandBarManager1;
            this.bottomSandBarDock.Name = "bottomSandBarDock";
            // 
            // topSandBarDock
            // 
            resources.ApplyResources(this.topSandBarDock, "topSandBarDock");
            this.topSandBarDock.Controls.Add(this.menuBar1);
            this.topSandBarDock.Controls.Add(this.toolBar1);
            this.topSandBarDock.Controls.Add(this.toolBar2);
            this.topSandBarDock.Controls.Add(this.toolBar3);
            this.topSandBarDock.Guid = new System.Guid("782560f2-b67c-4631-b9f1-4860c486468f");
            this.topSandBarDock.Manager = this.sandBarManager1;
            this.topSandBarDock.Name = "topSandBarDock";
            // 
            // menuBar1
            // 
            resources.ApplyResources(this.menuBar1, "menuBar1");
            this.menuBar1.Guid = new System.Guid("322b1b19-3b61-4935-868d-6c2579bd1350");
            this.menuBar1.Items.AddRange(new ToolbarItemBase[] { this.menuBarItem1, this.menuBarItem2, this.menuBarItem3, this.menuBarItem4, this.menuBarItem6, this.menuBarItem5 });
            this.menuBar1.Name = "menuBar1";
            this.menuBar1.OwnerForm = this;
            this.menuBar1.Renderer = new TD.SandBar.WhidbeyRenderer();
            // 
            // menuBarItem1
            // 
            this.menuBarItem1.Items.AddRange(new ToolbarItemBase[] { this.menuNew, this.menuOpen, this.menuCloseFile, this.menuOpenRecFile, this.menuSaveFile, this.menuSaveAs, this.menuSaveAll, this.menuPageSetup, this.menuPrint, this.menuExit });
            resources.ApplyResources(this.menuBarItem1, "menuBarItem1");
            // 
            // menuNew
            // 
            this.menuNew.Items.AddRange(new ToolbarItemBase[] { this.menuNewProject, this.menuNewFile });
            resources.ApplyResources(this.menuNew, "menuNew");
            // 
            // menuNewProject
            // 
            this.menuNewProject.Icon = ((System.Drawing.Icon)(resources.GetObject("menuNewProject.Icon")));
            resources.ApplyResources(this.menuNewProject, "menuNewProject");
            this.menuNewProject.Activate += new System.EventHandler(this.NewProjCmd);
            // 
            // menuNewFile
            // 
            this.menuNewFile.Icon = ((System.Drawing.Icon)(resources.GetObject("menuNewFile.Icon")));
            resources.ApplyResources(this.menuNewFile, "menuNewFile");
            // 
            // menuOpen
            // 
            this.menuOpen.Items.AddRange(new ToolbarItemBase[] { this.menuOpenProject, this.menuOpenFile });
            resources.ApplyResources(this.menuOpen, "menuOpen");
            this.menuOpen.Activate += new System.EventHandler(this.OpenFileCmd);
            // 
            // menuOpenProject
            // 
            this.menuOpenProject.Icon = ((System.Drawing.Icon)(resources.GetObject("menuOpenProject.Icon")));
            resources.ApplyResources(this.menuOpenProject, "menuOpenProject");
            this.menuOpenProject.Activate += new System.EventHandler(this.OpenProjCmd);
            // 
            // menuOpenFile
            // 
            this.menuOpenFile.Icon = ((System.Drawing.Icon)(resources.GetObject("menuOpenFile.Icon")));
            resources.ApplyResources(this.menuOpenFile, "menuOpenFile");
            this.menuOpenFile.Activate += new System.EventHandler(this.OpenFileCmd);
            // 
            // menuCloseFile
            // 
            this.menuCloseFile.Items.AddRange(new ToolbarItemBase[] { this.menuButtonItem1, this.menuButtonItem2 });
            resources.ApplyResources(this.menuCloseFile, "menuCloseFile");
            // 
            // menuButtonItem1
            // 
            resources.ApplyResources(this.menuButtonItem1, "menuButtonItem1");
            this.menuButtonItem1.Activate += new System.EventHandler(this.CloseProjCmd);
            // 
            // menuButtonItem2
            // 
            resources.ApplyResources(this.menuButtonItem2, "menuButtonItem2");
            // 
            // menuOpenRecFile
            // 
            this.menuOpenRecFile.BeginGroup = true;
            resources.ApplyResources(this.menuOpenRecFile, "menuOpenRecFile");
            this.menuOpenRecFile.Activate += new System.EventHandler(this.OpenRecFileCmd);
            // 
            // menuSaveFile
            // 
            this.menuSaveFile.BeginGroup = true;
            this.menuSaveFile.Icon = ((System.Drawing.Icon)(resources.GetObject("menuSaveFile.Icon")));
            resources.ApplyResources(this.menuSaveFile, "menuSaveFile");
            this.menuSaveFile.Activate += new System.EventHandler(this.SaveCmd);
            // 
            // menuSaveAs
            // 
            resources.ApplyResources(this.menuSaveAs, "menuSaveAs");
            // 
            // menuSaveAll
            // 
            this.menuSaveAll.Icon = ((System.Drawing.Icon)(resources.GetObject("menuSaveAll.Icon")));
            resources.ApplyResources(this.menuSaveAll, "menuSaveAll");
            this.menuSaveAll.Activate += new System.EventHandler(this.SaveAllCmd);
            // 
            // menuPageSetup
            // 
            this.menuPageSetup.BeginGroup = true;
            this.menuPageSetup.Icon = ((System.Drawing.Icon)(resources.GetObject("menuPageSetup.Icon")));
            resources.ApplyResources(this.menuPageSetup, "menuPageSetup");
            // 
            // menuPrint
            // 
            this.menuPrint.Icon = ((System.Drawing.Icon)(resources.GetObject("menuPrint.Icon")));
            resources.ApplyResources(this.menuPrint, "menuPrint");
            this.menuPrint.Activate += new System.EventHandler(this.PrintCmd);
            // 
            // menuExit
            // 
            this.menuExit.BeginGroup = true;
            resources.ApplyResources(this.menuExit, "menuExit");
            this.menuExit.Activate += new System.EventHandler(this.ExitCmd);
            // 
            // menuBarItem2
            // 
            resources.ApplyResources(this.menuBarItem2, "menuBarItem2");
            // 
            // menuBarItem3
            // 
            this.menuBarItem3.Items.AddRange(new ToolbarItemBase[] { this.menuViewProjekt, this.menuViewHistoria, this.menuViewWlasciwosci, this.menuViewKomunikaty, this.menuViewInspektor, this.menuViewRejestracja, this.menuMaximizeArea, this.menuButtonTest, this.Test2 });
            resources.ApplyResources(this.menuBarItem3, "menuBarItem3");
            // 
            // menuViewProjekt
            // 
            this.menuViewProjekt.Icon = ((System.Drawing.Icon)(resources.GetObject("menuViewProjekt.Icon")));
            resources.ApplyResources(this.menuViewProjekt, "menuViewProjekt");
            this.menuViewProjekt.Activate += new System.EventHandler(this.ViewProjektCmd);
            // 
            // menuViewHistoria
            // 
            this.menuViewHistoria.Icon = ((System.Drawing.Icon)(resources.GetObject("menuViewHistoria.Icon")));
            resources.ApplyResources(this.menuViewHistoria, "menuViewHistoria");
            this.menuViewHistoria.Activate += new System.EventHandler(this.ViewHistoriaCmd);
            // 
            // menuViewWlasciwosci
            // 
            this.menuViewWlasciwosci.Icon = ((System.Drawing.Icon)(resources.GetObject("menuViewWlasciwosci.Icon")));
            resources.ApplyResources(this.menuViewWlasciwosci, "menuViewWlasciwosci");
            this.menuViewWlasciwosci.Activate += new System.EventHandler(this.ViewWlasciwosciCmd);
            // 
            // menuViewKomunikaty
            // 
            this.menuViewKomunikaty.Icon = ((System.Drawing.Icon)(resources.GetObject("menuViewKomunikaty.Icon")));
            resources.ApplyResources(this.menuViewKomunikaty, "menuViewKomunikaty");
            this.menuViewKomunikaty.Activate += new System.EventHandler(this.ViewKomunikatyCmd);
            // 
            // menuViewInspektor
            // 
            this.menuViewInspektor.Icon = ((System.Drawing.Icon)(resources.GetObject("menuViewInspektor.Icon")));
            resources.ApplyResources(this.menuViewInspektor, "menuViewInspektor");
            this.menuViewInspektor.Activate += new System.EventHandler(this.ViewInspektorCmd);
            // 
            // menuViewRejestracja
            // 
            this.menuViewRejestracja.Icon = ((System.Drawing.Icon)(resources.GetObject("menuViewRejestracja.Icon")));
            resources.ApplyResources(this.menuViewRejestracja, "menuViewRejestracja");
            this.menuViewRejestracja.Activate += new System.EventHandler(this.ViewRejestracjaCmd);
            // 
            // menuMaximizeArea
            // 
            resources.ApplyResources(this.menuMaximizeArea, "menuMaximizeArea");
            this.menuMaximizeArea.Activate += new System.EventHandler(this.OnWorkspaceAreaCmd);
            // 
            // menuButtonTest
            // 
            this.menuButtonTest.BeginGroup = true;
            resources.ApplyResources(this.menuButtonTest, "menuButtonTest");
            this.menuButtonTest.Activate += new System.EventHandler(this.OnTestButton);
            // 
            // Test2
            // 
            resources.ApplyResources(this.Test2, "Test2");
            this.Test2.Activate += new System.EventHandler(this.OnTest2);
            // 
            // menuBarItem4
            // 
            this.menuBarItem4.Items.AddRange(new ToolbarItemBase[] { this.menuWindowCloseAll });
            this.menuBarItem4.MdiWindowList = true;
            resources.ApplyResources(this.menuBarItem4, "menuBarItem4");
            // 
            // menuWindowCloseAll
            // 
            resources.ApplyResources(this.menuWindowCloseAll, "menuWindowCloseAll");
            this.menuWindowCloseAll.Activate += new System.EventHandler(this.OnMenuWindowCloseAll);
            // 
            // menuBarItem6
            // 
            this.menuBarItem6.Items.AddRange(new ToolbarItemBase[] { this.menuCompile, this.menuAdresSieciowy, this.menuCzasSterownika, this.menuResetSterownika, this.menuOpcje });
            resources.ApplyResources(this.menuBarItem6, "menuBarItem6");
            // 
            // menuCompile
            // 
            this.menuCompile.Icon = ((System.Drawing.Icon)(resources.GetObject("menuCompile.Icon")));
            resources.ApplyResources(this.menuCompile, "menuCompile");
            this.menuCompile.Tag = "CompileProject";
            this.menuCompile.Activate += new System.EventHandler(this.CompileProjCmd);
            // 
            // menuAdresSieciowy
            // 
            this.menuAdresSieciowy.BeginGroup = true;
            resources.ApplyResources(this.menuAdresSieciowy, "menuAdresSieciowy");
            this.menuAdresSieciowy.Activate += new System.EventHandler(this.OnAdresSieciowy);
            // 
            // menuCzasSterownika
            // 
            resources.ApplyResources(this.menuCzasSterownika, "menuCzasSterownika");
            this.menuCzasSterownika.Activate += new System.EventHandler(this.OnCzasSterownika);
            // 
            // menuResetSterownika
            // 
            resources.ApplyResources(this.menuResetSterownika, "menuResetSterownika");
            this.menuResetSterownika.Activate += new System.EventHandler(this.OnResetSterownika);
            // 
            // menuOpcje
            // 
            this.menuOpcje.BeginGroup = true;
            resources.ApplyResources(this.menuOpcje, "menuOpcje");
            this.menuOpcje.Activate += new System.EventHandler(this.menuOpcje_Activate);
            // 
            // menuBarItem5
            // 
            this.menuBarItem5.Items.AddRange(new ToolbarItemBase[] { this.menuHelpAbout });
            resources.ApplyResources(this.menuBarItem5, "menuBarItem5");
            // 
            // menuHelpAbout
            // 
            resources.ApplyResources(this.menuHelpAbout, "menuHelpAbout");
            this.menuHelpAbout.Activate += new System.EventHandler(this.HelpAboutCmd);
            // 
            // toolBar1
            // 
            resources.ApplyResources(this.toolBar1, "toolBar1");
            this.toolBar1.DockLine = 1;
            this.toolBar1.Guid = new System.Guid("178751cd-79bc-4ac7-9686-06352566938d");
            this.toolBar1.Items.AddRange(new ToolbarItemBase[] { this.buttonNewProject, this.buttonOpenProject, this.buttonOpenFile, this.buttonSaveFile, this.buttonSaveAll });
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.Renderer = new TD.SandBar.WhidbeyRenderer();
            // 
            // buttonNewProject
            // 
            this.buttonNewProject.Icon = ((System.Drawing.Icon)(resources.GetObject("buttonNewProject.Icon")));
            resources.ApplyResources(this.buttonNewProject, "buttonNewProject");
            this.buttonNewProject.Activate += new System.EventHandler(this.NewProjCmd);
            // 
            // buttonOpenProject
            // 
            this.buttonOpenProject.Icon = ((System.Drawing.Icon)(resources.GetObject("buttonOpenProject.Icon")));
            resources.ApplyResources(this.buttonOpenProject, "buttonOpenProject");
            this.buttonOpenProject.Activate += new System.EventHandler(this.OpenProjCmd);
            // 
            // buttonOpenFile
            // 
            this.buttonOpenFile.Icon = ((System.Drawing.Icon)(resources.GetObject("buttonOpenFile.Icon")));
            resources.ApplyResources(this.buttonOpenFile, "buttonOpenFile");
            this.buttonOpenFile.Activate += new System.EventHandler(this.OpenFileCmd);
            // 
            // buttonSaveFile
            // 
            this.buttonSaveFile.Icon = ((System.Drawing.Icon)(resources.GetObject("buttonSaveFile.Icon")));
            resources.ApplyResources(this.buttonSaveFile, "buttonSaveFile");
            this.buttonSaveFile.Activate += new System.EventHandler(this.SaveCmd);
            // 
            // buttonSaveAll
            // 
            this.buttonSaveAll.Icon = ((System.Drawing.Icon)(resources.GetObject("buttonSaveAll.Icon")));
            resources.ApplyResources(this.buttonSaveAll, "buttonSaveAll");
            this.buttonSaveAll.Activate += new System.EventHandler(this.SaveAllCmd);
            // 
            // toolBar2
            // 
            resources.ApplyResources(this.toolBar2, "toolBar2");
            this.toolBar2.AllowRightToLeft = true;
            this.toolBar2.DockLine = 1;
            this.toolBar2.DockOffset = 10;
            this.toolBar2.Guid = new System.Guid("a1936fa9-234f-40ff-9705-51d2540670c1");
            this.toolBar2.Items.AddRange(new ToolbarItemBase[] { this.buttonCompilePrj, this.SendPrg, this.SendPrgFile, this.StartComm, this.StopComm });
            this.toolBar2.Name = "toolBar2";
            this.toolBar2.Renderer = new TD.SandBar.WhidbeyRenderer();
            // 
            // buttonCompilePrj
            // 
            this.buttonCompilePrj.Enabled = false;
            this.buttonCompilePrj.Icon = ((System.Drawing.Icon)(resources.GetObject("buttonCompilePrj.Icon")));
            this.buttonCompilePrj.Tag = "CompileProject";
            resources.ApplyResources(this.buttonCompilePrj, "buttonCompilePrj");
            this.buttonCompilePrj.Activate += new System.EventHandler(this.CompileProjCmd);
            // 
            // SendPrg
            // 
            this.SendPrg.Enabled = false;
            this.SendPrg.Icon = ((System.Drawing.Icon)(resources.GetObject("SendPrg.Icon")));
            resources.ApplyResources(this.SendPrg, "SendPrg");
            this.SendPrg.Activate += new System.EventHandler(this.OnSendPrgButton);
            // 
            // SendPrgFile
            // 
            this.SendPrgFile.Enabled = false;
            this.SendPrgFile.Icon = ((System.Drawing.Icon)(resources.GetObject("SendPrgFile.Icon")));
            resources.ApplyResources(this.SendPrgFile, "SendPrgFile");
            this.SendPrgFile.Activate += new System.EventHandler(this.OnSendPrgFileButton);
            // 
            // StartComm
            // 
            this.StartComm.Enabled = false;
            this.StartComm.Icon = ((System.Drawing.Icon)(resources.GetObject("StartComm.Icon")));
            resources.ApplyResources(this.StartComm, "StartComm");
            this.StartComm.Activate += new System.EventHandler(this.OnConnectButton);
            // 
            // StopComm
            // 
            this.StopComm.Enabled = false;
            this.StopComm.Icon = ((System.Drawing.Icon)(resources.GetObject("StopComm.Icon")));
            resources.ApplyResources(this.StopComm, "StopComm");
            this.StopComm.Activate += new System.EventHandler(this.OnDisconnectButton);
            // 
            // toolBar3
            // 
            resources.ApplyResources(this.toolBar3, "toolBar3");
            this.toolBar3.AllowRightToLeft = true;
            this.toolBar3.DockLine = 1;
            this.toolBar3.DockOffset = 20;
            this.toolBar3.Guid = new System.Guid("fd9659e5-8136-4ffa-ab22-cfa68e13f11e");
            this.toolBar3.Items.AddRange(new ToolbarItemBase[] { this.PlotBegin, this.PlotPageLeft, this.PlotBigLeft, this.PlotLeft, this.PlotRight, this.PlotBigRight, this.PlotPageRight, this.PlotEnd, this.PlotZoomIn, this.PlotZoomOut, this.PlotOrgTimeScale, this.PlotNormalYScale, this.PlotSymmetricYScale, this.PlotMinMaxScale, this.buttonItem2, this.buttonItem3, this.buttonItem8, this.buttonItem9, this.buttonItem10, this.PlotGotoCurrent, this.PlotExportToTxt });
            this.toolBar3.Name = "toolBar3";
            // 
            // PlotBegin
            // 
            this.PlotBegin.Icon = ((System.Drawing.Icon)(resources.GetObject("PlotBegin.Icon")));
            this.PlotBegin.Tag = "PlotBegin";
            resources.ApplyResources(this.PlotBegin, "PlotBegin");
            this.PlotBegin.Activate += new System.EventHandler(this.PlotScrollingAction);
            // 
            // PlotPageLeft
            // 
            this.PlotPageLeft.Icon = ((System.Drawing.Icon)(resources.GetObject("PlotPageLeft.Icon")));
            this.PlotPageLeft.Tag = "PlotPageLeft";
            resources.ApplyResources(this.PlotPageLeft, "PlotPageLeft");
            this.PlotPageLeft.Activate += new System.EventHandler(this.PlotScrollingAction);
            // 
            // PlotBigLeft
            // 
            this.PlotBigLeft.Icon = ((System.Drawing.Icon)(resources.GetObject("PlotBigLeft.Icon")));
            this.PlotBigLeft.Tag = "PlotBigLeft";
            resources.ApplyResources(this.PlotBigLeft, "PlotBigLeft");
            this.PlotBigLeft.Activate += new System.EventHandler(this.PlotScrollingAction);
            // 
            // PlotLeft
            // 
            this.PlotLeft.Icon = ((System.Drawing.Icon)(resources.GetObject("PlotLeft.Icon")));
            this.PlotLeft.Tag = "PlotLeft";
            resources.ApplyResources(this.PlotLeft, "PlotLeft");
            this.PlotLeft.Activate += new System.EventHandler(this.PlotScrollingAction);
            // 
            // PlotRight
            // 
            this.PlotRight.Icon = ((System.Drawing.Icon)(resources.GetObject("PlotRight.Icon")));
            this.PlotRight.Tag = "PlotRight";
            resources.ApplyResources(this.PlotRight, "PlotRight");
            this.PlotRight.Activate += new System.EventHandler(this.PlotScrollingAction);
            // 
            // PlotBigRight
            // 
            this.PlotBigRight.Icon = ((System.Drawing.Icon)(resources.GetObject("PlotBigRight.Icon")));
            this.PlotBigRight.Tag = "PlotBigRight";
            resources.ApplyResources(this.PlotBigRight, "PlotBigRight");
            this.PlotBigRight.Activate += new System.EventHandler(this.PlotScrollingAction);
            // 
            // PlotPageRight
            // 
            this.PlotPageRight.Icon = ((System.Drawing.Icon)(resources.GetObject("PlotPageRight.Icon")));
            this.PlotPageRight.Tag = "PlotPageRight";
            resources.ApplyResources(this.PlotPageRight, "PlotPageRight");
            this.PlotPageRight.Activate += new System.EventHandler(this.PlotScrollingAction);
            // 
            // PlotEnd
            // 
            this.PlotEnd.Icon = ((System.Drawing.Icon)(resources.GetObject("PlotEnd.Icon")));
            this.PlotEnd.Tag = "PlotEnd";
            resources.ApplyResources(this.PlotEnd, "PlotEnd");
            this.PlotEnd.Activate += new System.EventHandler(this.PlotScrollingAction);
            // 
            // PlotZoomIn
            // 
            this.PlotZoomIn.Icon = ((System.Drawing.Icon)(resources.GetObject("PlotZoomIn.Icon")));
            resources.ApplyResources(this.PlotZoomIn, "PlotZoomIn");
            this.PlotZoomIn.Activate += new System.EventHandler(this.OnPlotZoomIn);
            // 
            // PlotZoomOut
            // 
            this.PlotZoomOut.Icon = ((System.Drawing.Icon)(resources.GetObject("PlotZoomOut.Icon")));
            resources.ApplyResources(this.PlotZoomOut, "PlotZoomOut");
            this.PlotZoomOut.Activate += new System.EventHandler(this.OnPlotZoomOut);
            // 
            // PlotOrgTimeScale
            // 
            this.PlotOrgTimeScale.Icon = ((System.Drawing.Icon)(resources.GetObject("PlotOrgTimeScale.Icon")));
            resources.ApplyResources(this.PlotOrgTimeScale, "PlotOrgTimeScale");
            this.PlotOrgTimeScale.Activate += new System.EventHandler(this.OnPlotOrgTimeScale);
            // 
            // PlotNormalYScale
            // 
            this.PlotNormalYScale.Icon = ((System.Drawing.Icon)(resources.GetObject("PlotNormalYScale.Icon")));
            resources.ApplyResources(this.PlotNormalYScale, "PlotNormalYScale");
            this.PlotNormalYScale.Activate += new System.EventHandler(this.OnPlotNormalYScale);
            // 
            // PlotSymmetricYScale
            // 
            this.PlotSymmetricYScale.Icon = ((System.Drawing.Icon)(resources.GetObject("PlotSymmetricYScale.Icon")));
            resources.ApplyResources(this.PlotSymmetricYScale, "PlotSymmetricYScale");
            this.PlotSymmetricYScale.Activate += new System.EventHandler(this.OnPlotSymmetricYScale);
            // 
            // PlotMinMaxScale
            // 
            this.PlotMinMaxScale.Icon = ((System.Drawing.Icon)(resources.GetObject("PlotMinMaxScale.Icon")));
            resources.ApplyResources(this.PlotMinMaxScale, "PlotMinMaxScale");
            this.PlotMinMaxScale.Activate += new System.EventHandler(this.OnPlotMinMaxScale);
            // 
            // buttonItem2
            // 
            this.buttonItem2.Icon = ((System.Drawing.Icon)(resources.GetObject("buttonItem2.Icon")));
            this.buttonItem2.Tag = "GridX-";
            resources.ApplyResources(this.buttonItem2, "buttonItem2");
            this.buttonItem2.Activate += new System.EventHandler(this.OnGridAction);
            // 
            // buttonItem3
            // 
            this.buttonItem3.Icon = ((System.Drawing.Icon)(resources.GetObject("buttonItem3.Icon")));
            this.buttonItem3.Tag = "GridX+";
            resources.ApplyResources(this.buttonItem3, "buttonItem3");
            this.buttonItem3.Activate += new System.EventHandler(this.OnGridAction);
            // 
            // buttonItem8
            // 
            this.buttonItem8.Icon = ((System.Drawing.Icon)(resources.GetObject("buttonItem8.Icon")));
            this.buttonItem8.Tag = "GridY-";
            resources.ApplyResources(this.buttonItem8, "buttonItem8");
            this.buttonItem8.Activate += new System.EventHandler(this.OnGridAction);
            // 
            // buttonItem9
            // 
            this.buttonItem9.Icon = ((System.Drawing.Icon)(resources.GetObject("buttonItem9.Icon")));
            this.buttonItem9.Tag = "GridY+";
            resources.ApplyResources(this.buttonItem9, "buttonItem9");
            this.buttonItem9.Activate += new System.EventHandler(this.OnGridAction);
            // 
            // buttonItem10
            // 
            this.buttonItem10.Icon = ((System.Drawing.Icon)(resources.GetObject("buttonItem10.Icon")));
            this.buttonItem10.Tag = "GridDefault";
            resources.ApplyResources(this.buttonItem10, "buttonItem10");
            this.buttonItem10.Activate += new System.EventHandler(this.OnGridAction);
            // 
            // PlotGotoCurrent
            // 
            this.PlotGotoCurrent.Icon = ((System.Drawing.Icon)(resources.GetObject("PlotGotoCurrent.Icon")));
            resources.ApplyResources(this.PlotGotoCurrent, "PlotGotoCurrent");
            this.PlotGotoCurrent.Activate += new System.EventHandler(this.OnPlotGotoCurrent);
            // 
            // PlotExportToTxt
            // 
            this.PlotExportToTxt.Icon = ((System.Drawing.Icon)(resources.GetObject("PlotExportToTxt.Icon")));
            this.PlotExportToTxt.Items.AddRange(new ToolbarItemBase[] { menuButtonItem3, this.menuExportAll, this.menuExportView });
            resources.ApplyResources(this.PlotExportToTxt, "PlotExportToTxt");
            this.PlotExportToTxt.Activate += new System.EventHandler(this.OnPlotExportPush);
            // 
            // menuExportAll
            // 
            resources.ApplyResources(this.menuExportAll, "menuExportAll");
            this.menuExportAll.Tag = "ExportAll";
            this.menuExportAll.Activate += new System.EventHandler(this.OnPlotExport);
            // 
            // menuExportView
            // 
            resources.ApplyResources(this.menuExportView, "menuExportView");
            this.menuExportView.Tag = "ExportView";
            this.menuExportView.Activate += new System.EventHandler(this.OnPlotExport);
            // 
            // statusBar1
            // 
            resources.ApplyResources(this.statusBar1, "statusBar1");
            this.statusBar1.Guid = new System.Guid("248a31a0-b19d-49b9-b581-5c8066bde695");
            this.statusBar1.Items.AddRange(new ToolbarItemBase[] { this.trStatus, this.messageText, this.systemName, this.runprgName, this.prgSource, this.prgCycle, this.forcedAmount, this.errNo, this.warNo, this.progressBarItem1 });
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.OwnerForm = this;
            // 
            // trStatus
            // 
            this.trStatus.IconSize = new System.Drawing.Size(8, 8);
            this.trStatus.MinimumSize = 16;
            this.trStatus.ShowBorder = false;
            resources.ApplyResources(this.trStatus, "trStatus");
            // 
            // messageText
            // 
            this.messageText.MinimumSize = 300;
            resources.ApplyResources(this.messageText, "messageText");
            // 
            // systemName
            // 
            this.systemName.MinimumSize = 80;
            resources.ApplyResources(this.systemName, "systemName");
            // 
            // runprgName
            // 
            this.runprgName.Stretch = true;
            resources.ApplyResources(this.runprgName, "runprgName");
            // 
            // prgSource
            // 
            this.prgSource.MinimumSize = 50;
            resources.ApplyResources(this.prgSource, "prgSource");
            // 
            // prgCycle
            // 
            this.prgCycle.MinimumSize = 40;
            resources.ApplyResources(this.prgCycle, "prgCycle");
            // 
            // forcedAmount
            // 
            this.forcedAmount.MinimumSize = 30;
            resources.ApplyResources(this.forcedAmount, "forcedAmount");
            // 
            // errNo
            // 
            this.errNo.Icon = ((System.Drawing.Icon)(resources.GetObject("errNo.Icon")));
            this.errNo.MinimumSize = 35;
            resources.ApplyResources(this.errNo, "errNo");
            // 
            // warNo
            // 
            this.warNo.Icon = ((System.Drawing.Icon)(resources.GetObject("warNo.Icon")));
            this.warNo.MinimumSize = 35;
            resources.ApplyResources(this.warNo, "warNo");
            // 
            // progressBarItem1
            // 
            this.progressBarItem1.ControlHeight = 12;
            this.progressBarItem1.MinimumSize = 200;
            resources.ApplyResources(this.progressBarItem1, "progressBarItem1");
            // 
            // dockContainer3
            // 
            resources.ApplyResources(this.dockContainer3, "dockContainer3");
            this.dockContainer3.ContentSize = 173;
            this.dockContainer3.Controls.Add(this.dockControl1);
            this.dockContainer3.Controls.Add(this.dockControl2);
            this.dockContainer3.Controls.Add(this.dockControl3);
            this.dockContainer3.LayoutSystem = new TD.SandDock.SplitLayoutSystem(new System.Drawing.SizeF(148f, 464f), System.Windows.Forms.Orientation.Horizontal, new TD.SandDock.LayoutSystemBase[] {
                new TD.SandDock.ControlLayoutSystem(new System.Drawing.SizeF(148f, 230f), new TD.SandDock.DockControl[] { this.dockControl1, this.dockControl2 }, this.dockControl2),
                new TD.SandDock.ControlLayoutSystem(new System.Drawing.SizeF(148f, 230f), new TD.SandDock.DockControl[] { this.dockControl3 }, this.dockControl3) });
            this.dockContainer3.Manager = this.sandDockManager1;
            this.dockContainer3.Name = "dockContainer3";
            // 
            // dockContainer1
            // 
            resources.ApplyResources(this.dockContainer1, "dockContainer1");
            this.dockContainer1.ContentSize = 250;
            this.dockContainer1.Controls.Add(this.dockControl4);
            this.dockContainer1.Controls.Add(this.dockControl5);
            this.dockContainer1.Controls.Add(this.dockControl6);
            this.dockContainer1.LayoutSystem = new TD.SandDock.SplitLayoutSystem(new System.Drawing.SizeF(792f, 148f), System.Windows.Forms.Orientation.Vertical, new TD.SandDock.LayoutSystemBase[] {
                new TD.SandDock.ControlLayoutSystem(new System.Drawing.SizeF(792f, 148f), new TD.SandDock.DockControl[] { this.dockControl4, this.dockControl5, this.dockControl6 }, this.dockControl6) });
            this.dockContainer1.Manager = this.sandDockManager1;
            this.dockContainer1.Name = "dockContainer1";
            // 
            // dockControl6
            // 
            resources.ApplyResources(this.dockControl6, "dockControl6");
            this.dockControl6.Controls.Add(this.panel2);
            this.dockControl6.Controls.Add(this.toolBar4);
            this.dockControl6.Guid = new System.Guid("1d6706f4-6bda-4d85-b5a5-14fb920e88b8");
            this.dockControl6.Name = "dockControl6";
            this.dockControl6.TabImage = ((System.Drawing.Image)(resources.GetObject("dockControl6.TabImage")));
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // toolBar4
            // 
            resources.ApplyResources(this.toolBar4, "toolBar4");
            this.toolBar4.DockLine = 2;
            this.toolBar4.Guid = new System.Guid("93282624-fedd-453d-9824-96c18b91001d");
            this.toolBar4.Items.AddRange(new ToolbarItemBase[] { this.StartRecButton, this.StopRecButton, this.DelSelectedButton, this.AdjustColumnsButton });
            this.toolBar4.Name = "toolBar4";
            this.toolBar4.Renderer = new TD.SandBar.WhidbeyRenderer();
            // 
            // StartRecButton
            // 
            this.StartRecButton.Icon = ((System.Drawing.Icon)(resources.GetObject("StartRecButton.Icon")));
            resources.ApplyResources(this.StartRecButton, "StartRecButton");
            this.StartRecButton.Activate += new System.EventHandler(this.OnStartRecordButton);
            // 
            // StopRecButton
            // 
            this.StopRecButton.Icon = ((System.Drawing.Icon)(resources.GetObject("StopRecButton.Icon")));
            resources.ApplyResources(this.StopRecButton, "StopRecButton");
            this.StopRecButton.Activate += new System.EventHandler(this.OnStopRecordButton);
            // 
            // DelSelectedButton
            // 
            this.DelSelectedButton.Icon = ((System.Drawing.Icon)(resources.GetObject("DelSelectedButton.Icon")));
            resources.ApplyResources(this.DelSelectedButton, "DelSelectedButton");
            this.DelSelectedButton.Activate += new System.EventHandler(this.OnDelSelectedButton);
            // 
            // AdjustColumnsButton
            // 
            this.AdjustColumnsButton.Icon = ((System.Drawing.Icon)(resources.GetObject("AdjustColumnsButton.Icon")));
            resources.ApplyResources(this.AdjustColumnsButton, "AdjustColumnsButton");
            this.AdjustColumnsButton.Activate += new System.EventHandler(this.OnAdjustColumns);
            // 
            // mainMenu1
            // 
            resources.ApplyResources(this.mainMenu1, "mainMenu1");
            // 
            // Form1
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.Controls.Add(this.dockContainer1);
            this.Controls.Add(this.dockContainer3);
            this.Controls.Add(this.statusBar1);
            this.Controls.Add(this.leftSandBarDock);
            this.Controls.Add(this.rightSandBarDock);
            this.Controls.Add(this.bottomSandBarDock);
            this.Controls.Add(this.topSandBarDock);
            this.Menu = this.mainMenu1;
            this.Name = "Form1";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.dockControl2.ResumeLayout(false);
            this.dockControl2.PerformLayout();
            this.dockControl3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.dockControl4.ResumeLayout(false);
            this.panelOutput.ResumeLayout(false);
            this.panelOutput.PerformLayout();
            this.dockControl5.ResumeLayout(false);
            this.topSandBarDock.ResumeLayout(false);
            this.dockContainer3.ResumeLayout(false);
            this.dockContainer1.ResumeLayout(false);
            this.dockControl6.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
