/*
 * Lets the user read and change a network number through the owner's pNotify callback. The Get
 * button sends message 19 and shows the result in labelCurNo. The Set button parses tbNewNo,
 * checks the range, then sends message 20. Each button is disabled while its callback runs.
 * Failures and invalid input are reported with localized message boxes from the ResourceManager
 * given to the constructor.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

namespace ESTool
{
	public class NetNoDlg : System.Windows.Forms.Form
	{
		#region Private fields
		/// <summary>
		/// Message codes passed as the first argument of pNotify: 19 requests the current number
		/// and 20 stores a new one.
		/// </summary>
		private const int MSG_GET_NETNO = 19;
		private const int MSG_SET_NETNO = 20;

		/// <summary>
		/// Reference to external function
		/// </summary>
		public NotifyMethods pNotify;

		/// <summary>
		/// Localized resources
		/// </summary>
		private ResourceManager mres;

		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.Button GetButton;
		private System.Windows.Forms.Button SetButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelCurNo;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tbNewNo;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region Public methods
		/// <summary>
		/// The constructor leaves pNotify null, so the owner must assign it before either button is
		/// clicked, because both handlers call it directly.
		/// </summary>
		public NetNoDlg(ResourceManager rm): base()
		{
			//
			// Required for Windows Form Designer support
			//
			pNotify = null;
			mres = rm;
			InitializeComponent();
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetNoDlg));
		    this.CloseButton = new System.Windows.Forms.Button();
		    this.label1 = new System.Windows.Forms.Label();
		    this.labelCurNo = new System.Windows.Forms.Label();
		    this.label2 = new System.Windows.Forms.Label();
		    this.tbNewNo = new System.Windows.Forms.TextBox();
		    this.GetButton = new System.Windows.Forms.Button();
		    this.SetButton = new System.Windows.Forms.Button();
		    this.SuspendLayout();
		    // 
		    // CloseButton
		    // 
		    resources.ApplyResources(this.CloseButton, "CloseButton");
		    this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.OK;
		    this.CloseButton.Name = "CloseButton";
		    // 
		    // label1
		    // 
		    resources.ApplyResources(this.label1, "label1");
		    this.label1.Name = "label1";
		    // 
		    // labelCurNo
		    // 
		    resources.ApplyResources(this.labelCurNo, "labelCurNo");
		    this.labelCurNo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		    this.labelCurNo.FlatStyle = System.Windows.Forms.FlatStyle.System;
		    this.labelCurNo.Name = "labelCurNo";
		    // 
		    // label2
		    // 
		    resources.ApplyResources(this.label2, "label2");
		    this.label2.Name = "label2";
		    // 
		    // tbNewNo
		    // 
		    resources.ApplyResources(this.tbNewNo, "tbNewNo");
		    this.tbNewNo.Name = "tbNewNo";
		    // 
		    // GetButton
		    // 
		    resources.ApplyResources(this.GetButton, "GetButton");
		    this.GetButton.Name = "GetButton";
		    this.GetButton.Click += new System.EventHandler(this.OnGetButton);
		    // 
		    // SetButton
		    // 
		    resources.ApplyResources(this.SetButton, "SetButton");
		    this.SetButton.Name = "SetButton";
		    this.SetButton.Click += new System.EventHandler(this.OnSetButton);
		    // 
		    // NetNoDlg
		    // 
		    resources.ApplyResources(this, "$this");
		    this.Controls.Add(this.GetButton);
		    this.Controls.Add(this.tbNewNo);
		    this.Controls.Add(this.label1);
		    this.Controls.Add(this.label2);
		    this.Controls.Add(this.CloseButton);
		    this.Controls.Add(this.labelCurNo);
		    this.Controls.Add(this.SetButton);
		    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
		    this.MaximizeBox = false;
		    this.Name = "NetNoDlg";
		    this.ShowInTaskbar = false;
		    this.ResumeLayout(false);
		    this.PerformLayout();

		}

		private void OnGetButton(object sender, System.EventArgs e)
		{
			// Byte
			ValueType Net = new Byte();
			// Net is a boxed byte zero handed to pNotify; on success the label shows it in decimal
			// and hex, so 26 becomes "26 (1Ah)".
			Net = (Byte)0;
			// Disabled for the length of the call so repeated clicks cannot send overlapping
			// requests.
			GetButton.Enabled = false;
			bool ret = pNotify(MSG_GET_NETNO, Net, null);
			GetButton.Enabled = true;
			if (ret == true)
			{
				labelCurNo.Text = String.Format("{0} ({0:X}h)", Net);
			}
			else
			{
				MessageBox.Show(mres.GetString("NetNoDlg_GettingNetNoUnsuccessful"),
					"ESTool", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		private void OnSetButton(object sender, System.EventArgs e)
		{
			try
			{
				// Convert.ToByte throws for non-numeric, negative or over-255 text such as "300",
				// and the catch below then shows the range message.
				Byte Net = Convert.ToByte(tbNewNo.Text);
				// Only 0 to 31 is accepted; "40" parses but is rejected here without calling
				// pNotify.
				if ( Net > 31)
				{
					MessageBox.Show(mres.GetString("NetNoDlg_EnterProperNetNoRange"), 
						"ESTool", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return;
				}				
				SetButton.Enabled = false;
				bool ret = pNotify(MSG_SET_NETNO, Net, null);
				SetButton.Enabled = true;
				if (ret == false)
				{
					MessageBox.Show(mres.GetString("NetNoDlg_SettingNetNoUnsuccessful") ,
						"ESTool", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				}
			}
			catch(Exception)
			{
				MessageBox.Show(mres.GetString("NetNoDlg_EnterProperNetNoRange"), "ESTool", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}
		#endregion
	}
}
