using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace ESTool
{
	/// <summary>
	/// Asks for one text: a sheet text with its net-label choice (Sch.dodajTxt) or the prefix
	/// for renumbering components (Sch.menuNum_Activate). OK returns DialogResult.OK; Delete, for a
	/// text being edited, returns DialogResult.Abort.
	/// </summary>
	public class EdTekst : Form
	{
		private TextBox textBox1;

		private CheckBox checkNet;

		private Button OK;

		private Button Usun;

		private Button Anuluj;

		private ResourceManager mres;

		public EdTekst(ResourceManager rm)
		{
			this.mres = rm;
			this.textBox1 = new TextBox();
			this.checkNet = new CheckBox();
			this.OK = new Button();
			this.Usun = new Button();
			this.Anuluj = new Button();
			this.textBox1.Location = new Point(10, 10);
			this.textBox1.Size = new Size(270, 20);
			this.textBox1.MaxLength = 20;
			this.checkNet.Location = new Point(10, 38);
			this.checkNet.Size = new Size(270, 20);
			this.checkNet.Text = this.mres.GetString("EdTekst_Net");
			this.OK.Location = new Point(10, 68);
			this.OK.Text = "OK";
			this.OK.DialogResult = DialogResult.OK;
			this.Usun.Location = new Point(105, 68);
			this.Usun.Text = this.mres.GetString("EdTekst_Usun");
			this.Usun.DialogResult = DialogResult.Abort;
			this.Anuluj.Location = new Point(200, 68);
			this.Anuluj.Text = this.mres.GetString("EdTekst_Anuluj");
			this.Anuluj.DialogResult = DialogResult.Cancel;
			base.Controls.Add(this.textBox1);
			base.Controls.Add(this.checkNet);
			base.Controls.Add(this.OK);
			base.Controls.Add(this.Usun);
			base.Controls.Add(this.Anuluj);
			base.AcceptButton = this.OK;
			base.CancelButton = this.Anuluj;
			base.ClientSize = new Size(290, 100);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.Manual;
			base.Text = this.mres.GetString("EdTekst_Title");
		}

		/// <summary>
		/// Fills the dialog and places it with its corner at the screen point (x, y).
		/// </summary>
		public void addText(string Text, bool net, int x, int y)
		{
			this.textBox1.Text = Text;
			this.checkNet.Checked = net;
			base.Location = new Point(x, y);
		}

		/// <summary>
		/// A new text is being inserted: OK reads Insert and there is nothing to delete.
		/// </summary>
		public void setWstaw()
		{
			this.OK.Text = this.mres.GetString("EdTekst_Wstaw");
			this.Usun.Visible = false;
		}

		public void resetUsun()
		{
			this.Usun.Visible = false;
		}

		public bool getNet()
		{
			return this.checkNet.Checked;
		}

		public string getText()
		{
			return this.textBox1.Text;
		}
	}
}
