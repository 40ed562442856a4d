using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace ESTool
{
	/// <summary>
	/// Program options: the colour scheme (previewed through TestRendererCallback as it is picked),
	/// the old and new component library files, the new procedures and the UI language.
	/// </summary>
	public class OptionsDlg : Form
	{
		/// <summary>
		/// Scheme names in the order of the renderer types 1 to 12 of Form1.ApplyColorScheme.
		/// </summary>
		private static readonly string[] schemes = {
			"Office 2003", "Office 2003 Blue", "Office 2003 Olive", "Office 2003 Silver",
			"Whidbey", "Whidbey Blue", "Whidbey Olive", "Whidbey Silver",
			"Office 2007", "Office 2007 Blue", "Office 2007 Black", "Office 2007 Silver" };
		/// <summary>
		/// UI languages: "" follows the system.
		/// </summary>
		private static readonly string[] languages = { "", "en-US" };

		private ResourceManager mres;
		internal ComboBox cbScheme;
		internal TextBox tbOldLib;
		internal TextBox tbNewLib;
		internal CheckBox chkNewProc;
		internal ComboBox cbLanguage;
		internal Button btnOK;
		internal Button btnCancel;

		public ColorSchemeDlgApply TestRendererCallback;

		public OptionsDlg(ResourceManager rm)
		{
			mres = rm;
			Text = mres.GetString("OptionsDlg_Title");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(440, 250);

			cbScheme = new ComboBox();
			cbScheme.DropDownStyle = ComboBoxStyle.DropDownList;
			cbScheme.Items.AddRange(schemes);
			cbScheme.SelectedIndexChanged += new EventHandler(OnSchemeChanged);
			AddRow(mres.GetString("OptionsDlg_Scheme"), 15, cbScheme, null);

			tbOldLib = new TextBox();
			AddRow(mres.GetString("OptionsDlg_OldLib"), 50, tbOldLib, new EventHandler(OnBrowseOld));
			tbNewLib = new TextBox();
			AddRow(mres.GetString("OptionsDlg_NewLib"), 85, tbNewLib, new EventHandler(OnBrowseNew));

			chkNewProc = new CheckBox();
			chkNewProc.Text = mres.GetString("OptionsDlg_NewProc");
			AddRow("", 120, chkNewProc, null);

			cbLanguage = new ComboBox();
			cbLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
			cbLanguage.Items.AddRange(new string[] { mres.GetString("OptionsDlg_System"), "English (en-US)" });
			cbLanguage.SelectedIndex = 0;
			AddRow(mres.GetString("OptionsDlg_Language"), 155, cbLanguage, null);

			btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.SetBounds(260, 205, 80, 28);
			btnCancel = new Button();
			btnCancel.Text = mres.GetString("OptionsDlg_Cancel");
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(348, 205, 80, 28);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
		}

		/// <summary>
		/// A caption at the left, the control in the middle and a browse button when given.
		/// </summary>
		private void AddRow(string caption, int y, Control c, EventHandler browse)
		{
			Label l = new Label();
			l.Text = caption;
			l.SetBounds(10, y + 3, 150, 20);
			Controls.Add(l);
			c.SetBounds(165, y, (browse == null) ? 263 : 225, 24);
			Controls.Add(c);
			if (browse != null)
			{
				Button b = new Button();
				b.Text = "...";
				b.SetBounds(395, y, 33, 24);
				b.Click += browse;
				Controls.Add(b);
			}
		}

		/// <summary>
		/// The picked scheme is shown at once in the main window.
		/// </summary>
		private void OnSchemeChanged(object sender, EventArgs e)
		{
			if (TestRendererCallback != null)
				TestRendererCallback(RendererType);
		}

		private void OnBrowseOld(object sender, EventArgs e)
		{
			Browse(tbOldLib);
		}

		private void OnBrowseNew(object sender, EventArgs e)
		{
			Browse(tbNewLib);
		}

		private void Browse(TextBox tb)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = mres.GetString("PropPage2_FileFilterLib");
			dlg.FileName = tb.Text;
			if (dlg.ShowDialog() == DialogResult.OK)
				tb.Text = dlg.FileName;
		}

		/// <summary>
		/// 1 to 12 as Form1.ApplyColorScheme reads them.
		/// </summary>
		public int RendererType
		{
			get { return cbScheme.SelectedIndex + 1; }
			set { cbScheme.SelectedIndex = value - 1; }
		}

		public string OldLibFileName
		{
			get { return tbOldLib.Text; }
			set { tbOldLib.Text = value; }
		}

		public string NewLibFileName
		{
			get { return tbNewLib.Text; }
			set { tbNewLib.Text = value; }
		}

		public bool UseNewProc
		{
			get { return chkNewProc.Checked; }
			set { chkNewProc.Checked = value; }
		}

		/// <summary>
		/// A culture name, "" for the system's.
		/// </summary>
		public string UILanguage
		{
			get { return languages[cbLanguage.SelectedIndex]; }
			set { cbLanguage.SelectedIndex = Math.Max(0, Array.IndexOf(languages, value)); }
		}
	}
}
