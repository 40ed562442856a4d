using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace ESTool
{
	/// <summary>
	/// Asks what to do with a project item whose file is missing: create it (DLG_RELEASE), point
	/// out another file (DLG_OTHER_FILENAME) or remove the item (DLG_DELETE_NODE).
	/// </summary>
	public class FileNotFoundActionDlg : System.Windows.Forms.Form
	{
		public const int DLG_RELEASE = 1;
		public const int DLG_OTHER_FILENAME = 2;
		public const int DLG_DELETE_NODE = 3;

		private ResourceManager mres;
		private Label info;
		/// <summary>
		/// The choice at index i gives the result i + 1.
		/// </summary>
		private RadioButton[] choices;

		public FileNotFoundActionDlg(ResourceManager rm)
		{
			Button okButton = new Button();
			Button cancelButton = new Button();
			int i;

			mres = rm;
			info = new Label();
			info.SetBounds(12, 12, 400, 40);
			this.Controls.Add(info);
			choices = new RadioButton[3];
			for (i = 0; i < 3; i++)
			{
				choices[i] = new RadioButton();
				choices[i].SetBounds(24, 58 + i * 26, 388, 22);
				this.Controls.Add(choices[i]);
			}
			choices[0].Text = rm.GetString("FileNotFoundActionDlg_Release");
			choices[1].Text = rm.GetString("FileNotFoundActionDlg_OtherFile");
			choices[2].Text = rm.GetString("FileNotFoundActionDlg_DeleteNode");
			okButton.Text = "OK";
			okButton.SetBounds(256, 145, 75, 23);
			okButton.DialogResult = DialogResult.OK;
			cancelButton.Text = rm.GetString("FileNotFoundActionDlg_Cancel");
			cancelButton.SetBounds(337, 145, 75, 23);
			cancelButton.DialogResult = DialogResult.Cancel;
			this.Controls.Add(okButton);
			this.Controls.Add(cancelButton);

			this.Text = rm.GetString("FileNotFoundActionDlg_Title");
			this.ClientSize = new Size(424, 180);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.AcceptButton = okButton;
			this.CancelButton = cancelButton;
		}

		/// <summary>
		/// Names the missing file and enables only the choices the caller allows; the first
		/// enabled one starts checked.
		/// </summary>
		public void ConfigureDialog(string file, bool bRelease, bool bOtherFile, bool bDeleteNode)
		{
			int i;

			info.Text = string.Format(mres.GetString("FileNotFoundActionDlg_Info"), file);
			choices[0].Enabled = bRelease;
			choices[1].Enabled = bOtherFile;
			choices[2].Enabled = bDeleteNode;
			for (i = 0; i < 3; i++)
			{
				if (choices[i].Enabled)
				{
					choices[i].Checked = true;
					break;
				}
			}
		}

		/// <summary>
		/// Returns the checked choice, or 0 when none is.
		/// </summary>
		public int GetResult()
		{
			int i;

			for (i = 0; i < 3; i++)
			{
				if (choices[i].Checked)
					return i + 1;
			}
			return 0;
		}
	}
}
