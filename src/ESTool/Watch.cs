using System;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace ESTool
{
	/// <summary>
	/// The Inspector's watch list: one variable a row with its value and status, read from the
	/// controller about once a second between Start and Stop. Its context menu adds the selected
	/// variables to the recording list and removes them.
	/// </summary>
	public class Watch : System.Windows.Forms.ListView
	{
		// Source type of a recorded signal, as RecListView knows it.
		private const int WATCH = 1;

		// Variable status bits
		private const int CP56T_LOCKED = 1;
		private const int PRESENT_AVAILABLE = 2;
		private const int OUT_OF_SERVICE = 4;

		public NotifyMethods pNotify;
		private ResourceManager mres;
		private CommunicForm Com;
		private System.Windows.Forms.Timer timer1;
		private string listFile;

		public Watch(ResourceManager rm)
		{
			mres = rm;
			pNotify = null;
			Com = null;
			listFile = string.Empty;
			this.Dock = DockStyle.Fill;
			this.View = System.Windows.Forms.View.Details;
			this.FullRowSelect = true;
			this.GridLines = true;
			this.HideSelection = false;
			this.Columns.Add(mres.GetString("Watch_Name"), 100);
			this.Columns.Add(mres.GetString("Watch_Value"), 100);
			this.Columns.Add(mres.GetString("Watch_Status"), 100);
			this.ContextMenu = new ContextMenu(new MenuItem[] {
				new MenuItem(mres.GetString("Watch_AddToRecord"), new EventHandler(this.OnRecordMenu)),
				new MenuItem(mres.GetString("Watch_DelFromRecord"), new EventHandler(this.OnRecordMenu)) });
			timer1 = new System.Windows.Forms.Timer();
			timer1.Interval = 1000;
			timer1.Tick += new EventHandler(this.OnTimer);
		}

		/// <summary>
		/// Reads the listed variables now and then about once a second through Com.
		/// </summary>
		public void Start(CommunicForm c)
		{
			Com = c;
			OnTimer(null, null);
			timer1.Start();
		}

		public void Stop()
		{
			timer1.Stop();
			Com = null;
		}

		/// <summary>
		/// Replaces the list with the names of a text file, one name a line.
		/// </summary>
		public void ReadList()
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = mres.GetString("Form1_FileFilterTxt");
			dlg.FilterIndex = 1;
			dlg.RestoreDirectory = true;
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				Items.Clear();
				foreach (string s in File.ReadAllLines(dlg.FileName))
				{
					if (s.Trim().Length != 0)
						Items.Add(new ListViewItem(new string[] { s.Trim(), string.Empty, string.Empty }));
				}
				listFile = dlg.FileName;
				OnTimer(null, null);
			}
		}

		public void SaveList()
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = mres.GetString("Form1_FileFilterTxt");
			dlg.FilterIndex = 1;
			dlg.RestoreDirectory = true;
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				string[] names = new string[Items.Count];
				for (int i = 0; i < Items.Count; i++)
					names[i] = Items[i].Text;
				File.WriteAllLines(dlg.FileName, names);
				listFile = dlg.FileName;
			}
		}

		/// <summary>
		/// Two points bigger each time; past 16 points back to the default size.
		/// </summary>
		public void IncreaseFont()
		{
			this.Font = new Font(this.Font.FontFamily, (this.Font.Size > 16) ? Control.DefaultFont.Size : this.Font.Size + 2);
		}

		/// <summary>
		/// Fits every column to its header and its texts.
		/// </summary>
		public void AdjustColumn()
		{
			foreach (ColumnHeader c in this.Columns)
				c.Width = -2;
		}

		/// <summary>
		/// Actions.RGSAN / RGSDW fill the RgsAnDesc / RgsDwDesc p1 for its listed address: name,
		/// no unit, mul 1, shift 0. Returns 1 when the address is listed.
		/// </summary>
		public int DoAction(int iAction, object p1, object p2)
		{
			RgsAnDesc an = p1 as RgsAnDesc;
			RgsDwDesc dw = p1 as RgsDwDesc;
			string adr = ((int)Actions.RGSAN == iAction) ? an.adr : dw.adr;

			foreach (ListViewItem lvi in Items)
			{
				if (0 != String.Compare(lvi.Text, adr)) continue;
				if ((int)Actions.RGSAN == iAction)
				{
					an.name = lvi.Text;
					an.phUnit = string.Empty;
					an.mul = 1;
					an.shift = 0;
				}
				else
					dw.name = lvi.Text;
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// The first menu item adds the selected rows to the recording list, the second removes them.
		/// </summary>
		private void OnRecordMenu(object sender, EventArgs e)
		{
			int msg = (sender == this.ContextMenu.MenuItems[0]) ? (int)ESUtility.MsgType.WINMSG_ADD_TO_RECORD : (int)ESUtility.MsgType.WINMSG_DEL_FROM_RECORD;

			foreach (ListViewItem lvi in SelectedItems)
			{
				_SRC_PROP sp = new _SRC_PROP();
				sp.oSourceClass = this;
				sp.iSourceType = WATCH;
				sp.sAddr = lvi.Text;
				sp.sSourceName = Path.GetFileName(listFile);
				sp.yPos = lvi.Index + 1;
				if (pNotify != null) pNotify(msg, sp, null);
			}
		}

		private void OnTimer(object sender, EventArgs e)
		{
			gc_shortVar g = new gc_shortVar();

			if (Com == null) return;
			foreach (ListViewItem lvi in Items)
			{
				g.varName = lvi.Text;
				Com.DoAction((int)Actions.GETVAR, g, null);
				lvi.SubItems[1].Text = g.varValue;
				// Out of service outranks locked, locked outranks available.
				if ((g.varStatus & OUT_OF_SERVICE) != 0) lvi.SubItems[2].Text = mres.GetString("Watch_StatusOutOfService");
				else if ((g.varStatus & CP56T_LOCKED) != 0) lvi.SubItems[2].Text = mres.GetString("Watch_StatusLocked");
				else if ((g.varStatus & PRESENT_AVAILABLE) != 0) lvi.SubItems[2].Text = mres.GetString("Watch_StatusAvailable");
				else lvi.SubItems[2].Text = mres.GetString("Watch_StatusNone");
			}
		}
	}
}
