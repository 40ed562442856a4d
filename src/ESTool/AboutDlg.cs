/*
 * Builds a fixed-size About dialog in code, with a bold program name, a version line and one OK
 * button. Enter and Escape both trigger that button, and all captions except the name and "OK"
 * come from the resource manager.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace ESTool
{
	/// <summary>
	/// The About box: the program's name and its version "x.y.z".
	/// </summary>
	public class AboutDlg : Form
	{
		internal Label lblVersion;

		public AboutDlg(int[] verTable, ResourceManager rm)
		{
			Label name = new Label();
			Button ok = new Button();

			Text = rm.GetString("AboutDlg_Title");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(300, 130);

			name.Text = "ESTool";
			name.Font = new Font("Arial", 14F, FontStyle.Bold);
			name.SetBounds(20, 15, 260, 30);
			lblVersion = new Label();
			// verTable needs at least three entries, which fill places 0 to 2 of the resource
			// format string; a shorter array throws here.
			lblVersion.Text = String.Format(rm.GetString("AboutDlg_Version"), verTable[0], verTable[1], verTable[2]);
			lblVersion.SetBounds(20, 50, 260, 20);
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(110, 88, 80, 28);
			Controls.Add(name);
			Controls.Add(lblVersion);
			Controls.Add(ok);
			AcceptButton = ok;
			CancelButton = ok;
		}
	}
}
