/*
 * Shows an ESTool project as a tree with four levels: project root, devices, configurations and
 * file items. Each node holds a NODE_PROP in its Tag, and its iNodeType 1 to 4 gives the level.
 * OpenProject rebuilds the tree from project XML through CreateTreeRoot, AddDev, the AddCfg
 * methods and AddCfgItem. SaveProject writes the same shape back, with paths relative to the
 * project file, and a separate layout file keeps only expanded states, matched by position. Menu,
 * key and label edits raise the bMustSave counter, one configuration at a time is kept active in
 * activeCfg, and the host learns of selections through pNotify.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using TD.SandBar;
using System.Reflection;

namespace ESTool
{
	public partial class CPrjTree : System.Windows.Forms.TreeView
	{
        /// <summary>
        /// Which command the second add item of the context menu runs: 0 none, 1 add existing files
        /// to a configuration, 2 add an ES12 inputs configuration, 3 add an ES03 configuration.
        /// context_BeforePopup sets it each time the menu opens and AddNode_Cfg2 reads it.
        /// </summary>
        private int iCfg2Action;

        /// <summary>
        /// Callback to the host, invoked with a code and a payload, for example 6 with the selected
        /// node's property object and 5 with a caption. It must be assigned before a node is
        /// selected, double-clicked or the open-all item is used, because those handlers call it
        /// without a null test.
        /// </summary>
        public NotifyMethods pNotify;
        
        /// <summary>
        /// True while no project root exists. CreateTreeRoot clears it and CloseProject sets it
        /// back, and most adding, deleting and saving methods refuse to work while it is true.
        /// </summary>
        private bool treeEmpty;
        /// <summary>
        /// A count of unsaved changes rather than a flag. Each edit adds one and MustSave reports
        /// any value above zero. SaveProject and CloseProject reset it to zero, and
        /// TreeView_AfterEdit subtracts one again when a device folder cannot be moved.
        /// </summary>
        private int bMustSave;

        /// <summary>
        /// Dispatches the context menu's keyboard shortcuts. ProcessCmdKey asks it before handling
        /// any key itself, and flu disposes it.
        /// </summary>
        private ShortcutListener shortcutListener;

        /// <summary>
        /// Hosts contextMenu. flu detaches the menu from this control and then disposes the bar.
        /// </summary>
        private MenuBar menuBar;
        /// <summary>
        /// Its six items are addressed by index in context_BeforePopup, so the order in which
        /// InitializeContextMenu adds them must not change.
        /// </summary>
        private ContextMenuBarItem contextMenu;

        /// <summary>
        /// Icons for every node level and file kind, filled in the constructor. The position of
        /// each image is the ImageIndex that other methods assign, so the load order fixes their
        /// meaning.
        /// </summary>
        private ImageList ic = null;
        private Assembly _assembly;
        /// <summary>
        /// Holds only the most recently opened resource stream. Each stream is handed straight to
        /// an Icon or Bitmap constructor.
        /// </summary>
        private Stream _imageStream;

        /// <summary>
        /// The configuration node currently marked as default, or null. Its Parent is the owning
        /// device node, which is shaded together with it, and every GetActiveCfg method reads from
        /// this field.
        /// </summary>
        private TreeNode activeCfg;
        /// <summary>
        /// Background restored to nodes that stop being active. CreateTreeRoot captures it from the
        /// control's own background.
        /// </summary>
        private Color colNodeDefBk;

        /// <summary>
        /// Source of localized menu captions, dialog titles, messages and the captions given to
        /// configuration nodes.
        /// </summary>
        private System.Resources.ResourceManager mres;
		private System.ComponentModel.Container components;

		/// <summary>
		/// Wires the event handlers, builds the context menu and loads the image list. mres is
		/// assigned first because InitializeContextMenu reads captions from it.
		/// </summary>
		public CPrjTree(System.Resources.ResourceManager rm)
		{
            // Stays false until the last step succeeds, so the finally block disposes the control
            // when any step in between throws, before the exception leaves the constructor.
            bool bCreated = false;
            try
            {
                mres = rm;
                treeEmpty = true;
                activeCfg = null;
                InitializeComponent();
                InitializeContextMenu();
                // A right click selects the node under the cursor. The context menu and its
                // BeforePopup handler work on SelectedNode, so they then act on the clicked node.
                this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TreeView_MouseDown);
                this.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.TreeView_AfterEdit);
                this.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterSelect);                
                this.DoubleClick += new System.EventHandler(this.TreeView_DoubleClick);
                this.BeforeExpand += new TreeViewCancelEventHandler(this.TreeView_BeforeExpand);
                this.BeforeCollapse += new TreeViewCancelEventHandler(this.TreeView_BeforeCollapse); 
                ic = new ImageList();
                _assembly = Assembly.GetExecutingAssembly();
                
                // Images are added in a fixed order that sets their indices: 0 project, 1 device,
                // 2 closed and 3 open configuration folder, 4 to 8 the nodesch, nodeerr, nodewar,
                // nodetab and nodesor icons, 9 and 10 the gray error and warning icons, 11 the
                // ES12 inputs icon and 12 the ES03 configuration bitmap.
                _imageStream = _assembly.GetManifestResourceStream("nodeproj.ico");
                ic.Images.Add(new Icon(_imageStream));
                _imageStream = _assembly.GetManifestResourceStream("nodedev.ico");
                ic.Images.Add(new Icon(_imageStream));
                _imageStream = _assembly.GetManifestResourceStream("folder.ico");
                ic.Images.Add(new Icon(_imageStream));
                _imageStream = _assembly.GetManifestResourceStream("folderopen.ico");
                ic.Images.Add(new Icon(_imageStream));
                _imageStream = _assembly.GetManifestResourceStream("nodesch.ico");
                ic.Images.Add(new Icon(_imageStream));
                _imageStream = _assembly.GetManifestResourceStream("nodeerr.ico");
                ic.Images.Add(new Icon(_imageStream));
                _imageStream = _assembly.GetManifestResourceStream("nodewar.ico");
                ic.Images.Add(new Icon(_imageStream));
                _imageStream = _assembly.GetManifestResourceStream("nodetab.ico");
                ic.Images.Add(new Icon(_imageStream));
                _imageStream = _assembly.GetManifestResourceStream("nodesor.ico");
                ic.Images.Add(new Icon(_imageStream));
                _imageStream = _assembly.GetManifestResourceStream("nodeerr_gray.ico");
                ic.Images.Add(new Icon(_imageStream));
                _imageStream = _assembly.GetManifestResourceStream("nodewar_gray.ico");
                ic.Images.Add(new Icon(_imageStream));
                _imageStream = _assembly.GetManifestResourceStream("node_es12inputs.ico");
                ic.Images.Add(new Icon(_imageStream));
                // The last resource is a PNG, so it is read as a Bitmap instead of an Icon, and
                // the ImageList takes both kinds.
                _imageStream = _assembly.GetManifestResourceStream("node_es03config.png");
                ic.Images.Add(new Bitmap(_imageStream));
                 
                // Assigned once the list is complete. The ImageIndex values set on nodes refer to
                // positions in this list.
                ImageList = ic;            
                
                bMustSave = 0;                
                iCfg2Action = 0;
                bCreated = true;
            }
            finally
            {
                if(!bCreated)
                {
                    base.Dispose(true);
                } 
            }						
		}

        /// <summary>
        /// When disposing, flu releases the shortcut listener and menu bar first. base.Dispose sits
        /// in finally, so the control is still disposed if that release throws. On the finalizer
        /// path only the base part runs and the managed menu objects are left alone.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void 
            Dispose(
            [MarshalAs(UnmanagedType.U1)]
             bool disposing)
        {
            if(disposing)
            {
                try
                {
                    this.flu();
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
        /// Disposes the shortcut listener, detaches the context menu from this control by passing
        /// null, then disposes the menu bar that owns it.
        /// </summary>
        private void flu()
        {
            IDisposable listener = shortcutListener;
            if (listener != null)
            {
                listener.Dispose();
            }
            menuBar.SetSandBarMenu(this, null);
            IDisposable bar = menuBar;
            if (bar != null)
            {
                bar.Dispose();
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsEmpty()
        {
            bool bRes = treeEmpty;
            return bRes;
        }

        /// <summary>
        /// True from the moment SetActiveCfgAction marks a configuration until that node or its
        /// device is deleted or the project is closed.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool HaveActiveCfg()
        {
            bool bRes = false;
            if (activeCfg != null)
                bRes = true;
            return bRes;
        }

        /// <summary>
        /// Any count above zero means unsaved changes. How many changes there were is not reported.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool MustSave()
        {
            bool bRes = (bMustSave > 0) ? true : false;
            return bRes;
        }

        /// <summary>
        /// Lets outside code record a change in the same counter the tree's own edits use.
        /// </summary>
        public void SetMustSave()
        {
            bMustSave += 1;
        }

        #region TreeView

        /// <summary>
        /// Menu shortcuts are checked before the tree's own keys, so a shortcut bound to F2 or
        /// Delete wins over the handling below. Escape is always consumed. F2 and Delete are
        /// consumed only when their action starts; otherwise the key goes on to the base TreeView.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            bool bRes = false;
            TreeNode node = null;
            if (shortcutListener.ShortcutActivated(keyData, true))
            {
                return true;
            }
            switch (keyData)
            {
                case Keys.Escape:
                    node = this.SelectedNode;
                    if (node != null)
                    {
                        // Passing true cancels the edit, so the node keeps its old label.
                        node.EndEdit(true);
                    }
                    return true;
                case Keys.F2:
                    if (this.EditNodeAction())
                    {
                        return true;
                    }
                    break;

                case Keys.Delete:
                    if (this.DeleteNodeAction())
                    {
                        return true;
                    }
                    break;
            }
            bRes = base.ProcessCmdKey(ref msg, keyData);
            return bRes;
        }

        /// <summary>
        /// Starts label editing on the selected node only when it is not already being edited and
        /// LabelEdit is on. TreeView_AfterSelect turns LabelEdit on only for project and device
        /// nodes, so configurations and files make this return false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool EditNodeAction()
        {
            TreeNode node = null;
            node = this.SelectedNode;
            bool bRes;
            if (node == null)
            {
                bRes = false;
            }
            else
            {
                bool flag = (!node.IsEditing);                
                if ((flag) && LabelEdit)
                {
                    node.BeginEdit();
                    bRes = true; 
                }
                else
                {
                    bRes = false; 
                }
            }
            return bRes;
        }

        /// <summary>
        /// Each of these three returns null when pCfgData holds a different configuration class,
        /// because the cast uses as.
        /// </summary>
        public CFG_PROP_PROGRAM GetCfgData_Program(CFG_PROP cp)
        {
            CFG_PROP_PROGRAM cd = cp.pCfgData as CFG_PROP_PROGRAM;
            return cd;
        }

        public CFG_PROP_ES03CONFIG GetCfgData_ES03Config(CFG_PROP cp)
        {
            CFG_PROP_ES03CONFIG cd = cp.pCfgData as CFG_PROP_ES03CONFIG;
            return cd;
        }

        public CFG_PROP_ES12INPUTS GetCfgData_ES12Inputs(CFG_PROP cp)
        {
            CFG_PROP_ES12INPUTS cd = cp.pCfgData as CFG_PROP_ES12INPUTS;
            return cd;
        }

        /// <summary>
        /// Writes the active flag into whichever data object iCfgType selects: 1 program, 2 ES12
        /// inputs, 3 ES03 config. Any other type, or data of the wrong class, is ignored.
        /// SaveProject later writes this flag as the active attribute, and OpenProject reads it
        /// back to choose the active node.
        /// </summary>
        public void SetActiveCfgAttribute(CFG_PROP cp, [MarshalAs(UnmanagedType.U1)] bool bActive)
        {
            CFG_PROP_PROGRAM cd1 = null;
            CFG_PROP_ES12INPUTS cd2 = null;
            CFG_PROP_ES03CONFIG cd3 = null;
            switch (cp.iCfgType)
            {
                case 1:
                    cd1 = this.GetCfgData_Program(cp);
                    if (cd1 != null)
                        cd1.bActiveCfg = bActive;
                    break;
                case 2:
                    cd2 = this.GetCfgData_ES12Inputs(cp);
                    if (cd2 != null)
                        cd2.bActiveCfg = bActive;
                    break;
                case 3:
                    cd3 = this.GetCfgData_ES03Config(cp);
                    if (cd3 != null)
                        cd3.bActiveCfg = bActive;
                    break;
            }
        }

        /// <summary>
        /// Makes one configuration the default. The previous one loses its flag and shading, then
        /// the new node and its parent device are flagged and shaded light blue. A null argument
        /// means the selected node. A node that is not a configuration returns false with nothing
        /// changed. The node must have a parent device, because Parent is coloured without a test.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetActiveCfgAction(TreeNode cfgnode)
        {
            TreeNode node = null;
            bool bRes;
            CFG_PROP cp;
            CFG_PROP acp = null;
            cp = null;
            node = null;
            if (cfgnode == null)
            {
                node = this.SelectedNode;
            }
            else
            {
                node = cfgnode;
            }
            if (node == null)
            {
                bRes = false;
            }
            else
            {
                acp = null;
                cp = null;
                cp = this.GetCfgProp(node);
                if (null == cp)
                {
                    bRes = false;
                }
                else
                {
                    if (this.activeCfg != null)
                    {
                        acp = this.GetCfgProp(this.activeCfg);
                        // If the current active node no longer yields a CFG_PROP, the call stops
                        // here and leaves the old marking in place.
                        if (null == acp)
                        {
                            return false;
                        }
                        this.SetActiveCfgAttribute(acp, false);
                        // The device and the configuration were shaded together, so both return to
                        // the background captured by CreateTreeRoot.
                        this.activeCfg.Parent.BackColor = this.colNodeDefBk;
                        this.activeCfg.BackColor = this.colNodeDefBk;
                    }
                    this.SetActiveCfgAttribute(cp, true);
                    this.activeCfg = node;
                    this.activeCfg.Parent.BackColor = Color.LightBlue;
                    this.activeCfg.BackColor = Color.LightBlue;
                    bRes = true;
                }
            }
            return bRes;
        }

        /// <summary>
        /// Delete acts only when a node is selected and not under label edit, so pressing Delete
        /// while typing a label edits the text instead. DelNode asks for confirmation itself, and
        /// the key counts as handled whatever the user answers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool DeleteNodeAction()
        {
            bool bRes;
            TreeNode node = null;
            node = this.SelectedNode;
            if (node == null)
            {
                bRes = false;
            }
            else if (!node.IsEditing)
            {
                DelNode();
                bRes = true; 
            }
            else
            {
                bRes = false; 
            }
            return bRes;
        }

        /// <summary>
        /// Sorted keeps siblings in order of their text, so a child's index follows its name rather
        /// than when it was added. SaveLayout and LoadLayout both walk children by index and depend
        /// on that order being the same at both times; LoadLayout checks names and types to detect
        /// a change.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Size = new System.Drawing.Size(300, 300);
            this.Sorted = true;
            this.Text = "CPrjTree";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress);
            this.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.OnBeforeLabelEdit);
            this.ResumeLayout(false);
        }
        #endregion

        #region formularz
        /// <summary>
        /// Builds the six context menu items in this order: 0 add, 1 second add, 2 delete, 3
        /// rename, 4 set as default configuration, 5 open all files. context_BeforePopup addresses
        /// them by these positions and replaces the captions of items 0 and 1 each time the menu
        /// opens. The accelerator table is built after all items exist, so ProcessCmdKey's shortcut
        /// check knows them. The result is always true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool InitializeContextMenu()
        {
            MenuButtonItem miMenuAddDevice = new MenuButtonItem();
            MenuButtonItem miMenuAddCfg2 = new MenuButtonItem();
            MenuButtonItem miMenuDelNode = new MenuButtonItem();
            MenuButtonItem miMenuChangeName = new MenuButtonItem();
            MenuButtonItem miMenuSetCfgActive = new MenuButtonItem();
            MenuButtonItem miMenuSelectAllSchFiles = null;
            
            menuBar = new MenuBar();
            contextMenu = new ContextMenuBarItem();
            shortcutListener = new TD.SandBar.ShortcutListener();
            menuBar.Items.Add(contextMenu);

            miMenuAddDevice.Text = mres.GetString("CPrjTree_MenuAdd");
            miMenuAddDevice.Activate += new System.EventHandler(this.AddNode_Activate);
            contextMenu.Items.Add(miMenuAddDevice);

            miMenuAddCfg2.Text = mres.GetString("CPrjTree_MenuAddConf2");
            miMenuAddCfg2.Activate += new System.EventHandler(this.AddNode_Cfg2);
            contextMenu.Items.Add(miMenuAddCfg2);
            
            miMenuDelNode.BeginGroup = true;
            miMenuDelNode.Text = mres.GetString("CPrjTree_MenuDel");
            miMenuDelNode.Activate += new System.EventHandler(this.DelNode_Activate);
            contextMenu.Items.Add(miMenuDelNode);

            miMenuChangeName.Text = mres.GetString("CPrjTree_MenuChangeName");
            miMenuChangeName.Activate += new System.EventHandler(this.RenameNode_Activate);
            contextMenu.Items.Add(miMenuChangeName);
                        
            miMenuSetCfgActive.BeginGroup = true;
            miMenuSetCfgActive.Text = mres.GetString("CPrjTree_MenuSetAsDefaultConf");
            miMenuSetCfgActive.Activate += new System.EventHandler(this.SetActiveCfg_Activate);
            contextMenu.Items.Add(miMenuSetCfgActive);
            
            miMenuSelectAllSchFiles = new MenuButtonItem();
            miMenuSelectAllSchFiles.BeginGroup = true;
            miMenuSelectAllSchFiles.Text = mres.GetString("CPrjTree_MenuOpenAllFiles");
            miMenuSelectAllSchFiles.Activate += new System.EventHandler(this.OpenAllSchFiles_Activate);
            contextMenu.Items.Add(miMenuSelectAllSchFiles);

            TopLevelMenuItemBase[] topLevelMenuItemBases = new TopLevelMenuItemBase[] { this.contextMenu };

            this.shortcutListener.UpdateAcceleratorTable(topLevelMenuItemBases);

            // Attaches the menu as this control's context menu. flu later detaches it by passing
            // null.
            this.menuBar.SetSandBarMenu(this, this.contextMenu);
            this.contextMenu.BeforePopup += new TD.SandBar.MenuItemBase.BeforePopupEventHandler(this.context_BeforePopup);
            bool flag = true;
            return flag;
        }
        #endregion
                        
        /// <summary>
        /// Adds the single project root, level 1, carrying the PRJ_PROP, and refuses when a root
        /// already exists or pp is null. The Tag and NODE_PROP.node point at each other, so either
        /// can be reached from the other.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool CreateTreeRoot(PRJ_PROP pp)
        {
            TreeNode newNode;
            newNode = null;
            if(!treeEmpty)
                return false;

            if(pp == null)
                return false;
            NODE_PROP child = new NODE_PROP();
  
            if(child == null)
                return false;
            child.iNodeType = 1;
            child.pNodeData = pp;
            newNode = new TreeNode(pp.pszPrjName);
                
            if(newNode == null)
                return false;
              
            newNode.Tag = child;
            child.node = newNode;
            this.Nodes.Add(newNode);
            this.treeEmpty = false;
            // The background the control has now becomes the colour used to unshade nodes that
            // stop being active.
            this.colNodeDefBk = base.BackColor;
            newNode.ImageIndex = 0;
            newNode.SelectedImageIndex = 0;
            return true;
        }

        /// <summary>
        /// Appends a device node, level 2, always under Nodes[0], the project root, whatever is
        /// selected. The device folder dp.pszDevDir is created after the node is placed, and
        /// DirectoryInfo.Create does nothing when the folder already exists.
        /// </summary>
        public TreeNode AddDev(
            string devName, 
            DEV_PROP dp, 
            [MarshalAs(UnmanagedType.U1)] 
            bool selectNode)
        {
            TreeNode newNode;
            newNode = null;
            if (dp == null)
                return null;
  
            if(this.treeEmpty)
                return null;

            NODE_PROP child = new NODE_PROP();
  
            if(child == null)
                return null;
            child.iNodeType = 2;
            child.pNodeData = dp;
            newNode = new TreeNode(devName);
            TreeNode parentNode = this.Nodes[0];
  
            if(newNode == null)
                return null;
  
            if(parentNode == null)
                return null;
  
            newNode.Tag = child;
            child.node = newNode;
  
            // Add returns the new child's index, so a negative value is treated as failure.
            if(parentNode.Nodes.Add(newNode) < 0)
                return null;
            newNode.ImageIndex = 1;
            newNode.SelectedImageIndex = 1;
  
            if(selectNode)
                this.SelectedNode = newNode;
            DirectoryInfo directoryInfo = new DirectoryInfo(dp.pszDevDir);
            directoryInfo.Create();
            return newNode;
        }

        /// <summary>
        /// All three AddCfg methods follow one pattern. Each attaches a level 3 node to the given
        /// device, or to the selected node when owndev is null, and replaces cp.pCfgData with fresh
        /// data whose folder lies under the device folder. It optionally selects the node and makes
        /// it active, then creates the folder. The caption is the localized configuration name that
        /// GetActiveCfgName also returns. For device folder C:\P\Dev1 this method uses
        /// C:\P\Dev1\Konfiguracja.
        /// </summary>
        public TreeNode AddCfg_ES03Config(
            CFG_PROP cp,
            TreeNode owndev,
            [MarshalAs(UnmanagedType.U1)] 
            bool selectNode,
            [MarshalAs(UnmanagedType.U1)] 
            bool bActive)
        {
            TreeNode devNode;
            TreeNode newNode;
            newNode = null;
            devNode = null;
            if(cp == null)
                return null;
  
            if(treeEmpty)
                return null;

            NODE_PROP child = new NODE_PROP();
  
            if(child == null)
                return null;
            child.iNodeType = 3;
            child.pNodeData = cp;
            devNode = null;
  
            if(owndev != null)
            {
                devNode = owndev;
            }
            else
            {
                devNode = this.SelectedNode;
  
                if(devNode == null)
                    return null;
            }

            // The target must be a device. A configuration or file node yields no DEV_PROP, so the
            // method returns null before the data or node is attached.
            DEV_PROP dp = this.GetDevProp(devNode);
  
            if(dp == null)
                return null;
            newNode = null;
            newNode = new TreeNode(mres.GetString("CPrjTree_Configuration"));
            CFG_PROP_ES03CONFIG cd = new CFG_PROP_ES03CONFIG();
            cp.pCfgData = cd;
            // ModifyDeviceNameAction rebuilds this same subfolder name after a device rename, so
            // the two must stay alike.
            cd.pszCfgDir = string.Format("{0}\\Konfiguracja", dp.pszDevDir);
            newNode.Tag = child;
            child.node = newNode;
  
            if(devNode.Nodes.Add(newNode) < 0)
                return null;
            newNode.ImageIndex = 2;
            newNode.SelectedImageIndex = 2;
  
            if(selectNode)
                this.SelectedNode = newNode;
            
            // Activation runs only after the node is in the tree, because SetActiveCfgAction
            // colours the node's Parent.
            if(bActive)
                this.SetActiveCfgAction(newNode);
            DirectoryInfo directoryInfo = new DirectoryInfo(cd.pszCfgDir);
            directoryInfo.Create();
            return newNode;
        }

        /// <summary>
        /// Same steps as AddCfg_ES03Config, with ES12 inputs data and the Wejscia subfolder. Device
        /// folder C:\P\Dev1 gives C:\P\Dev1\Wejscia.
        /// </summary>
        public TreeNode AddCfg_ES12Inputs(
            CFG_PROP cp,
            TreeNode owndev,
            [MarshalAs(UnmanagedType.U1)] 
            bool selectNode,
            [MarshalAs(UnmanagedType.U1)] 
            bool bActive)
        {
            TreeNode devNode;
            TreeNode newNode;
            newNode = null;
            devNode = null;
            if(cp == null)
                return null;
  
            if(treeEmpty)
                return null;

            NODE_PROP child = new NODE_PROP();
  
            if(child == null)
                return null;
            child.iNodeType = 3;
            child.pNodeData = cp;
            devNode = null;
  
            if(owndev != null)
            {
                devNode = owndev;
            }
            else
            {
                devNode = this.SelectedNode;
  
                if(devNode == null)
                    return null;
            }

            DEV_PROP dp = this.GetDevProp(devNode);
  
            if(dp == null)
                return null;
            newNode = null;
            newNode = new TreeNode(mres.GetString("CPrjTree_Inputs"));
            CFG_PROP_ES12INPUTS cd = new CFG_PROP_ES12INPUTS();
            cp.pCfgData = cd;
            cd.pszCfgDir = string.Format("{0}\\Wejscia", dp.pszDevDir);
            newNode.Tag = child;
            child.node = newNode;
  
            if(devNode.Nodes.Add(newNode) < 0)
                return null;
            newNode.ImageIndex = 2;
            newNode.SelectedImageIndex = 2;
  
            if(selectNode)
                this.SelectedNode = newNode;
            
            if(bActive)
                this.SetActiveCfgAction(newNode);
            DirectoryInfo directoryInfo = new DirectoryInfo(cd.pszCfgDir);
            directoryInfo.Create();
            return newNode;
        }

        /// <summary>
        /// Same steps again with program data in the Program subfolder. bNewProc is stored as
        /// bUseNewProc, which GetActiveCfgNewProc and GetComponentsType report and SaveProject
        /// writes as newproc.
        /// </summary>
        public TreeNode AddCfg_Program(
            CFG_PROP cp,
            TreeNode owndev,
            [MarshalAs(UnmanagedType.U1)] 
            bool selectNode,
            [MarshalAs(UnmanagedType.U1)] 
            bool bActive,
            [MarshalAs(UnmanagedType.U1)] 
            bool bNewProc)
        {
            TreeNode devNode;
            TreeNode newNode;
            newNode = null;
            devNode = null;
            if(cp == null)
                return null;
  
            if(treeEmpty)
                return null;

            NODE_PROP child = new NODE_PROP();
  
            if(child == null)
                return null;
            child.iNodeType = 3;
            child.pNodeData = cp;
            devNode = null;
  
            if(owndev != null)
            {
                devNode = owndev;
            }
            else
            {
                devNode = this.SelectedNode;
  
                if(devNode == null)
                    return null;
            }

            DEV_PROP dp = this.GetDevProp(devNode);
  
            if(dp == null)
                return null;
            newNode = null;
            newNode = new TreeNode(mres.GetString("CPrjTree_Program"));
            CFG_PROP_PROGRAM cd = new CFG_PROP_PROGRAM();
            cp.pCfgData = cd;
            cd.bUseNewProc = bNewProc;
            cd.pszCfgDir = string.Format("{0}\\Program", dp.pszDevDir);
            newNode.Tag = child;
            child.node = newNode;
  
            if(devNode.Nodes.Add(newNode) < 0)
                return null;
            newNode.ImageIndex = 2;
            newNode.SelectedImageIndex = 2;
  
            if(selectNode)
                this.SelectedNode = newNode;
            
            if(bActive)
                this.SetActiveCfgAction(newNode);
            DirectoryInfo directoryInfo = new DirectoryInfo(cd.pszCfgDir);
            directoryInfo.Create();
            return newNode;
        }

        /// <summary>
        /// Removes from the active configuration every file item whose type differs from iItemType.
        /// Removing a node invalidates the running enumerator, so a fresh one starts from the first
        /// child after each removal and kept items are skipped again. For item types 1, 3, 1 with
        /// iItemType 1, the 3 is removed, the scan restarts and ends after the two 1s. The first
        /// child that is not a proper file item ends the method with false, after any removals
        /// already made.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool DelFilesExceptItemType(int iItemType)
        {
            TreeNode tn = null;
            IEnumerator enumerator = null;
            CFG_ITEM_PROP cip;
            NODE_PROP child;
            cip = null;
            
            if(this.activeCfg == null)
                return false;

            enumerator = this.activeCfg.Nodes.GetEnumerator();
  
            while(enumerator.MoveNext())
            {
                tn = enumerator.Current as TreeNode;

                if(tn == null)
                    return false;
                child = tn.Tag as NODE_PROP;
                if(child == null)
                    return false;
                cip = child.pNodeData as CFG_ITEM_PROP;
                if(cip == null)
                    return false;
    
                if(cip.iItemType == iItemType)
                    continue;
                this.activeCfg.Nodes.Remove(tn);
                enumerator = this.activeCfg.Nodes.GetEnumerator();
            }
            return true;
        }

        /// <summary>
        /// Appends a file item, level 4, to the active configuration regardless of the selection.
        /// It returns false when no configuration is active or the file name is null. The caption
        /// is the short form that APLib.GetShortFileName gives for the path.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddFileAsCfgItem(
            int itemType,
            string pszFileName)
        {
            TreeNode itemNode;
            CFG_ITEM_PROP cip;
            NODE_PROP child = null;
            cip = null;
            
            bool bRes;
            int num;
            TreeNode parentNode = null;
            StringBuilder shortFileName = null;
            itemNode = null;
            
            if(this.activeCfg == null)
            {
                return false;
            }
            child = new NODE_PROP();
            cip = new CFG_ITEM_PROP();
            cip.iItemType = itemType;
            cip.pszFileName = pszFileName;
  
            if(child == null || cip == null || pszFileName == null)
            {
                return false;
            }
            child.iNodeType = 4;
            child.pNodeData = cip;
            parentNode = null;
            parentNode = this.activeCfg;
            shortFileName = new StringBuilder(APLib.GetShortFileName(cip.pszFileName));
            itemNode = new TreeNode(shortFileName.ToString());
            itemNode.Tag = child;
            child.node = itemNode;
  
            if(parentNode.Nodes.Add(itemNode) >= 0)
            {
                num = 4;
                // Item types 3, 4, 5 and 6 map to images 5, 6, 7 and 8, and any other type keeps
                // image 4. For example, type 5 gives 5 - 3 = 2 and so image 7, the nodetab icon.
                switch(itemType - 3)
                {
                    case 0:
                        num = 5;
                        break;
                    case 1:
                        num = 6;
                        break;
                    case 2:
                        num = 7;
                        break;
                    case 3:
                        num = 8;
                        break;
                }
                itemNode.ImageIndex = num;
                itemNode.SelectedImageIndex = num;
                bRes = true;
            }
            else
            {
                bRes = false;
            }
            
            return bRes;
        }

        /// <summary>
        /// Works like AddFileAsCfgItem, but the parent is owncfg, or the selected node when owncfg
        /// is null, and the parent's level is not checked. OpenProject and AddCfgItems add their
        /// files through it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddCfgItem(
            CFG_ITEM_PROP cip,
            TreeNode owncfg)
        {
            TreeNode itemNode;
            NODE_PROP newNode = null;
            itemNode = null;
            
            bool bRes;
            int num;
            TreeNode parentNode = null;
            StringBuilder stringBuilder = null;
            if(cip == null)
            {
                return false;
            }
            newNode = new NODE_PROP();
  
            if(newNode == null)
            {
                return false;
            }
            newNode.iNodeType = 4;
            newNode.pNodeData = cip;
            parentNode = null;
  
            if(owncfg != null)
            {
                parentNode = owncfg;
            }
            else
            {
                parentNode = this.SelectedNode;
  
                if(parentNode == null)
                {
                    return false;
                }
            }

            stringBuilder = new StringBuilder(APLib.GetShortFileName(cip.pszFileName));
            itemNode = new TreeNode(stringBuilder.ToString());
            itemNode.Tag = newNode;
            newNode.node = itemNode;
  
            if(parentNode.Nodes.Add(itemNode) >= 0)
            {
                num = 4;
                // Types 1 and 2 use image 4, types 3 to 6 use images 5 to 8, type 7 uses image 11
                // and type 8 uses image 12; any other type keeps 4. AddCfgItems gives files of
                // program, ES12 and ES03 configurations types 1, 7 and 8, so each lands on its
                // configuration's icon. Type 4 gives 4 - 1 = 3 and so image 6.
                switch(cip.iItemType - 1)
                {
                    case 0:
                        num = 4;
                        break;
                    case 1:
                        break;
                    case 2:
                        num = 5;
                        break;
                    case 3:
                        num = 6;
                        break;
                    case 4:
                        num = 7;
                        break;
                    case 5:
                        num = 8;
                        break;
                    case 6:
                        num = 11;
                        break;
                    case 7:
                        num = 12;
                        break;
                }
                itemNode.ImageIndex = num;
                itemNode.SelectedImageIndex = num;
                bRes = true;
            }
            else
            {
                bRes = false;
            }
            
            return bRes;
        }

        /// <summary>
        /// Asks the user for files and adds each one as an item of the selected configuration. With
        /// bNewFile true, a name that does not exist yet may be typed and the dialog starts in the
        /// configuration's own folder. With false, the files must exist and the current directory
        /// is restored after the dialog. Only program configurations allow several files, and only
        /// when adding existing ones. The item type follows the configuration: program 1, ES12
        /// inputs 7, ES03 config 8. A cancelled dialog returns false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddCfgItems([MarshalAs(UnmanagedType.U1)] bool bNewFile)
        {
            OpenFileDialog addFileDlg = null;
            CFG_ITEM_PROP cip;
            CFG_PROP cp = null;
            TreeNode newNode;
            addFileDlg = null;
            cp = null;
            newNode = null;
            
            bool bRes;
            int ftype = 0;
            IEnumerator enumerator = null;
            string[] array = null;
            string item = null;
            cip = null;
            StringBuilder stringBuilder = null;
            CFG_PROP_ES12INPUTS cd;
            CFG_PROP_ES03CONFIG cd2;
            CFG_PROP_PROGRAM cd3 = null;
            cd2 = null;
            cd = null;
            
            addFileDlg = new OpenFileDialog();
            // A null argument reads the selected node, which must be a configuration for the
            // switch below to find its iCfgType.
            cp = this.GetCfgProp(null);
            addFileDlg.FilterIndex = 1;
  
            if(bNewFile)
            {
                addFileDlg.Title = mres.GetString("CPrjTree_AddNewConfFile");
                addFileDlg.CheckFileExists = false;
                addFileDlg.AddExtension = true;
            }
            else 
            {
                addFileDlg.Title = mres.GetString("CPrjTree_AddExistingConfFile");
                addFileDlg.CheckFileExists = true;
            }
            switch(cp.iCfgType)
            {
                case 1:
                    ftype = 1;
                    addFileDlg.Filter = mres.GetString("Form1_FileFilterProtel");
                    addFileDlg.Multiselect = true;
  
                    if(bNewFile)
                    {
                        addFileDlg.Multiselect = false;
                        cd3 = this.GetCfgData_Program(cp);
                        addFileDlg.InitialDirectory = cd3.pszCfgDir;
                    } 
                    else
                    {
                        addFileDlg.RestoreDirectory = true;
                    }
                    break;
                case 2:
                    ftype = 7;
                    addFileDlg.Filter = mres.GetString("Form1_FileFilterES");
                    addFileDlg.Multiselect = false;
  
                    if(bNewFile)
                    {
                        cd = this.GetCfgData_ES12Inputs(cp);
                        addFileDlg.InitialDirectory = cd.pszCfgDir;
                    } 
                    else
                    {
                        addFileDlg.RestoreDirectory = true;
                    }
        
                    break;
                case 3:
                    ftype = 8;
                    addFileDlg.Filter = mres.GetString("CPrjTree_FileFilterES03Cfg");
                    addFileDlg.Multiselect = false;
  
                    if(bNewFile)
                    {
                        cd2 = this.GetCfgData_ES03Config(cp);
                        addFileDlg.InitialDirectory = cd2.pszCfgDir;
                    } 
                    else
                    {
                        addFileDlg.RestoreDirectory = true;
                    }
                    break;
            }
  
            if(addFileDlg.ShowDialog() == DialogResult.OK)
            {
                newNode = this.SelectedNode;
  
                if(newNode == null)
                {
                    return false;
                }
                array = addFileDlg.FileNames;
                // Names are sorted before adding, so the items are created in name order.
                Array.Sort<string>(array);
                enumerator = array.GetEnumerator();
  
                while(enumerator.MoveNext())
                {
                    item = enumerator.Current as string;
                    cip = new CFG_ITEM_PROP();
  
                    if(cip == null)
                        break;
                    cip.iItemType = ftype;
                    stringBuilder = new StringBuilder(item);
                    cip.pszFileName = stringBuilder.ToString();
                    // The result of each add is not checked, so one failed file does not stop the
                    // rest.
                    this.AddCfgItem(cip, newNode);
                }
                newNode.ExpandAll();
                bRes = true;
            }
            else
            {
                bRes = false;
            }
            
            return bRes;
        }

        /// <summary>
        /// Adds a child suited to the selected node. Under the project it asks for a device name
        /// and type and places the device folder under the project folder, so C:\Work\Prj with Dev1
        /// gives C:\Work\Prj\Dev1. Under a device, iArg picks the configuration: 2 ES12 inputs, 3
        /// ES03 config, anything else a program with new processing on. Under a configuration, iArg
        /// -1 means a new file and any other value existing files. Each success adds one to
        /// bMustSave. The result is true for every level except an empty tree or -1.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddNodeByHand(int iArg)
        {
            CFG_PROP cp = null;
            AddDevDlg adlg = null;
            TreeNode newNode;
            adlg = null;
            cp = null;
            newNode = null;
            if(this.treeEmpty)
                return false;

            int ntype;
            int num;
            DEV_PROP dp = null;
            PRJ_PROP pp;
            pp = null;
            // -1 means nothing is selected or the node has no NODE_PROP.
            ntype = this.GetNodeType(null);
            switch(ntype)
            {
                case -1:
                    return false;
                case 1:
                    adlg = new AddDevDlg(mres);
                    adlg.ShowDialog();
                    // An empty devName or a devType of -1 adds nothing.
                    if ((!string.IsNullOrEmpty(adlg.devName)) && adlg.devType != -1)
                    {
                        dp = new DEV_PROP();
                        if (dp != null)
                        {
                            dp.Sterownik = adlg.devType;
                            pp = this.GetPrjProp();
                            dp.pszDevDir = string.Format(
                                "{0}\\{1}", 
                                pp.pszPrjDir, 
                                adlg.devName);
                            TreeNode node = this.AddDev(adlg.devName, dp, true);
                            if (node != null)
                                this.bMustSave++;
                        }
                    }
                    break;
                case 2:
                    cp = new CFG_PROP();
                    if (cp != null)
                    {
                        newNode = null;
                        num = iArg;
                        switch (num)
                        {
                            case 2:
                                cp.iCfgType = 2;
                                newNode = this.AddCfg_ES12Inputs(cp, null, true, false);
                                break;
                            case 3:
                                cp.iCfgType = 3;
                                newNode = this.AddCfg_ES03Config(cp, null, true, false);
                                break;
                            default:
                                cp.iCfgType = 1;
                                // Configurations added by hand are not made active here, because
                                // bActive is false in all three calls.
                                newNode = this.AddCfg_Program(cp, null, true, false, true);
                                break;
                        }
                        if (newNode != null)
                            this.bMustSave++;
                    }
                    break;
                case 3:
                    bool bNewFile = false;
                    if (iArg == -1)
                        bNewFile = true;
                    else
                        bNewFile = false;
                    if (this.AddCfgItems(bNewFile))
                        this.bMustSave += 1;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Fills the visibility and enabled flags and captions for the two "add configuration"
        /// commands of the selected device. Returns false when the selection is not a device. Entry
        /// 1 adds a program. It is hidden for device type 10 and disabled once the device already
        /// has an iCfgType 1 child. Entry 2 is shown only for device types 8 and 10 and is disabled
        /// once an iCfgType 2 or 3 child exists. s2 is left untouched for other types.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool CheckCfgState(int iDevType, bool* bVis1, 
                                    bool* bEna1, ref string s1, bool* bVis2, 
                                    bool* bEna2, ref string s2)
        {
            CFG_PROP cp = null;
            TreeNode node = null;
            NODE_PROP child = null;
            TreeNode curNode = null;
            IEnumerator enumerator = null;
            DEV_PROP dp = null;

            // All four locals start false. bUsed becomes the enabled state of entry 1, bEns the
            // enabled state of entry 2, bEnp the visibility of entry 2 and bVisPrg the visibility
            // of entry 1.
            bool bEns = false;
            bool bUsed = bEns;
            bool bEnp = bUsed;
            bool bVisPrg = bEnp;

            node = this.SelectedNode;
            
            if(node == null)
            {
                return false;
            }
            child = node.Tag as NODE_PROP;
            dp = child.pNodeData as DEV_PROP;
  
            if(child.iNodeType != 2)
            {
                return false;
            }
                
            if(dp == null)
            {
                return false;
            }
            bUsed = true;
            bVisPrg = bUsed;
            s1 = mres.GetString("CPjrTree_AddConfPrg");

            // Device type 8 offers entry 2 for ES12 inputs. Type 10 offers it for ES03 functions
            // and hides entry 1. For a type 8 device that already has a type 2 child, entry 2
            // stays visible but disabled.
            switch (dp.Sterownik)
            {
                case 8:
                    bEns = true;
                    bEnp = bEns;
                    s2 = mres.GetString("CPjrTree_AddConfES12Inputs");
                    break;
                case 10:
                    bVisPrg = false;
                    bEns = true;
                    bEnp = bEns;
                    s2 = mres.GetString("CPjrTree_AddConfES03Functions");
                    break;
            }
                
            // Children that are not configurations are skipped rather than failing the scan.
            enumerator = node.Nodes.GetEnumerator();
  
            while(enumerator.MoveNext())
            {
                curNode = enumerator.Current as TreeNode;

                if(curNode == null)
                    continue;
                child = curNode.Tag as NODE_PROP;
                if(child == null)
                    continue;
                cp = child.pNodeData as CFG_PROP;
  
                if(cp == null)
                    continue;
  
                if(cp.iCfgType == 1)
                    bUsed = false;
  
                if(cp.iCfgType == 2 || cp.iCfgType == 3)
                    bEns = false;
            }
            *bVis1 = bVisPrg;
            *bVis2 = bEnp;
            *bEna1 = bUsed;
            *bEna2 = bEns;
            return true;
        }

        /// <summary>
        /// Returns the NODE_PROP level of the node, or of the selection when node is null: 1
        /// project, 2 device, 3 configuration, 4 file item. It returns -1 when there is no node or
        /// the node has no NODE_PROP.
        /// </summary>
        public int GetNodeType(TreeNode node)
        {
            TreeNode devNode = null;
            devNode = null;
            
            int iRes;
            NODE_PROP tage = null;
            if(node != null)
            {
                devNode = node;
            }
            else
            {
                devNode = this.SelectedNode;
            }
            if(devNode == null)
            {
                iRes = -1;
            }
            else
            {
                tage = devNode.Tag as NODE_PROP;
                if(tage != null)
                {
                    iRes = tage.iNodeType;
                }
                else
                {
                    iRes = -1;
                }
            }
            return iRes;
        }

        /// <summary>
        /// Deletes the selected node and its subtree after a Yes in the confirmation box, whose
        /// text is the localized question formatted with the node's caption. The project root is
        /// never removed, though answering Yes on it still counts as a change and returns true.
        /// When the removed node is the active configuration, or the device holding it, activeCfg
        /// is cleared.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool DelNode()
        {
            TreeNode selNode = null;
            bool bRes;
            TreeNode childNode;
            TreeNode devNode;
            NODE_PROP cd;
            childNode = null;
            devNode = null;
            
            int nType;
            TreeNode parentNode = null;
            selNode = null;
            if(treeEmpty)
            {
                bRes = false;
            }
            else
            {
                selNode = this.SelectedNode;
  
                if(selNode == null)
                {
                    bRes = false;
                }
                else
                {
                    DialogResult r = MessageBox.Show(
                                            string.Format(
                                                mres.GetString("CPjrTree_DelNodeQuestion"), 
                                                selNode.Text), 
                                            "ESTool", 
                                            MessageBoxButtons.YesNo,
                                            MessageBoxIcon.Question);

                    if (r == DialogResult.No)
                    {
                        bRes = false; 
                    }
                    else
                    {
                        cd = selNode.Tag as NODE_PROP;
                        if (cd.iNodeType != 1)
                        {
                            if (this.activeCfg != null)
                            {
                                childNode = null;
                                devNode = null;
                                nType = cd.iNodeType;
                                switch (nType)
                                {
                                    // Removing a device takes its configurations with it, so the
                                    // check compares against the active configuration's parent. No
                                    // colour reset is needed because the device leaves the tree
                                    // too.
                                    case 2:
                                        childNode = this.activeCfg.Parent;
                                        break;
                                    case 3:
                                        // Removing the active configuration itself leaves its
                                        // shaded device in the tree, so devNode is remembered for
                                        // the reset.
                                        childNode = this.activeCfg;
                                        devNode = this.activeCfg.Parent;
                                        break;
                                }
                                if (selNode == childNode)
                                {
                                    this.activeCfg = null;
                                    if (devNode != null)
                                        devNode.BackColor = colNodeDefBk;
                                }
                            }
                            selNode.Remove();
                        }
                        bMustSave += 1;
                        bRes = true;
                    }
                }
            }
            return bRes;
        }

        /// <summary>
        /// Removes the root with all its nodes and returns the control to the empty state. It
        /// returns false when no project is open.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool CloseProject()
        {
            bool bRes;
            TreeNode parentNode = null;
            if(this.treeEmpty)
                bRes = false;
            else
            {
                parentNode = this.Nodes[0];
                if (parentNode != null)
                {
                    // Clears the dirty counter so closing is never reported as unsaved, and the
                    // active configuration, which left with the tree.
                    this.Nodes.Remove(parentNode);
                    this.activeCfg = null;
                    this.treeEmpty = true;
                    this.bMustSave = 0;
                    bRes = true;
                }
                else
                {
                    bRes = false;
                }
            }
            return bRes;
        }

        /// <summary>
        /// Configuration nodes switch from the closed folder image 2 to the open folder image 3 as
        /// they expand, and back to 2 as they collapse; other levels keep their images.
        /// </summary>
        public void TreeView_BeforeExpand(
            object sender, 
            TreeViewCancelEventArgs e)
        {
            NODE_PROP cd = e.Node.Tag as NODE_PROP;
            
            if(cd.iNodeType != 3)
                return;

            e.Node.ImageIndex = 3;
            e.Node.SelectedImageIndex = 3;
        }

        public void TreeView_BeforeCollapse(
            object sender, 
            TreeViewCancelEventArgs e)
        {
            NODE_PROP cd;
            cd = null;
            cd = e.Node.Tag as NODE_PROP;
  
            if(cd.iNodeType != 3)
                return;
            e.Node.ImageIndex = 2;
            e.Node.SelectedImageIndex = 2;
        }

        /// <summary>
        /// Only a file item, level 4, reacts to a double click: its NODE_PROP is sent to the host
        /// with code 1.
        /// </summary>
        public void TreeView_DoubleClick(
            object sender, 
            EventArgs e)
        {
            NODE_PROP cd;
            TreeNode curNode;
            cd = null;
            curNode = null;
            
            if(GetNodeType(null) != 4)
                return;
            curNode = this.SelectedNode;
  
            if(null != curNode)
            {
                cd = curNode.Tag as NODE_PROP;

                if(cd != null)
                    this.pNotify.Invoke(1, cd, null);
            }
        }

        /// <summary>
        /// Sends the selected node's property object to the host with code 6 and a localized
        /// caption with code 5, then decides whether labels may be edited. Project and device names
        /// are editable; configurations and files are not. For a configuration the object sent is
        /// the type-specific data rather than CFG_PROP, and it stays null for an unknown iCfgType.
        /// </summary>
        public void TreeView_AfterSelect(
            object sender,
            TreeViewEventArgs e)
        {
            object obj;
            CFG_PROP cp;
            int nType;
            DEV_PROP dp;
            CFG_ITEM_PROP cip;
            CFG_PROP_PROGRAM cd3;
            PRJ_PROP pp= null;
            dp = null;
            cp = null;
            obj = null;
            cd3 = null;
            cip = null;
            nType = GetNodeType(null);
            switch(nType)
            {
                case 1:
                    pp = this.GetPrjProp();
                    pNotify.Invoke(6, pp, null);
                    pNotify.Invoke(5,
                                   string.Format(mres.GetString("CPrjTree_PropProj"),
                                                 e.Node.Text), null);
                    this.LabelEdit = true;
                    break;
                case 2:
                    dp = this.GetDevProp(e.Node);
                    dp.RefreshReadOnlyAttributes();
                    pNotify.Invoke(6, dp, null);
                    pNotify.Invoke(5,
                                   string.Format(mres.GetString("CPrjTree_PropDev"),
                                                 e.Node.Text), null);
                    this.LabelEdit = true;
                    break;
                case 3:
                    cp = this.GetCfgProp(e.Node);
                    obj = null;
                    switch(cp.iCfgType)
                    {
                        case 1:
                            cd3 = this.GetCfgData_Program(cp);
                            obj = cd3;
                            break;
                        case 2:
                            obj = this.GetCfgData_ES12Inputs(cp);
                            break;
                        case 3:
                            obj = this.GetCfgData_ES03Config(cp);
                            break;
                    }
                    this.pNotify.Invoke(6, obj, null);
                    this.pNotify.Invoke(5,
                                        string.Format(mres.GetString("CPrjTree_PropConf"),
                                                      e.Node.Text), null);
                    this.LabelEdit = false;
                    break;
                case 4:
                    cip = this.GetCfgItemProp(e.Node);
                    this.pNotify.Invoke(6, cip, null);
                    this.pNotify.Invoke(5,
                                        string.Format(mres.GetString("CPrjTree_PropFile"),
                                                      e.Node.Text), null);
                    this.LabelEdit = false;
                    break;
            }
        }

        /// <summary>
        /// Only the right button changes the selection. A click on empty space keeps the current
        /// node, so the menu opens for that node.
        /// </summary>
        public void TreeView_MouseDown(object sender, MouseEventArgs e)
        {
            TreeNode newNode = null;
            newNode = null;
            
            if(MouseButtons.Right != e.Button)
                return;
            newNode = GetNodeAt(e.X, e.Y);
  
            if(newNode != null)
                this.SelectedNode = newNode;
        }

        /// <summary>
        /// Handles the end of a label edit. Label is null when the user cancels, and an empty label
        /// cancels and reopens the editor. Unchanged text does nothing. Otherwise the change is
        /// counted and, for a device, its folder is moved and the paths inside it updated. If the
        /// move throws, the count is taken back, the edit is cancelled so the old caption stays,
        /// and the error is shown.
        /// </summary>
        public void TreeView_AfterEdit(
            object sender,
            NodeLabelEditEventArgs e)
        {
            DEV_PROP dp;
            DirectoryInfo oldDirInfo;
            string newName;
            dp = null;
            oldDirInfo = null;
            newName = null;
            if(e.Label == null)
                return;
  
            if(e.Label.Length <= 0)
            {
                e.CancelEdit = true;
                e.Node.BeginEdit();
                return;
            }
            // During this event e.Node.Text still holds the old caption, which the comparison
            // below and the old name passed to ModifyDeviceNameAction rely on.
            e.Node.EndEdit(false);
  
            if(0 == string.Compare(e.Node.Text, e.Label))
                return;

            this.bMustSave++;
            // A renamed project is recorded in the history and the layout files under its new name.
            if (1 == this.GetNodeType(e.Node))
                this.GetPrjProp().pszPrjName = e.Label;
            dp = this.GetDevProp(e.Node);
  
            if(dp == null)
                return;
            // Renaming a device moves its folder to a sibling with the new name. For example
            // "C:\Work\Prj\Dev1" renamed to "Dev2" gives "C:\Work\Prj\Dev2".
            oldDirInfo = new DirectoryInfo(dp.Kartoteka);
            newName = string.Format("{0}\\{1}", oldDirInfo.Parent.FullName, e.Label);

            try
            {
                // The stored folder, the property pane and the item paths change only after the
                // move succeeds, so a failed move leaves all of them as they were.
                oldDirInfo.MoveTo(newName);
                dp.Kartoteka = newName;
                this.pNotify.Invoke(6, dp, null);
                this.pNotify.Invoke(5,
                                    string.Format(mres.GetString("CPrjTree_PropDev"),
                                                  e.Label), null);
                this.ModifyDeviceNameAction(e.Node, e.Node.Text, e.Label);
            }
            catch(Exception ee)
            {
                bMustSave--;
                e.CancelEdit = true;
                MessageBox.Show(ee.Message, 
                    mres.GetString("CPrjTree_ESToolInfo"),
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Brings the configurations and files of a renamed device in line with its moved folder.
        /// Each configuration folder is rebuilt from the project folder, the new name and the fixed
        /// subfolder. For a program, the .bin and .binx files named after the old device are
        /// deleted from the moved Program folder. File items whose path starts with the old device
        /// folder get the new one, and items of types 3 to 6 are deleted from disk and dropped from
        /// the tree. The result is false in all cases.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ModifyDeviceNameAction(
            TreeNode devNode,
            string oldDevName,
            string newDevName)
        {
            PRJ_PROP pp;
            CFG_ITEM_PROP cip;
            FileInfo fi;
            string s;
            CFG_PROP cp;
            IEnumerator enumerator2;
            TreeNode cfgNode;
            int typ;
            FileInfo file;
            string oldName;
            TreeNode item;
            IEnumerator enumerator = null;
            cfgNode = null;
            cp = null;
            pp = null;
            
            string restName;
            CFG_PROP_ES03CONFIG cd;
            CFG_PROP_ES12INPUTS cd2;
            CFG_PROP_PROGRAM cd3 = null;
            s = null;
            fi = null;
            cd2 = null;
            cd = null;
            enumerator2 = null;
            item = null;
            cip = null;
            oldName = null;
            restName = null;
            file = null;
            if(devNode == null)
                return false;
            enumerator = devNode.Nodes.GetEnumerator();
  
            while(enumerator.MoveNext())
            {
                cfgNode = enumerator.Current as TreeNode;
                cp = this.GetCfgProp(cfgNode);
                pp = this.GetPrjProp();
                typ = cp.iCfgType;
                switch(typ)
                {
                    case 1:
                        cd3 = cp.pCfgData as CFG_PROP_PROGRAM;
                        cd3.pszCfgDir = string.Format("{0}\\{1}\\Program", pp.pszPrjDir, newDevName);
                        // With project folder C:\P, old name Dev1 and new name Dev2, this deletes
                        // C:\P\Dev2\Program\Dev1.bin and then the same name with .binx.
                        // FileInfo.Delete does nothing when the file is absent.
                        s = string.Format("{0}\\{1}\\Program\\{2}.bin", pp.pszPrjDir, newDevName, oldDevName);
                        fi = null;
                        fi = new FileInfo(s);
                        fi.Delete();
                        s = Path.ChangeExtension(s, ".binx");
                        fi = new FileInfo(s);
                        fi.Delete();
                        break;
                    case 2:
                        cd2 = cp.pCfgData as CFG_PROP_ES12INPUTS;
                        cd2.pszCfgDir = string.Format("{0}\\{1}\\Wejscia", pp.pszPrjDir, newDevName);
                        break;
                    case 3:
                        cd = cp.pCfgData as CFG_PROP_ES03CONFIG;
                        cd.pszCfgDir = string.Format("{0}\\{1}\\Konfiguracja", pp.pszPrjDir, newDevName);
                        break;
                }
                enumerator2 = cfgNode.Nodes.GetEnumerator();
  
                while(enumerator2.MoveNext())
                {
                    item = enumerator2.Current as TreeNode;
                    cip = this.GetCfgItemProp(item);
                    oldName = string.Format(
                        "{0}\\{1}\\", 
                        pp.pszPrjDir, 
                        oldDevName);
                    // For C:\P\Dev1\Program\a.sch with old name Dev1 and new name Dev2, the prefix
                    // C:\P\Dev1\ is 10 characters long. The rest is Program\a.sch, and the new
                    // path is C:\P\Dev2\Program\a.sch. Replace swaps one character for one, so the
                    // length taken from the unnormalized prefix still fits the path.
                    int len = oldName.Length;
    
                    // A stored path may hold either separator, so both are compared alike.
                    if(0 == cip.pszFileName.Replace('/', '\\').IndexOf(oldName.Replace('/', '\\')))
                    {
                        restName = cip.pszFileName.Substring(len);
                        cip.pszFileName = string.Format("{0}\\{1}\\{2}", pp.pszPrjDir, newDevName, restName);
                    }
                    // Removing an item invalidates enumerator2, so the scan restarts from the
                    // first item. Kept items are checked again, but their paths already carry the
                    // new folder and no longer match the old prefix.
                    switch(cip.iItemType)
                    {
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                            file = null;
                            file = new FileInfo(cip.pszFileName);
                            file.Delete();
                            item.Remove();
                            enumerator2 = cfgNode.Nodes.GetEnumerator();
                            break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Fits the six items to the selected node, which a right click has just made the node
        /// under the cursor: 0 add (device, program or new file), 1 the second add (what it adds
        /// is kept in iCfg2Action, 0 where it does not apply), 2 delete, 3 rename, 4 set as
        /// default configuration, 5 open all schematics.
        /// </summary>
        private unsafe void context_BeforePopup(object sender, MenuPopupEventArgs e)
        {
            bool bVis1 = false, bEna1 = false, bVis2 = false, bEna2 = false;
            string s1 = null;
            string s2 = null;
            int nType = this.GetNodeType(null);
            DEV_PROP dp = this.GetDevProp(null);
            CFG_PROP cp = this.GetCfgProp(null);

            // Reset on every opening, so an action chosen for an earlier node cannot run for this
            // one.
            this.iCfg2Action = 0;
            switch (nType)
            {
                case 1:
                    bVis1 = bEna1 = true;
                    s1 = mres.GetString("CPrjTree_MenuAddDevice");
                    break;
                case 2:
                    // For a device, CheckCfgState fills the flags and captions of items 0 and 1.
                    // When item 1 is visible, type 10 devices get action 3 (ES03) and the rest,
                    // which can only be type 8 here, get action 2 (ES12 inputs).
                    this.CheckCfgState(dp.Sterownik, &bVis1, &bEna1, ref s1, &bVis2, &bEna2, ref s2);
                    if (bVis2)
                        this.iCfg2Action = (10 == dp.Sterownik) ? 3 : 2;
                    break;
                case 3:
                    // For a configuration, item 0 adds a new file and item 1 adds existing files,
                    // and both are always enabled. For a file item or no selection, items 0 and 1
                    // stay hidden.
                    bVis1 = bEna1 = bVis2 = bEna2 = true;
                    s1 = mres.GetString("CPrjTree_AddNewConfFile");
                    s2 = mres.GetString("CPrjTree_AddExistingConfFile");
                    this.iCfg2Action = 1;
                    break;
            }
            contextMenu.Items[0].Visible = bVis1;
            contextMenu.Items[0].Enabled = bEna1;
            contextMenu.Items[0].Text = s1;
            contextMenu.Items[1].Visible = bVis2;
            contextMenu.Items[1].Enabled = bEna2;
            contextMenu.Items[1].Text = s2;
            // The project root is never deleted, so its Delete item is shown disabled.
            contextMenu.Items[2].Visible = (nType > 0);
            contextMenu.Items[2].Enabled = (nType > 1);
            contextMenu.Items[3].Visible = (nType == 1 || nType == 2);
            contextMenu.Items[4].Visible = (nType == 3);
            // The configuration that is already active cannot be set as default again.
            contextMenu.Items[4].Enabled = (this.SelectedNode != this.activeCfg);
            // cp is non-null only when the selection is a configuration, so open all files appears
            // only on program configurations.
            contextMenu.Items[5].Visible = (cp != null && cp.iCfgType == 1);
        }

        /// <summary>
        /// Item 0 passes -1, so AddNodeByHand adds a device under the project, a program
        /// configuration under a device, or a new file under a configuration.
        /// </summary>
        public void AddNode_Activate(
            object sender, 
            EventArgs e)
        {
            AddNodeByHand(-1);
        }

        /// <summary>
        /// Actions 1 and 2 both pass 2, which AddNodeByHand reads as existing files under a
        /// configuration and as an ES12 inputs configuration under a device. Action 3 adds an ES03
        /// configuration, and action 0 does nothing.
        /// </summary>
        public void AddNode_Cfg2(
            object sender,
            EventArgs e)
        {
            switch(iCfg2Action)
            {
                case 1:
                    AddNodeByHand(2);
                    break;
                case 2:
                    AddNodeByHand(2);
                    break;
                case 3:
                    AddNodeByHand(3);
                    break;
            }
        }

        public void DelNode_Activate(
            object sender, 
            EventArgs e)
        {
            DeleteNodeAction();
        }

        public void RenameNode_Activate(
            object sender, 
            EventArgs e)
        {
            EditNodeAction();
        }

        /// <summary>
        /// Marks the selected configuration as default and counts a change, even when the selection
        /// was not a configuration.
        /// </summary>
        public void SetActiveCfg_Activate(
            object sender, 
            EventArgs e)
        {
            SetActiveCfgAction(null);
            bMustSave += 1;
            // The property pane shows the new default state.
            this.TreeView_AfterSelect(this, new TreeViewEventArgs(this.SelectedNode));
        }

        /// <summary>
        /// Collects the NODE_PROP objects of the selected configuration's type 1 items and hands
        /// the list to the host with code 28. The list is null when the selection is not a
        /// configuration or has a malformed child.
        /// </summary>
        public void OpenAllSchFiles_Activate(
            object sender, 
            EventArgs e)
        {
            ArrayList list = null;
            list = GetCfgFilesNodes(1);
            pNotify.Invoke(
                28, 
                list, 
                null);
        }

        /// <summary>
        /// Asks for a folder and a name, refuses a folder that already exists, then closes the
        /// current project, creates the folder and builds a new root. The project file is the
        /// folder plus the name and .esproj, so C:\Work\Alpha with name Alpha gives
        /// C:\Work\Alpha\Alpha.esproj. Nothing is written to that file until SaveProject runs. The
        /// result is true once the dialog is confirmed and the folder is new.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool NewProject()
        {
            NewPrjDlg npd = null;
            PRJ_PROP pp;
            StringBuilder stringBuilder = null;
            pp = null;
            stringBuilder = null;
            npd = new NewPrjDlg("c:", mres);
  
            if(npd != null && npd.ShowDialog() == DialogResult.OK)
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(npd.GetPrjDir());
  
                if(directoryInfo.Exists)
                {
                    MessageBox.Show(
                        mres.GetString("CPrjTree_PrjDirExist"), 
                        mres.GetString("Form1_Err"),
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Hand);
                    return false;
                }
                // The old tree is cleared only after the new folder has passed the existence
                // check, so a refused folder keeps the open project.
                CloseProject();
                directoryInfo.Create();
                pp = new PRJ_PROP();
                stringBuilder = new StringBuilder(npd.GetPrjDir());
                pp.pszPrjDir = stringBuilder.ToString();
                stringBuilder.AppendFormat("\\{0}.esproj", npd.GetPrjName());
                pp.pszPrjFile = stringBuilder.ToString();
                pp.pszPrjName = npd.GetPrjName();
                bool flag = this.CreateTreeRoot(pp);
                this.activeCfg = null;
                
                if(flag)
                    this.bMustSave++;
                bool flag2 = true;
                return flag2;
            }
            return false;
        }

        /// <summary>
        /// Builds the tree by reading the project XML as a stream of elements, each attached to the
        /// last one seen above it. Project creates the root, Device is added under it and becomes
        /// devNode, Configuration attaches to the latest device, and File attaches to the latest
        /// configuration. Unknown elements and attributes are skipped. Any exception, such as a
        /// malformed number or boolean, shows the read error and returns false, keeping the nodes
        /// built so far.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool OpenProject(string filename)
        {
            XmlTextReader xptr = null;
            DEV_PROP dp;
            CFG_PROP cp;
            PRJ_PROP pp;
            TreeNode nodeInProject;
            TreeNode devNode = null;
            nodeInProject = null;
            pp = null;
            dp = null;
            
            CFG_ITEM_PROP cip;
            string strBuf = null;
            int nElem;
            int nAttr;
            int nAttr2;
            int nAttr3;
            bool bOk;
            bool bExp;
            string msg;
            Uri xURI;
            Uri fURI;
            PRJ_PROP pp2 = null;
            cp = null;
            cip = null;
            fURI = null;
            xURI = null;
            msg = null;
            xptr = null;
            devNode = null;
            nodeInProject = null;
            try
            {
                xptr = new XmlTextReader(filename);
  
                if(xptr == null)
                    return false;
                // With no resolver, the reader does not fetch external entities or DTDs that the
                // file names.
                xptr.XmlResolver = null;
            
                while(xptr.Read())
                {
                    XmlNodeType nodeType = xptr.NodeType;
  
                    if(nodeType != XmlNodeType.Element)
                        continue;
                    nElem = this.GetElementType(xptr.Name);

                    switch(nElem)
                    {
                        case 1:
                            pp = new PRJ_PROP();
                            pp.pszPrjFile = filename;
                            pp.pszPrjDir = APLib.GetFilePath(filename);
              
                            while(xptr.MoveToNextAttribute())
                            {
                                if(this.GetAttributeType(1, xptr.Name) != 1)
                                    continue;
                                pp.pszPrjName = xptr.Value;
                            }
                            this.CreateTreeRoot(pp);
                            break;
                        case 2:
                            dp = new DEV_PROP();
                            strBuf = null;
  
                            while(xptr.MoveToNextAttribute())
                            {
                                nAttr = this.GetAttributeType(2, xptr.Name);
                                switch(nAttr)
                                {
                                    case 1:
                                        strBuf = xptr.Value;
                                        break;
                                    case 2:
                                        dp.Sterownik = Convert.ToInt32(xptr.Value);
                                        break;
                                    case 3:
                                        dp.Protokol = Convert.ToInt32(xptr.Value);
                                        break;
                                    case 4:
                                        dp.Adres = Convert.ToInt32(xptr.Value);
                                        break;
                                    case 5:
                                        dp.pszComParams = xptr.Value;
                                        break;
                                    case 6:
                                        dp.pszLastCommPort = xptr.Value;
                                        break;
                                }
                            }
                            pp2 = this.GetPrjProp();
                            // The device folder is always the project folder plus the name
                            // attribute; no stored folder path is read.
                            dp.pszDevDir = string.Format("{0}\\{1}", pp2.pszPrjDir, strBuf);
                            devNode = this.AddDev(strBuf, dp, false);
                            break;
                        case 3:
                            cp = new CFG_PROP();
                            bOk = false;
                            // newproc defaults to true when the attribute is missing, and active
                            // defaults to false.
                            bExp = true;
                            while(xptr.MoveToNextAttribute())
                            {
                                nAttr2 = this.GetAttributeType(3, xptr.Name);
                                switch(nAttr2)
                                {
                                    case 1:
                                        cp.iCfgType = Convert.ToInt32(xptr.Value);
                                        break;
                                    case 2:
                                        bOk = Convert.ToBoolean(xptr.Value);
                                        break;
                                    case 3:
                                        bExp = Convert.ToBoolean(xptr.Value);
                                        break;
                                }
                            }
                            // An unknown configuration type adds no node, and nodeInProject keeps
                            // the previous configuration, so the files that follow attach there.
                            switch(cp.iCfgType)
                            {
                                case 1:
                                    nodeInProject = this.AddCfg_Program(cp, devNode, false, bOk, bExp);
                                    break;
                                case 2:
                                    nodeInProject = this.AddCfg_ES12Inputs(cp, devNode, false, bOk);
                                    break;
                                case 3:
                                    nodeInProject = this.AddCfg_ES03Config(cp, devNode, false, bOk);
                                    break;
                            }
                            break;
                        case 4:
                            cip = new CFG_ITEM_PROP();
 
                            while(xptr.MoveToNextAttribute())
                            {
                                nAttr3 = this.GetAttributeType(4, xptr.Name);
                                switch(nAttr3)
                                {
                                    case 1:
                                        cip.iItemType = Convert.ToInt32(xptr.Value);
                                        break;
                                    case 2:
                                        // Paths are stored relative to the project file and
                                        // resolved against its URI. C:\P\A.esproj with path
                                        // Dev1/Program/x.sch gives C:\P\Dev1\Program\x.sch.
                                        fURI = new Uri(filename);
                                        xURI = new Uri(fURI, xptr.Value);
                                        cip.pszFileName = xURI.LocalPath;
                                        break;
                                }
                            }
                            // When no configuration has been read yet, AddCfgItem falls back to
                            // the selected node.
                            AddCfgItem(cip, nodeInProject);
                            break;
                    }
                }
            }
            catch(Exception)
            {
                msg = mres.GetString("CPrjTree_PrjReadingErr");
                MessageBox.Show(
                    msg, 
                    mres.GetString("Form1_Err"), 
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);

                if (xptr != null)
                    xptr.Close();
                return false;
            }
            finally
            {
                if(xptr != null)
                    xptr.Close();
            }
            return true;
        }

        /// <summary>
        /// Restores expanded and collapsed states from a file that SaveLayout wrote. Devices and
        /// configurations are matched by position, not by search: the n-th Device element applies
        /// to the n-th device node and must carry its name and type. Each Configuration element
        /// applies to the next child of the current device and must carry its type. A different
        /// project name, an extra element or a mismatch returns false, keeping the states applied
        /// so far. A project must be loaded, since Nodes[0] is read first.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool LoadLayout(string filename)
        {
            XmlTextReader xptr = null;
            TreeNode cfgNode;
            bool bExp;
            TreeNode rootNode;
            TreeNode devNode;
            int nElem;
            int nAttr;
            int nAttr2;
            int nAttr3;
            int devIndex;
            int devCount;
            int cfgIndex = 0;
            int cfgCount = 0;
            bool errorFlag;
            int item;
            int index;
            CFG_PROP cp;
            DEV_PROP dp;
            PRJ_PROP pp;

            cp = null;
            dp = null;
            pp = null;
            xptr = null;
            rootNode = this.Nodes[0];
            devNode = null;
            cfgNode = null;
            devCount = rootNode.Nodes.Count;
            devIndex = 0;
            try
            {
                xptr = new XmlTextReader(filename);
                
                if(xptr == null)
                {
                    return false;
                }
                xptr.XmlResolver = null;
                while(xptr.Read())
                {
                    XmlNodeType nodeType = xptr.NodeType;

                    if(nodeType != XmlNodeType.Element)
                        continue;
                    nElem = this.GetElementType(xptr.Name);

                    switch(nElem)
                    {
                        case 1:
                            pp = this.GetPrjProp();

                            while(xptr.MoveToNextAttribute())
                            {
                                nAttr = this.GetLayoutAttributeType(1, xptr.Name);
                                switch(nAttr)
                                {
                                    case 1:
                                        if(0 != string.Compare(pp.pszPrjName, Convert.ToString(xptr.Value)))
                                        {
                                            xptr.Close();
                                            return false;
                                        }
                                        break;
                                    case 2:
                                        // Convert.ToBoolean accepts the True and False text that
                                        // SaveLayout writes.
                                        bExp = Convert.ToBoolean(xptr.Value);

                                        if(bExp)
                                            rootNode.Expand();
                                        else
                                            rootNode.Collapse();
                                        break;
                                }
                            }
                            break;
                        case 2:
                            if(devIndex >= devCount)
                            {
                                xptr.Close();
                                return false;
                            }
                            index = devIndex;
                            devIndex = devIndex + 1;
                            devNode = rootNode.Nodes[index];
                            dp = this.GetDevProp(devNode);
                            errorFlag = false;
                            cfgCount = devNode.Nodes.Count;
                            cfgIndex = 0;
                            
                            while(xptr.MoveToNextAttribute())
                            {
                                nAttr2 = this.GetLayoutAttributeType(2, xptr.Name);
                                switch(nAttr2)
                                {
                                    case 1:
                                        if(0 != string.Compare(devNode.Text, Convert.ToString(xptr.Value)))
                                            errorFlag = true;
                                        break;
                                    case 2:
                                        if(dp.Sterownik != Convert.ToInt32(xptr.Value))
                                            errorFlag = true;
                                        break;
                                    case 3:
                                        bExp = Convert.ToBoolean(xptr.Value);

                                        if(bExp)
                                            devNode.Expand();
                                        else
                                            devNode.Collapse();
                                        break;
                                }
                                // The check runs after each attribute, so a mismatch stops the
                                // load before any later expanded attribute is applied.
                                if(!errorFlag)
                                    continue;
                                xptr.Close();
                                return false;
                            }
                            break;
                        case 3:
                            if(cfgIndex >= cfgCount)
                            {
                                xptr.Close();
                                return false;
                            }
                            item = cfgIndex;
                            cfgIndex = cfgIndex + 1;
                            cfgNode = devNode.Nodes[item];
                            cp = this.GetCfgProp(cfgNode);
                            
                            while(xptr.MoveToNextAttribute())
                            {
                                nAttr3 = this.GetLayoutAttributeType(3, xptr.Name);
                                switch(nAttr3)
                                {
                                    case 1:
                                        if(cp.iCfgType != Convert.ToInt32(xptr.Value))
                                        {
                                            xptr.Close();
                                            return false;
                                        }
                                        break;
                                    case 2:
                                        bExp = Convert.ToBoolean(xptr.Value);

                                        if(bExp)
                                            cfgNode.Expand();
                                        else
                                            cfgNode.Collapse();
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
            catch(Exception)
            {
                if(xptr != null)
                    xptr.Close();
                bool flag2 = false;
                return flag2;
            }
            finally
            {
                if(xptr != null)
                    xptr.Close();
            }
            return true;
        }

        /// <summary>
        /// Maps element names to levels 1 to 4, matching iNodeType. The comparison is
        /// case-sensitive, and any other name gives -1, which both readers ignore.
        /// </summary>
        private int GetElementType(string name)
        {
            if(0 == string.Compare(name, "Project"))
                return 1;

            if(0 == string.Compare(name, "Device"))
                return 2;

            if(0 == string.Compare(name, "Configuration"))
                return 3;

            if(0 == string.Compare(name, "File"))
                return 4;
            return -1;
        }

        /// <summary>
        /// Maps project file attribute names to codes per level. Level 1: name is 1. Level 2: name,
        /// type, protocol, netaddr, params and lastport are 1 to 6. Level 3: type, active and
        /// newproc are 1 to 3. Level 4: type and path are 1 and 2. nodeType is shifted down by one
        /// so the switch starts at 0; unknown names give -1.
        /// </summary>
        private int GetAttributeType(int nodeType, string name)
        {
            int num = nodeType;
            num -= 1;
            switch(num)
            {
                case 0:
                    if(0 == string.Compare(name, "name"))
                        return 1;
                    break;
                case 1:
                    if(0 == string.Compare(name, "name"))
                        return 1;

                    if(0 == string.Compare(name, "type"))
                        return 2;

                    if(0 == string.Compare(name, "protocol"))
                        return 3;

                    if(0 == string.Compare(name, "netaddr"))
                        return 4;

                    if(0 == string.Compare(name, "params"))
                        return 5;

                    if(0 == string.Compare(name, "lastport"))
                        return 6;
                    break;
                case 2:
                    if(0 == string.Compare(name, "type"))
                        return 1;

                    if(0 == string.Compare(name, "active"))
                        return 2;

                    if(0 == string.Compare(name, "newproc"))
                        return 3;
                    break;
                case 3:
                    if(0 == string.Compare(name, "type"))
                        return 1;

                    if(0 == string.Compare(name, "path"))
                        return 2;
                    break;
            }
            return -1;
        }

        /// <summary>
        /// Layout attribute codes for levels 1 to 3: project name and expanded; device name, type
        /// and expanded; configuration type and expanded. Files have no layout entry, and unknown
        /// names give -1.
        /// </summary>
        private int GetLayoutAttributeType(int nodeType, string name)
        {
            int num = nodeType;

            switch(num)
            {
                case 1:
                    if(0 == string.Compare(name, "name"))
                        return 1;

                    if(0 == string.Compare(name, "expanded"))
                        return 2;
                    break;
                case 2:
                    if(0 == string.Compare(name, "name"))
                        return 1;

                    if(0 == string.Compare(name, "type"))
                        return 2;

                    if(0 == string.Compare(name, "expanded"))
                        return 3;
                    break;
                case 3:
                    if(0 == string.Compare(name, "type"))
                        return 1;

                    if(0 == string.Compare(name, "expanded"))
                        return 2;
                    break;
            }
            return -1;
        }
        /// <summary>
        /// Adds a trailing separator to a directory path whose attributes equal Directory, so Uri
        /// treats it as a folder. Other paths are returned as they are.
        /// </summary>
        private string getFullName(FileSystemInfo path)
        {
            string fName = null;
            fName = path.FullName;
            if ((path.Attributes == FileAttributes.Directory) && (fName[(fName.Length - 1)] != Path.DirectorySeparatorChar))
            {
                fName = fName + Path.DirectorySeparatorChar;
            }
            string str = fName;
            return str;
        }

        /// <summary>
        /// Returns path2 relative to path1 as URI text with escapes undone. Because a file base
        /// refers to its folder, C:\P\A.esproj and C:\P\Dev1\Program\x.sch give Dev1/Program/x.sch
        /// with forward slashes, which OpenProject resolves back. Null arguments throw
        /// ArgumentNullException.
        /// </summary>
        public string GetRelativePath(FileSystemInfo path1, FileSystemInfo path2)
        {
            Uri uriP1;
            Uri uriP2;
            string fpath;
            string path1_FN = null;
            fpath = null;
            uriP2 = null;
            uriP1 = null;
            Uri rUri;
            if (path1 == null)
            {
                throw new ArgumentNullException("path1");
            }
            if (path2 == null)
            {
                throw new ArgumentNullException("path2");
            }
            path1_FN = getFullName(path1);
            fpath = getFullName(path2);
            uriP2 = new Uri(path1_FN);
            uriP1 = new Uri(fpath);
            rUri = uriP2.MakeRelativeUri(uriP1);
            string relPath = Uri.UnescapeDataString(rUri.OriginalString);
            return relPath;
        }

        /// <summary>
        /// Writes the whole tree to the project's own file, pp.pszPrjFile, using the element and
        /// attribute names OpenProject reads: one Device per device node, one Configuration per
        /// child and one File per item. Booleans are written as True or False, and file paths
        /// relative to the project file. Success resets bMustSave. Any exception shows the write
        /// error and returns false with the counter kept.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SaveProject()
        {
            XmlTextWriter xw;
            StringBuilder stringBuilder;
            NODE_PROP cd;
            CFG_PROP cp;
            DEV_PROP dp;
            TreeNode nodeProj;
            TreeNode nodeDev = null;
            nodeProj = null;
            TreeNode nodeCfg = null;
            int l;
            int l2;
            int l3;
            int nType;
            CFG_ITEM_PROP cip;
            PRJ_PROP pp;
            bool bRes;
            CFG_PROP_PROGRAM cd2;
            TreeNode itemNode = null;
            cd = null;
            pp = null;
            dp = null;
            cp = null;
            cip = null;
            stringBuilder = null;
            xw = null;
            cd2 = null;
            string relPath;
            CFG_PROP_ES03CONFIG cd3;
            CFG_PROP_ES12INPUTS cd4 = null;
            cd3 = null;
            relPath = null;
            if(this.treeEmpty)
            {
                return false;
            }
            nodeDev = null;
            nodeProj = null;
            nodeCfg = null;
            itemNode = null;
            cd = null;
            pp = null;
            dp = null;
            cp = null;
            cip = null;
            stringBuilder = new StringBuilder();
            try
            {
                nodeProj = this.Nodes[0];
                cd = nodeProj.Tag as NODE_PROP;
                pp = cd.pNodeData as PRJ_PROP;
                xw = new XmlTextWriter(pp.pszPrjFile, null);
                xw.Formatting = Formatting.Indented;
                xw.WriteStartDocument();
                xw.WriteStartElement("Project");
                // The project name saved is the root's current caption, which a rename may have
                // changed.
                xw.WriteAttributeString("name", nodeProj.Text);
                
                for(l = 0; l < nodeProj.Nodes.Count; l = l + 1)
                {
                    xw.WriteStartElement("Device");
                    nodeDev = nodeProj.Nodes[l];
                    cd = nodeDev.Tag as NODE_PROP;
                    dp = cd.pNodeData as DEV_PROP;
                    xw.WriteAttributeString("name", nodeDev.Text);
                    stringBuilder.Remove(0, stringBuilder.Length);
                    stringBuilder.AppendFormat("{0}", dp.Sterownik);
                    xw.WriteAttributeString("type", stringBuilder.ToString());
                    stringBuilder.Remove(0, stringBuilder.Length);
                    stringBuilder.AppendFormat("{0}", dp.Protokol);
                    xw.WriteAttributeString("protocol", stringBuilder.ToString());
                    stringBuilder.Remove(0, stringBuilder.Length);
                    stringBuilder.AppendFormat("{0}", dp.Adres);
                    xw.WriteAttributeString("netaddr", stringBuilder.ToString());
                    xw.WriteAttributeString("params", dp.Parametry);
                    xw.WriteAttributeString("lastport", dp.pszLastCommPort);
                    
                    for(l2 = 0; l2 < nodeDev.Nodes.Count; l2 = l2 + 1)
                    {
                        xw.WriteStartElement("Configuration");
                        nodeCfg = nodeDev.Nodes[l2];
                        cd = nodeCfg.Tag as NODE_PROP;
                        cp = cd.pNodeData as CFG_PROP;
                        stringBuilder.Remove(0, stringBuilder.Length);
                        stringBuilder.AppendFormat("{0}", cp.iCfgType);
                        xw.WriteAttributeString("type", stringBuilder.ToString());
                        nType = cp.iCfgType;
                        switch(nType)
                        {
                            case 1:
                                cd2 = GetCfgData_Program(cp);
                                xw.WriteAttributeString("active", Convert.ToString(cd2.bActiveCfg));
                                xw.WriteAttributeString("newproc", Convert.ToString(cd2.bUseNewProc));
                                break;
                            case 2:
                                cd4 = GetCfgData_ES12Inputs(cp);
                                xw.WriteAttributeString("active", Convert.ToString(cd4.bActiveCfg));
                                break;
                            case 3:
                                cd3 = GetCfgData_ES03Config(cp);
                                xw.WriteAttributeString("active", Convert.ToString(cd3.bActiveCfg));
                                break;
                        }
                        
                        for(l3 = 0; l3 < nodeCfg.Nodes.Count; l3 = l3 + 1)
                        {
                            xw.WriteStartElement("File");
                            itemNode = nodeCfg.Nodes[l3];
                            cd = itemNode.Tag as NODE_PROP;
                            cip = cd.pNodeData as CFG_ITEM_PROP;
                            stringBuilder.Remove(0, stringBuilder.Length);
                            stringBuilder.AppendFormat("{0}", cip.iItemType);
                            xw.WriteAttributeString("type", stringBuilder.ToString());
                            // Each item path is made relative to the project file, and OpenProject
                            // rebuilds the absolute path from it.
                            relPath = GetRelativePath(new FileInfo(pp.pszPrjFile), new FileInfo(cip.pszFileName));
                            xw.WriteAttributeString("path", relPath);
                            xw.WriteEndElement();
                        }
                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();
                }
                xw.WriteEndElement();
                xw.Flush();
                xw.Close();
                this.bMustSave = 0;
                bRes = true;
            }
            catch(Exception)
            {
                string msg = mres.GetString("CPrjTree_PrjWritingErr");
                MessageBox.Show(
                    msg, 
                    mres.GetString("Form1_Err"), 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Hand);
                return false;
            }
            return bRes;
        }

        /// <summary>
        /// Writes only the names, types and expanded flags of the project, devices and
        /// configurations to fname, in tree order. LoadLayout later walks the tree in the same
        /// order, so it succeeds only while the tree holds the same devices and configurations in
        /// the same sequence. Files are not recorded. On failure the writer is closed and false is
        /// returned.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SaveLayout(string fname)
        {
            XmlTextWriter xw;
            StringBuilder stringBuilder;
            NODE_PROP cd;
            CFG_PROP cp;
            DEV_PROP dp;
            TreeNode nodeProj;
            TreeNode nodeDev = null;
            nodeProj = null;
            TreeNode nodeCfg = null;
            int l;
            int l2;
            bool bRes;
            PRJ_PROP pp;
            nodeDev = null;
            cd = null;
            pp = null;
            dp = null;
            cp = null;
            stringBuilder = null;
            xw = null;
            if(this.treeEmpty)
            {
                return false;
            }
            nodeProj = null;
            nodeDev = null;
            nodeCfg = null;
            cd = null;
            pp = null;
            dp = null;
            cp = null;
            stringBuilder = new StringBuilder();
            
            try
            {
                nodeProj = this.Nodes[0];
                cd = nodeProj.Tag as NODE_PROP;
                pp = cd.pNodeData as PRJ_PROP;
                xw = new XmlTextWriter(fname, null);
                xw.Formatting = Formatting.Indented;
                xw.WriteStartDocument();
                xw.WriteStartElement("Project");
                xw.WriteAttributeString("name", nodeProj.Text);
                xw.WriteAttributeString("expanded", Convert.ToString(nodeProj.IsExpanded));

                for(l = 0; l < nodeProj.Nodes.Count; l = l + 1)
                {
                    xw.WriteStartElement("Device");
                    nodeDev = nodeProj.Nodes[l];
                    cd = nodeDev.Tag as NODE_PROP;
                    dp = cd.pNodeData as DEV_PROP;
                    xw.WriteAttributeString("name", nodeDev.Text);
                    stringBuilder.Remove(0, stringBuilder.Length);
                    stringBuilder.AppendFormat("{0}", dp.Sterownik);
                    xw.WriteAttributeString("type", stringBuilder.ToString());
                    xw.WriteAttributeString("expanded", Convert.ToString(nodeDev.IsExpanded));
                    
                    for(l2 = 0; l2 < nodeDev.Nodes.Count; l2 = l2 + 1)
                    {
                        xw.WriteStartElement("Configuration");
                        nodeCfg = nodeDev.Nodes[l2];
                        cd = nodeCfg.Tag as NODE_PROP;
                        cp = cd.pNodeData as CFG_PROP;
                        stringBuilder.Remove(0, stringBuilder.Length);
                        stringBuilder.AppendFormat("{0}", cp.iCfgType);
                        xw.WriteAttributeString("type", stringBuilder.ToString());
                        xw.WriteAttributeString("expanded", Convert.ToString(nodeCfg.IsExpanded));
                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();
                }
                xw.WriteEndElement();
                xw.Flush();
                xw.Close();
                bRes = true;
            }
            catch(Exception)
            {
                if(xw != null)
                    xw.Close();
                bool flag3 = false;
                return flag3;
            }
            return bRes;
        }

        /// <summary>
        /// Returns the NODE_PROP objects, not file names, of the selected configuration's items of
        /// one type. It returns null when the selection is not a configuration, or when any child
        /// is not a proper file item, even if matching items came before it.
        /// </summary>
        public ArrayList GetCfgFilesNodes(int iItemType)
        {
            NODE_PROP cd;
            CFG_ITEM_PROP cip;
            TreeNode itemNode;
            IEnumerator enumerator = null;
            ArrayList list2 = null;
            enumerator = null;
            itemNode = null;
            cd = null;
            cip = null;

            if(this.GetNodeType(this.SelectedNode) != 3)
            {
                return null;
            }
            list2 = new ArrayList();
            enumerator = this.SelectedNode.Nodes.GetEnumerator();
            while(enumerator.MoveNext())
            {
                itemNode = enumerator.Current as TreeNode;
                
                if(itemNode == null)
                {
                    return null;
                }
                cd = itemNode.Tag as NODE_PROP;
                
                if(cd == null)
                {
                    return null;
                }
                cip = cd.pNodeData as CFG_ITEM_PROP;
                
                if(cip == null)
                {
                    return null;
                }
                
                if(cip.iItemType == iItemType)
                    list2.Add(cd);
            }
            return list2;
        }

        /// <summary>
        /// Same walk over the active configuration, but it collects the file name strings of
        /// matching items. It returns null when none is active or a child is malformed, and an
        /// empty list when nothing matches.
        /// </summary>
        public ArrayList GetActiveCfgFiles(int iItemType)
        {
            IEnumerator enumerator = null;
            CFG_ITEM_PROP cip;
            NODE_PROP cd;
            TreeNode itemNode;
            enumerator = null;
            itemNode = null;

            if(this.activeCfg == null)
            {
                return null;
            }
            ArrayList list2 = new ArrayList();
            enumerator = this.activeCfg.Nodes.GetEnumerator();
            while(enumerator.MoveNext())
            {
                itemNode = enumerator.Current as TreeNode;
                
                if(itemNode == null)
                {
                    return null;
                }
                cd = itemNode.Tag as NODE_PROP;
                
                if(cd == null)
                {
                    return null;
                }
                cip = cd.pNodeData as CFG_ITEM_PROP;
                
                if(cip == null)
                {
                    return null;
                }
                
                if(cip.iItemType == iItemType)
                    list2.Add(cip.pszFileName);
            }
            return list2;
        }

        /// <summary>
        /// Returns the folder of the active configuration for program and ES12 inputs types. ES03
        /// configurations, or no active configuration, give null.
        /// </summary>
        public string GetActiveCfgDir()
        {
            CFG_PROP cp = null;
            CFG_PROP_ES12INPUTS cd;
            CFG_PROP_PROGRAM cd2 = null;
            cd = null;

            if(this.activeCfg == null)
            {
                return null;
            }
            cp = this.GetCfgProp(this.activeCfg);

            if(cp == null)
            {
                return null;
            }
            switch(cp.iCfgType)
            {
                case 1:
                    cd2 = this.GetCfgData_Program(cp);

                    if(cd2 != null)
                    {
                        return cd2.pszCfgDir;
                    }
                    break;
                case 2:
                    cd = this.GetCfgData_ES12Inputs(cp);

                    if(cd != null)
                    {
                        return cd.pszCfgDir;
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// True when no configuration is active; otherwise the active program configuration's
        /// bUseNewProc.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetActiveCfgNewProc()
        {
            CFG_PROP cp = null;
            CFG_PROP_PROGRAM cd = null;
            if(activeCfg == null)
            {
                return true;
            }
            cp = this.GetCfgProp(this.activeCfg);
            
            if(cp == null)
            {
                return true;
            }
            cd = GetCfgData_Program(cp);
            return cd.bUseNewProc;
        }

        /// <summary>
        /// Returns the same localized caption the AddCfg methods gave the node, chosen by iCfgType.
        /// </summary>
        public string GetActiveCfgName()
        {
            CFG_PROP cp = null;
            cp = null;
            if(this.activeCfg == null)
            {
                return null;
            }
            cp = this.GetCfgProp(this.activeCfg);

            if(cp == null)
            {
                return null;
            }
            switch(cp.iCfgType)
            {
                case 1:
                    return mres.GetString("CPrjTree_Program");
                case 2:
                    return mres.GetString("CPrjTree_Inputs");
                case 3:
                    return mres.GetString("CPrjTree_Configuration");
            }
            return null;
        }

        /// <summary>
        /// 0 when no configuration is active, otherwise its iCfgType.
        /// </summary>
        public int GetActiveCfgType()
        {
            CFG_PROP cp = null;
            if(activeCfg == null)
            {
                return 0;
            }
            cp = this.GetCfgProp(this.activeCfg);
            
            if(cp == null)
            {
                return 0;
            }
            return cp.iCfgType;
        }

        /// <summary>
        /// The device is the active configuration's parent, and its DEV_PROP is null when no
        /// configuration is active.
        /// </summary>
        public DEV_PROP GetActiveCfgDevProp()
        {
            DEV_PROP dp;
            TreeNode devNode = null;
            dp = null;
            
            if(this.activeCfg == null)
            {
                dp = null;
            }
            else
            {
                devNode = this.activeCfg.Parent;
                dp = this.GetDevProp(devNode);
            }
            return dp;
        }

        /// <summary>
        /// Sterownik of the device holding the active configuration, or -1 when there is none.
        /// </summary>
        public int GetActiveCfgDev()
        {
            TreeNode devNode = null;
            DEV_PROP dp;
            dp = null;
            
            if(this.activeCfg == null)
            {
                return -1;
            }
            devNode = this.activeCfg.Parent;
            dp = this.GetDevProp(devNode);
            
            if(dp == null)
            {
                return -1;
            }
            return dp.Sterownik;
        }

        /// <summary>
        /// Caption of the device holding the active configuration, or null.
        /// </summary>
        public string GetActiveCfgDevName()
        {
            TreeNode devNode = null;
            devNode = null;
            
            if(this.activeCfg == null)
            {
                return null;
            }
            devNode = this.activeCfg.Parent;
            
            if(devNode == null)
            {
                return null;
            }
            return devNode.Text;
        }

        /// <summary>
        /// Returns null when no project is loaded.
        /// </summary>
        public PRJ_PROP GetPrjProp()
        {
            NODE_PROP cd;
            TreeNode treeNode = null;
            cd = null;

            PRJ_PROP pRJ_PROP;
            if (this.treeEmpty)
                return null;
            // While a project is open, the root is always Nodes[0].
            treeNode = this.Nodes[0];
            cd = treeNode.Tag as NODE_PROP;
            if (cd == null)
            {
                pRJ_PROP = null;
            }
            else
            {
                pRJ_PROP = cd.pNodeData as PRJ_PROP;
            }
            return pRJ_PROP;
        }

        /// <summary>
        /// Reads the DEV_PROP of the given node, or of the selection when it is null. Any node that
        /// is not a device gives null, so callers may pass a node of any level.
        /// </summary>
        private DEV_PROP GetDevProp(TreeNode devnode)
        {
            TreeNode newNode = null;
            NODE_PROP cd = null;
            newNode = null;
            
            DEV_PROP dEV_PROP;

            if(devnode == null)
            {
                newNode = this.SelectedNode;
            }
            else
            {
                newNode = devnode;
            }
            
            if(newNode == null)
            {
                dEV_PROP = null;
            }
            else
            {
                cd = newNode.Tag as NODE_PROP;

                if(cd == null || cd.iNodeType != 2)
                {
                    dEV_PROP = null;
                }
                else
                {
                    dEV_PROP = cd.pNodeData as DEV_PROP;
                }
            }
            return dEV_PROP;
        }

        /// <summary>
        /// Same rule for configurations: a CFG_PROP comes only from a level 3 node, the selection
        /// standing in for null.
        /// </summary>
        private CFG_PROP GetCfgProp(TreeNode cfgnode)
        {
            TreeNode newNode = null;
            NODE_PROP cd = null;
            newNode = null;
            
            CFG_PROP cFG_PROP;
            
            if(cfgnode == null)
            {
                newNode = this.SelectedNode;
            }
            else
            {
                newNode = cfgnode;
            }
            
            if(newNode == null)
            {
                cFG_PROP = null;
            }
            else
            {
                cd = newNode.Tag as NODE_PROP;

                if(cd == null || cd.iNodeType != 3)
                {
                    cFG_PROP = null;
                }
                else
                {
                    cFG_PROP = cd.pNodeData as CFG_PROP;
                }
            }
            return cFG_PROP;
        }

        /// <summary>
        /// Unlike the two lookups above, a null node gives null instead of falling back to the
        /// selection.
        /// </summary>
        public CFG_ITEM_PROP GetCfgItemProp(TreeNode itemnode)
        {
            NODE_PROP cd = null;
            CFG_ITEM_PROP cFG_ITEM_PROP;

            if(itemnode == null)
            {
                cFG_ITEM_PROP = null;
            }
            else
            {
                cd = itemnode.Tag as NODE_PROP;

                if(cd == null || cd.iNodeType != 4)
                {
                    cFG_ITEM_PROP = null;
                }
                else
                {
                    cFG_ITEM_PROP = cd.pNodeData as CFG_ITEM_PROP;
                }
            }
            return cFG_ITEM_PROP;
        }

        /// <summary>
        /// Returns the Plik property for a level 4 NODE_PROP, such as those GetCfgFilesNodes lists,
        /// and null otherwise.
        /// </summary>
        public string GetCfgItemFileName(NODE_PROP node)
        {
            CFG_ITEM_PROP cip = null;
            string s;

            if(node == null || node.iNodeType != 4)
            {
                s = null;
            }
            else
            {
                cip = node.pNodeData as CFG_ITEM_PROP;

                if(cip == null)
                {
                    s = null;
                }
                else
                {
                    s = cip.Plik;
                }
            }
            return s;
        }

        /// <summary>
        /// Reports through bNew the new processing flag of the program configuration that holds a
        /// file item. It returns false and leaves bNew untouched when the node is not a file or its
        /// parent is not a program configuration.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetComponentsType(TreeNode node, bool* bNew)
        {
            CFG_PROP_PROGRAM cd;
            CFG_PROP cp = null;
            cd = null;

            if(GetNodeType(node) != 4)
            {
                return false;
            }
            cp = this.GetCfgProp(node.Parent);

            if(cp == null)
            {
                return false;
            }
            cd = GetCfgData_Program(cp);
            
            if(cd == null)
            {
                return false;
            }
            *bNew = cd.bUseNewProc;
            return true;
        }

        /// <summary>
        /// Finds the type converter attached to DEV_PROP's Sterownik property through
        /// TypeDescriptor and calls its Init. Type.GetType with a namespace-qualified name searches
        /// this assembly.
        /// </summary>
        public void Update_DEV_PROP_TypeConverter()
        {
            Type devPropType = Type.GetType("ESTool.DEV_PROP");
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(devPropType);
            PropertyDescriptor prop = props.Find("Sterownik", false);
            DevTypesConverter converter = prop.Converter as DevTypesConverter;
            converter.Init();
        }

        /// <summary>
        /// Marks the Escape character as handled so the key press goes no further.
        /// </summary>
        private void OnKeyPress(
            object sender, 
            KeyPressEventArgs e)
        {
            if(e.KeyChar != '\x001b')
                return;
            e.Handled = true;
        }

        /// <summary>
        /// Colours the selected node. With bSet, it gets light blue when it is the active
        /// configuration or that configuration's device, and the default background otherwise.
        /// Without bSet, the same two cases get the paler blue 211, 234, 241 and light gray.
        /// </summary>
        private void FocusAction([MarshalAs(UnmanagedType.U1)] bool bSet)
        {
            TreeNode curNode = null;
            curNode = this.SelectedNode;
            
            if(curNode == null)
                return;
            bool aCfg = false;

            if(activeCfg != null)
            {
                if(curNode == activeCfg)
                    aCfg = true;
                else if(curNode == activeCfg.Parent)
                    aCfg = true;
            }

            if(bSet)
            {
                if(aCfg)
                    curNode.BackColor = Color.LightBlue;
                else
                    curNode.BackColor = colNodeDefBk;
            }
            else
            {
                if(aCfg)
                    curNode.BackColor = Color.FromArgb(211, 234, 241);
                else
                    curNode.BackColor = Color.LightGray;
            }
        }

        /// <summary>
        /// Acts only on device nodes. It sends message 4367 to the tree and, when the reply is a
        /// nonzero handle, sends message 197 with 14 to that window.
        /// </summary>
        private void OnBeforeLabelEdit(
            object sender, 
            NodeLabelEditEventArgs e)
        {
            if(GetNodeType(e.Node) != 2)
                return;
            int pEditor = Module1.SendMessage(this.Handle, 4367, 0, 0);

            if(pEditor != 0)
            {
                Module1.SendMessage(new IntPtr(pEditor), 197, 14, 0);
            }
        }
	}
}
