// A small stand-in, built on Windows Forms, for the menu and toolbar part (TD.SandBar) of the
// TD.SandDock / TD.SandBar docking and menu library, which is commercial and not served.
// Written from the program's callers only: bars are ToolStrip/MenuStrip/StatusStrip controls whose
// entries are built from the SandBar items; a renderer's colour scheme becomes the strip colours.
namespace TD.SandBar
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Palette = TD.SandDock.Rendering.Palette;

	/// <summary>Items of a bar or of a menu; every change rebuilds the owner's entries.</summary>
	public class ToolbarItemBaseCollection : Collection<ToolbarItemBase>
	{
		private readonly Action changed;
		internal ToolbarItemBaseCollection(Action changed) { this.changed = changed; }
		public void AddRange(ToolbarItemBase[] items)
		{
			foreach (ToolbarItemBase i in items) Items.Add(i);
			changed();
		}
		protected override void InsertItem(int index, ToolbarItemBase item) { base.InsertItem(index, item); changed(); }
		protected override void RemoveItem(int index) { base.RemoveItem(index); changed(); }
		protected override void SetItem(int index, ToolbarItemBase item) { base.SetItem(index, item); changed(); }
		protected override void ClearItems() { base.ClearItems(); changed(); }

		/// <summary>Puts the entries of these items into a strip or drop-down; BeginGroup on a visible item
		/// after another visible one adds a separator.</summary>
		internal void Fill(ToolStripItemCollection target, object owner)
		{
			target.Clear();
			bool shown = false;
			for (int k = 0; k < Count; k++)
			{
				ToolbarItemBase it = this[k];
				if (it is ContextMenuBarItem) { it.owner = owner; continue; }
				if (shown && it.BeginGroup && it.Visible) target.Add(new ToolStripSeparator());
				shown |= it.Visible;
				it.owner = owner;
				target.Add(it.View);
			}
		}
	}

	public abstract class ToolbarItemBase : Component
	{
		private string text = "", toolTip = "";
		private bool enabled = true, visible = true, beginGroup;
		private Icon icon;
		private Font font;
		private ToolStripItem view;
		private ToolbarItemBaseCollection items;
		internal object owner;

		public event EventHandler Activate;

		public string Text { get { return text; } set { text = value ?? ""; Sync(); } }
		public string ToolTipText { get { return toolTip; } set { toolTip = value ?? ""; Sync(); } }
		public bool Enabled { get { return enabled; } set { enabled = value; Sync(); } }
		public bool Visible { get { return visible; } set { visible = value; Sync(); OwnerChanged(); } }
		public object Tag { get; set; }
		public Icon Icon { get { return icon; } set { icon = value; Sync(); } }
		public Font Font { get { return font; } set { font = value; Sync(); } }
		public bool BeginGroup { get { return beginGroup; } set { beginGroup = value; OwnerChanged(); } }

		private void OwnerChanged()
		{
			if (owner is ToolbarItemBase) ((ToolbarItemBase)owner).ItemsChanged();
			else if (owner is IBar) ((IBar)owner).Rebuild();
		}

		/// <summary>The bar that shows this item (through its parent menus).</summary>
		public Control ToolBar
		{
			get
			{
				object o = owner;
				while (o is ToolbarItemBase) o = ((ToolbarItemBase)o).owner;
				return o as Control;
			}
		}

		internal ToolbarItemBaseCollection ItemList
		{
			get { if (items == null) items = new ToolbarItemBaseCollection(ItemsChanged); return items; }
		}

		internal ToolStripItem View
		{
			get
			{
				if (view == null)
				{
					view = CreateView();
					Sync();
					if (items != null) ItemsChanged();
				}
				return view;
			}
		}
		internal bool HasView { get { return view != null; } }

		protected abstract ToolStripItem CreateView();

		/// <summary>A click raises Activate, except on an entry that only opens its submenu.</summary>
		internal void OnViewClick()
		{
			if (items != null && items.Count > 0 && !(this is DropDownMenuItem)) return;
			RaiseActivate();
		}

		internal void RaiseActivate()
		{
			if (enabled && Activate != null) Activate(this, EventArgs.Empty);
		}

		internal virtual void ItemsChanged()
		{
			ToolStripDropDownItem dd = view as ToolStripDropDownItem;
			if (dd != null) ItemList.Fill(dd.DropDownItems, this);
		}

		/// <summary>A drop-down paints like the strip that holds its entry.</summary>
		internal static void SameLook(ToolStripDropDownItem item)
		{
			if (item.Owner != null) item.DropDown.Renderer = item.Owner.Renderer;
		}

		internal static Image ToImage(Icon icon, Size size)
		{
			if (icon == null) return null;
			Bitmap b = icon.ToBitmap();
			if (size.IsEmpty || size == b.Size) return b;
			return new Bitmap(b, size);
		}

		internal virtual void Sync()
		{
			if (view == null) return;
			view.Text = text;
			view.ToolTipText = toolTip;
			view.Enabled = enabled;
			view.Available = visible;
			view.Image = ToImage(icon, Size.Empty);
			if (font != null) view.Font = font;
		}
	}

	public class ButtonItem : ToolbarItemBase
	{
		protected override ToolStripItem CreateView()
		{
			ToolStripButton b = new ToolStripButton();
			b.Click += delegate { OnViewClick(); };
			return b;
		}
		internal override void Sync()
		{
			base.Sync();
			if (HasView) View.DisplayStyle = Icon != null ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.Text;
		}
	}

	/// <summary>A toolbar button with a drop-down menu: the button part raises Activate, Show() opens the menu.</summary>
	public class DropDownMenuItem : ToolbarItemBase
	{
		public ToolbarItemBaseCollection Items { get { return ItemList; } }
		public void Show() { ((ToolStripSplitButton)View).ShowDropDown(); }
		protected override ToolStripItem CreateView()
		{
			ToolStripSplitButton b = new ToolStripSplitButton();
			b.ButtonClick += delegate { OnViewClick(); };
			b.DropDownOpening += delegate { SameLook(b); };
			return b;
		}
		internal override void Sync()
		{
			base.Sync();
			if (HasView) View.DisplayStyle = Icon != null ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.Text;
		}
	}

	public class MenuPopupEventArgs : EventArgs
	{
	}

	public abstract class MenuItemBase : ToolbarItemBase
	{
		public delegate void BeforePopupEventHandler(object sender, MenuPopupEventArgs e);
		public event BeforePopupEventHandler BeforePopup;
		private bool check;

		public ToolbarItemBaseCollection Items { get { return ItemList; } }
		public bool Checked { get { return check; } set { check = value; Sync(); } }

		internal void RaiseBeforePopup()
		{
			if (BeforePopup != null) BeforePopup(this, new MenuPopupEventArgs());
		}

		protected override ToolStripItem CreateView()
		{
			ToolStripMenuItem m = new ToolStripMenuItem();
			m.Click += delegate { OnViewClick(); };
			m.DropDownOpening += delegate { RaiseBeforePopup(); SameLook(m); };
			return m;
		}

		internal override void Sync()
		{
			base.Sync();
			ToolStripMenuItem m = HasView ? View as ToolStripMenuItem : null;
			if (m == null) return;
			m.Checked = check;
		}
	}

	public class MenuButtonItem : MenuItemBase
	{
	}

	public abstract class TopLevelMenuItemBase : MenuItemBase
	{
	}

	public class MenuBarItem : TopLevelMenuItemBase
	{
		public bool MdiWindowList { get; set; }
	}

	/// <summary>A menu that MenuBar.SetSandBarMenu pops up on a right click on a control.</summary>
	public class ContextMenuBarItem : TopLevelMenuItemBase
	{
		private ContextMenuStrip strip;
		internal ContextMenuStrip Strip
		{
			get
			{
				if (strip == null)
				{
					strip = new ContextMenuStrip();
					strip.Opening += delegate(object s, CancelEventArgs e) { RaiseBeforePopup(); e.Cancel = strip.Items.Count == 0; };
					Items.Fill(strip.Items, this);
				}
				return strip;
			}
		}
		internal override void ItemsChanged()
		{
			if (strip != null) Items.Fill(strip.Items, this);
		}
	}

	public class StatusBarItem : ToolbarItemBase
	{
		private Size iconSize;
		private int minimumSize;
		private bool showBorder = true, stretch;
		public Size IconSize { get { return iconSize; } set { iconSize = value; Sync(); } }
		public int MinimumSize { get { return minimumSize; } set { minimumSize = value; Sync(); } }
		public bool ShowBorder { get { return showBorder; } set { showBorder = value; Sync(); } }
		public bool Stretch { get { return stretch; } set { stretch = value; Sync(); } }

		protected override ToolStripItem CreateView()
		{
			ToolStripStatusLabel l = new ToolStripStatusLabel();
			l.TextAlign = ContentAlignment.MiddleLeft;
			l.ImageAlign = ContentAlignment.MiddleLeft;
			l.BorderStyle = Border3DStyle.SunkenOuter;
			l.Click += delegate { OnViewClick(); };
			return l;
		}

		internal override void Sync()
		{
			base.Sync();
			if (!HasView) return;
			ToolStripStatusLabel l = (ToolStripStatusLabel)View;
			l.Image = ToImage(Icon, iconSize);
			l.ImageScaling = ToolStripItemImageScaling.None;
			l.BorderSides = showBorder ? ToolStripStatusLabelBorderSides.All : ToolStripStatusLabelBorderSides.None;
			l.Spring = stretch;
			l.AutoSize = true;
			Size pref = l.GetPreferredSize(Size.Empty);
			if (!stretch && pref.Width < minimumSize)
			{
				l.AutoSize = false;
				l.Size = new Size(minimumSize, pref.Height);
			}
		}
	}

	public class ProgressBarItem : ToolbarItemBase
	{
		private int controlHeight = 16, minimumSize = 100, minimum, maximum = 100, value;
		public int ControlHeight { get { return controlHeight; } set { controlHeight = value; Sync(); } }
		public int MinimumSize { get { return minimumSize; } set { minimumSize = value; Sync(); } }
		public int Minimum { get { return minimum; } set { minimum = value; Sync(); } }
		public int Maximum { get { return maximum; } set { maximum = value; Sync(); } }
		public int Value { get { return value; } set { this.value = value; Sync(); } }

		protected override ToolStripItem CreateView()
		{
			ToolStripProgressBar p = new ToolStripProgressBar();
			p.AutoSize = false;
			return p;
		}

		internal override void Sync()
		{
			base.Sync();
			if (!HasView) return;
			ToolStripProgressBar p = (ToolStripProgressBar)View;
			p.Size = new Size(minimumSize, controlHeight);
			p.Maximum = maximum;
			p.Minimum = minimum;
			p.Value = value;
		}
	}

	internal interface IBar
	{
		void Rebuild();
		RendererBase Renderer { get; set; }
		/// <summary>Own Visible flag, whatever the parent's visibility.</summary>
		bool Shown { get; }
	}

	public class ToolBar : ToolStrip, IBar
	{
		private readonly ToolbarItemBaseCollection items;
		private RendererBase renderer;
		public ToolBar()
		{
			items = new ToolbarItemBaseCollection(Rebuild);
			GripStyle = ToolStripGripStyle.Hidden;
			ShowItemToolTips = true;
		}
		public Guid Guid { get; set; }
		public new ToolbarItemBaseCollection Items { get { return items; } }
		public new RendererBase Renderer { get { return renderer; } set { renderer = value; base.Renderer = RendererBase.Make(value); } }
		/// <summary>Row of the bar in its ToolBarContainer.</summary>
		public int DockLine { get; set; }
		/// <summary>Least distance from the start of its row.</summary>
		public int DockOffset { get; set; }
		public bool AllowRightToLeft { get; set; }
		public void Rebuild() { items.Fill(base.Items, this); }
		private bool shown = true;
		public bool Shown { get { return shown; } }
		protected override void SetVisibleCore(bool value) { shown = value; base.SetVisibleCore(value); }
	}

	public class MenuBar : MenuStrip, IBar
	{
		private readonly ToolbarItemBaseCollection items;
		private RendererBase renderer;
		private Form ownerForm;
		public MenuBar() { items = new ToolbarItemBaseCollection(Rebuild); }
		public Guid Guid { get; set; }
		public new ToolbarItemBaseCollection Items { get { return items; } }
		public new RendererBase Renderer
		{
			get { return renderer; }
			set
			{
				renderer = value;
				base.Renderer = RendererBase.Make(value);
				foreach (ToolbarItemBase i in items)
					if (i is ContextMenuBarItem) ((ContextMenuBarItem)i).Strip.Renderer = RendererBase.Make(value);
			}
		}
		public Form OwnerForm
		{
			get { return ownerForm; }
			set { ownerForm = value; if (value != null) value.MainMenuStrip = this; }
		}
		public void Rebuild() { items.Fill(base.Items, this); }
		private bool shown = true;
		public bool Shown { get { return shown; } }
		protected override void SetVisibleCore(bool value) { shown = value; base.SetVisibleCore(value); }

		/// <summary>Makes the menu pop up on a right click on the control (null removes it).</summary>
		public void SetSandBarMenu(Control control, ContextMenuBarItem menu)
		{
			if (menu == null)
			{
				control.ContextMenuStrip = null;
				return;
			}
			if (renderer != null) menu.Strip.Renderer = RendererBase.Make(renderer);
			control.ContextMenuStrip = menu.Strip;
		}
	}

	public class StatusBar : StatusStrip, IBar
	{
		private readonly ToolbarItemBaseCollection items;
		private RendererBase renderer;
		public StatusBar()
		{
			items = new ToolbarItemBaseCollection(Rebuild);
			ShowItemToolTips = true;
		}
		public Guid Guid { get; set; }
		public new ToolbarItemBaseCollection Items { get { return items; } }
		public Form OwnerForm { get; set; }
		public new RendererBase Renderer { get { return renderer; } set { renderer = value; base.Renderer = RendererBase.Make(value); } }
		public void Rebuild() { items.Fill(base.Items, this); }
		private bool shown = true;
		public bool Shown { get { return shown; } }
		protected override void SetVisibleCore(bool value) { shown = value; base.SetVisibleCore(value); }
	}

	/// <summary>Holds bars docked at one side of a form and lays them out in rows (DockLine).</summary>
	public class ToolBarContainer : Panel
	{
		private SandBarManager manager;
		public ToolBarContainer() { Dock = DockStyle.Top; }
		public Guid Guid { get; set; }
		public SandBarManager Manager
		{
			get { return manager; }
			set { manager = value; if (value != null) { value.Add(this); Paint(value.Renderer); } }
		}

		/// <summary>Gives the bars and the free room of the container the renderer's colours.</summary>
		internal void Paint(RendererBase r)
		{
			BackColor = r == null ? SystemColors.Control : r.Colors[0];
			foreach (Control c in Controls)
				if (c is IBar) ((IBar)c).Renderer = r;
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			e.Control.Dock = DockStyle.None;
			e.Control.VisibleChanged += delegate { PerformLayout(); };
			if (manager != null && manager.Renderer != null && e.Control is IBar) ((IBar)e.Control).Renderer = manager.Renderer;
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			SortedDictionary<int, List<Control>> rows = new SortedDictionary<int, List<Control>>();
			foreach (Control c in Controls)
			{
				if (c is IBar ? !((IBar)c).Shown : !c.Visible && Visible) continue;
				int line = c is ToolBar ? ((ToolBar)c).DockLine : 0;
				if (!rows.ContainsKey(line)) rows[line] = new List<Control>();
				rows[line].Add(c);
			}
			bool vertical = Dock == DockStyle.Left || Dock == DockStyle.Right;
			int y = 0;
			foreach (List<Control> row in rows.Values)
			{
				int x = 0, h = 0;
				foreach (Control c in row)
				{
					Size p = Preferred(c);
					if (c is ToolBar) x = Math.Max(x, ((ToolBar)c).DockOffset);
					int w = (c is MenuBar && row.Count == 1) ? Math.Max(p.Width, ClientSize.Width) : p.Width;
					if (!vertical && x > 0 && x + w > ClientSize.Width)
					{
						// A bar that does not fit goes to a new row.
						y += h;
						x = h = 0;
					}
					if (vertical) c.SetBounds(y, x, p.Width, p.Height); else c.SetBounds(x, y, w, p.Height);
					x += vertical ? p.Height : w;
					h = Math.Max(h, vertical ? p.Width : p.Height);
				}
				y += h;
			}
			if (vertical) Width = y; else Height = y;
		}

		/// <summary>Size of a bar from its entries (a strip's own answer grows with its current height).</summary>
		private static Size Preferred(Control c)
		{
			ToolStrip t = c as ToolStrip;
			if (t == null) return c.GetPreferredSize(Size.Empty);
			int w = t.Padding.Horizontal, h = 0;
			foreach (ToolStripItem i in t.Items)
			{
				if (!i.Available) continue;
				Size s = i.GetPreferredSize(Size.Empty);
				w += s.Width + i.Margin.Horizontal;
				h = Math.Max(h, s.Height + i.Margin.Vertical);
			}
			return new Size(w + 2, h + t.Padding.Vertical + 2);
		}
	}

	public class SandBarManager : Component
	{
		private readonly List<ToolBarContainer> containers = new List<ToolBarContainer>();
		private RendererBase renderer;
		public SandBarManager(IContainer container) { if (container != null) container.Add(this); }
		public Form OwnerForm { get; set; }
		/// <summary>Renderer of every bar in the containers of this manager.</summary>
		public RendererBase Renderer
		{
			get { return renderer; }
			set
			{
				renderer = value;
				foreach (ToolBarContainer t in containers) t.Paint(value);
			}
		}
		internal void Add(ToolBarContainer c) { if (!containers.Contains(c)) containers.Add(c); }
	}

	/// <summary>
	/// Raises the Activate of a menu item whose shortcut key is pressed. The program's menus give
	/// their items no shortcut keys, so no key is taken.
	/// </summary>
	public class ShortcutListener : IDisposable
	{
		/// <summary>
		/// The body is empty, so the menus passed in are not read and no shortcut table is built
		/// from their items, unlike SandBar's listener, which looks up the shortcuts of the menu
		/// items.
		/// </summary>
		public void UpdateAcceleratorTable(TopLevelMenuItemBase[] menus) { }
		/// <summary>
		/// This gives false for every key and either value of activate, and never raises an
		/// Activate event.
		/// </summary>
		public bool ShortcutActivated(Keys keys, bool activate) { return false; }
		public void Dispose() { }
	}

	/// <summary>Colours of the bars; each renderer maps its colour scheme to a palette.</summary>
	public abstract class RendererBase
	{
		internal abstract Color[] Colors { get; }
		internal static ToolStripRenderer Make(RendererBase r)
		{
			if (r == null) return new ToolStripProfessionalRenderer();
			ToolStripProfessionalRenderer p = new ToolStripProfessionalRenderer(new Palette.Table(r.Colors));
			p.RoundedEdges = false;
			return p;
		}
	}

	public class Office2003Renderer : RendererBase
	{
		public enum Office2003ColorScheme { Default, Blue, Olive, Silver }
		public Office2003ColorScheme ColorScheme { get; set; }
		internal override Color[] Colors { get { return Palette.Get(0, (int)ColorScheme); } }
	}

	public class WhidbeyRenderer : RendererBase
	{
		public Office2003Renderer.Office2003ColorScheme ColorScheme { get; set; }
		internal override Color[] Colors { get { return Palette.Get(1, (int)ColorScheme); } }
	}

	public enum Office2007ColorScheme { Blue, Black, Silver }

	public class Office2007Renderer : RendererBase
	{
		public Office2007ColorScheme ColorScheme { get; set; }
		internal override Color[] Colors { get { return Palette.Get(2, (int)ColorScheme); } }
	}
}
