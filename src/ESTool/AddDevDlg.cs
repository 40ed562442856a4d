using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace ESTool
{
	/// <summary>
	/// Asks the name and the controller type of a new device. devType is the controller code 0 to
	/// 10 (the list index), and stays -1 when the dialog is cancelled.
	/// </summary>
	public class AddDevDlg : System.Windows.Forms.Form
	{
		public string devName;
		public int devType;

		private TextBox tbName;
		private ComboBox cbType;

		public AddDevDlg(ResourceManager rm)
		{
			Label label1 = new Label();
			Label label2 = new Label();
			Button okButton = new Button();
			Button cancelButton = new Button();

			devName = null;
			devType = -1;
			tbName = new TextBox();
			cbType = new ComboBox();

			label1.Text = rm.GetString("AddDevDlg_Name");
			label1.SetBounds(12, 15, 90, 20);
			tbName.SetBounds(105, 12, 180, 20);
			label2.Text = rm.GetString("AddDevDlg_Type");
			label2.SetBounds(12, 45, 90, 20);
			cbType.SetBounds(105, 42, 180, 21);
			cbType.DropDownStyle = ComboBoxStyle.DropDownList;
			// The index of a name is its controller code, as in Form1.DevTypeToString.
			cbType.Items.AddRange(new object[] {"EMC-2", "SMC-2", "SMC-3", "DKS-100", "DKS-120",
				"ES-10", "ES-15", "ES-16", "ES-12", "ESPS-11", "ES-03"});
			okButton.Text = "OK";
			okButton.SetBounds(129, 80, 75, 23);
			okButton.Click += new EventHandler(this.OKCmd);
			cancelButton.Text = rm.GetString("AddDevDlg_Cancel");
			cancelButton.SetBounds(210, 80, 75, 23);
			cancelButton.DialogResult = DialogResult.Cancel;

			this.Controls.AddRange(new Control[] {label1, tbName, label2, cbType, okButton, cancelButton});
			this.Text = rm.GetString("AddDevDlg_Title");
			this.ClientSize = new Size(297, 115);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.AcceptButton = okButton;
			this.CancelButton = cancelButton;
		}

		private void OKCmd(object sender, EventArgs e)
		{
			devName = tbName.Text;
			devType = cbType.SelectedIndex;
			this.DialogResult = DialogResult.OK;
		}
	}
}
