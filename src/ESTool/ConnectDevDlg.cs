/*
 * Offers a drop-down of connection targets, which OnLoad builds, and on OK turns the picked index
 * into m_iDevType. The caller must set m_bProjectAvailable between construction and showing,
 * because the list is built only at load.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace ESTool
{
	/// <summary>
	/// Asks which controller to connect to: the project's default configuration (offered when
	/// m_bProjectAvailable is set before showing) or a controller by name. After OK m_iDevType is
	/// -1 for the configuration, else the controller code 0..10.
	/// </summary>
	public class ConnectDevDlg : System.Windows.Forms.Form
	{
		public bool m_bProjectAvailable;
		public int m_iDevType;

		private ResourceManager mres;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cbDevice;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.Button CancelBtn;

		public ConnectDevDlg(ResourceManager rm)
		{
			mres = rm;
			m_bProjectAvailable = false;
			m_iDevType = -1;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.cbDevice = new System.Windows.Forms.ComboBox();
			this.OKButton = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.label1.Location = new System.Drawing.Point(12, 12);
			this.label1.Size = new System.Drawing.Size(236, 18);
			this.label1.Text = mres.GetString("ConnectDevDlg_Device");
			this.cbDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDevice.Location = new System.Drawing.Point(12, 32);
			this.cbDevice.Size = new System.Drawing.Size(236, 21);
			this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKButton.Location = new System.Drawing.Point(92, 68);
			this.OKButton.Size = new System.Drawing.Size(75, 23);
			this.OKButton.Text = "OK";
			this.OKButton.Click += new System.EventHandler(this.OnOKButton);
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Location = new System.Drawing.Point(173, 68);
			this.CancelBtn.Size = new System.Drawing.Size(75, 23);
			this.CancelBtn.Text = mres.GetString("RunActionDlg_Cancel");
			this.AcceptButton = this.OKButton;
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(260, 103);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cbDevice);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.CancelBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConnectDevDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = mres.GetString("ConnectDevDlg_Title");
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Fills the list when shown, after the caller set m_bProjectAvailable: the configuration
		/// first, then the controllers in code order.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			DevTypesConverter conv = new DevTypesConverter();

			if (m_bProjectAvailable)
				cbDevice.Items.Add(mres.GetString("ConnectDevDlg_ProjectCfg"));
			for (int i = 0; i <= 10; i++)
				cbDevice.Items.Add(conv.ConvertTo(i, typeof(string)));
			// Index 0 is always selected at load, so OK yields either the configuration, when
			// offered, or controller code 0.
			cbDevice.SelectedIndex = 0;
			base.OnLoad(e);
		}

		private void OnOKButton(object sender, System.EventArgs e)
		{
			// With the configuration entry present, index 0 gives -1 and index 3 gives controller
			// code 2; without it the index is the code.
			m_iDevType = cbDevice.SelectedIndex - (m_bProjectAvailable ? 1 : 0);
		}
	}
}
