/*
 * Dialog that builds a new project path from a parent folder and a project name. rootDir holds the
 * parent folder, and the prjCreateDir label shows that folder joined to the name with one
 * backslash between them. The two TextChanged handlers and the browse button keep the label and
 * the OK button in step. After OK closes the dialog, the caller reads the result through GetPrjDir
 * and GetPrjName.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;

namespace ESTool
{
	/// <summary>
	/// Summary description for NewPrjDlg.
	/// </summary>
	public class NewPrjDlg : System.Windows.Forms.Form
	{
		private System.Resources.ResourceManager mres;
		private System.Windows.Forms.TextBox prjName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox prjDir;
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label prjCreateDir;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;

		/// <summary>
		/// Parent folder. After the constructor or browsing it ends with a backslash; after typing
		/// it holds the raw text.
		/// </summary>
		private string rootDir;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public NewPrjDlg(string oldDir, System.Resources.ResourceManager rm)
		{
			StringBuilder rootDir = null;
			bool succeeded = false;

			try
			{
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();

				mres = rm;
				rootDir = null;
				if (oldDir == null)
				{
					// With no previous folder, the default comes from the resource key
					// NewPrjDlg_PrjDir.
					rootDir = new StringBuilder(mres.GetString("NewPrjDlg_PrjDir"));
				}
				else
				{
					rootDir = new StringBuilder(oldDir);
				}
				// Example: C:\Work becomes C:\Work\, while an empty string is left empty.
				if (0 < rootDir.Length && '\\' != rootDir[rootDir.Length - 1])
				{
					rootDir.Append("\\");
				}

				this.rootDir = rootDir.ToString();
				// Assigning prjDir.Text can raise TextBox_DirChanged, which rewrites rootDir and
				// the label; the label is set again right after.
				this.prjDir.Text = rootDir.ToString();
				rootDir.Append(this.prjName.Text);
				this.prjCreateDir.Text = rootDir.ToString();
				succeeded = true;
			}
			finally
			{
				if (!succeeded)
				{
					// Releases the controls already created when construction throws; the
					// exception still propagates.
					base.Dispose(true);
				}
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = null;

			this.prjName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.prjDir = new System.Windows.Forms.TextBox();
			this.browseButton = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.prjCreateDir = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.SuspendLayout();
			resources = new System.ComponentModel.ComponentResourceManager(typeof(NewPrjDlg));
			// 
			// prjName
			// 
			resources.ApplyResources(this.prjName, "prjName");
			this.prjName.Name = "prjName";
			this.prjName.TextChanged += new System.EventHandler(this.TextBox_NameChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// prjDir
			// 
			resources.ApplyResources(this.prjDir, "prjDir");
			this.prjDir.Name = "prjDir";
			this.prjDir.TextChanged += new System.EventHandler(this.TextBox_DirChanged);
			// 
			// browseButton
			// 
			resources.ApplyResources(this.browseButton, "browseButton");
			this.browseButton.Name = "browseButton";
			this.browseButton.Click += new System.EventHandler(this.BrowseDirCmd);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// prjCreateDir
			// 
			resources.ApplyResources(this.prjCreateDir, "prjCreateDir");
			this.prjCreateDir.Name = "prjCreateDir";
			// 
			// okButton
			// 
			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.Name = "okButton";
			this.okButton.Click += new System.EventHandler(this.OKCmd);
			// 
			// cancelButton
			// 
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Name = "cancelButton";
			// 
			// folderBrowserDialog1
			// 
			resources.ApplyResources(this.folderBrowserDialog1, "folderBrowserDialog1");
			// 
			// NewPrjDlg
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.browseButton);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.prjDir);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.prjName);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.prjCreateDir);
			this.Name = "NewPrjDlg";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	#endregion

		private void BrowseDirCmd(object sender, System.EventArgs e)
		{
			StringBuilder newPrjDir = null;

			if (null != this.folderBrowserDialog1)
			{
				this.folderBrowserDialog1.Description = mres.GetString("NewPrjDlg_PointOutPrjDir");
				// Browsing starts at the current root, and the root, folder box and label are
				// rebuilt only when the user confirms.
				this.folderBrowserDialog1.SelectedPath = this.rootDir;

				if (DialogResult.OK == this.folderBrowserDialog1.ShowDialog())
				{
					newPrjDir = null;
					newPrjDir = new StringBuilder(this.folderBrowserDialog1.SelectedPath);
					if (0 < newPrjDir.Length && '\\' != newPrjDir[newPrjDir.Length - 1])
					{
						newPrjDir.Append("\\");
					}

					this.rootDir = newPrjDir.ToString();
					this.prjDir.Text = newPrjDir.ToString();
					newPrjDir.Append(this.prjName.Text);
					this.prjCreateDir.Text = newPrjDir.ToString();

					// An empty name leaves no path to show, so the label is cleared.
					if (0 >= this.prjName.Text.Length)
					{
						this.prjCreateDir.Text = null;
					}
					else
					{
						this.prjCreateDir.Text = newPrjDir.ToString();
					}
				}
			}
		}

		private void TextBox_NameChanged(object sender, System.EventArgs e)
		{
			StringBuilder newPrjDir = null;

			newPrjDir = new StringBuilder(this.rootDir);
			// The separator is added again because rootDir may hold typed text without one.
			// Example: root D:\Work and name Alpha give D:\Work\Alpha.
			if (0 < newPrjDir.Length && '\\' != newPrjDir[newPrjDir.Length - 1])
			{
				newPrjDir.Append("\\");
			}
			newPrjDir.Append(this.prjName.Text);

			if (0 >= this.prjName.Text.Length)
			{
				this.okButton.Enabled = false;
				this.prjCreateDir.Text = null;
			}
			else
			{
				this.prjCreateDir.Text = newPrjDir.ToString();
				this.okButton.Enabled = true;
			}
		}

		/// <summary>
		/// The typed folder becomes the new root; OK needs both a folder and a name.
		/// </summary>
		private void TextBox_DirChanged(object sender, System.EventArgs e)
		{
			StringBuilder newPrjDir = null;

			this.rootDir = this.prjDir.Text;
			newPrjDir = new StringBuilder(this.rootDir);
			if (0 < newPrjDir.Length && '\\' != newPrjDir[newPrjDir.Length - 1])
			{
				newPrjDir.Append("\\");
			}
			newPrjDir.Append(this.prjName.Text);

			if (0 >= this.prjDir.Text.Length || 0 >= this.prjName.Text.Length)
			{
				this.okButton.Enabled = false;
				this.prjCreateDir.Text = null;
			}
			else
			{
				this.prjCreateDir.Text = newPrjDir.ToString();
				this.okButton.Enabled = true;
			}
		}

		private void OKCmd(object sender, System.EventArgs e)
		{
			Exception exp = null;
			DirectoryInfo prjDir = null;

			exp = null;
			try
			{
				// DirectoryInfo checks the path's form and does not create the folder. An invalid
				// path throws, shows the message and keeps the dialog open.
				prjDir = new DirectoryInfo(this.prjCreateDir.Text);

				// Setting DialogResult on a modal form closes it.
				this.DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				exp = ex;

				MessageBox.Show(exp.Message,
								this.mres.GetString("Form1_Err"),
								MessageBoxButtons.OK,
								MessageBoxIcon.Warning);
			}
		}

		public string GetPrjDir()
		{
			// Full path, folder plus name, as shown in the label.
			string retPrjDir = this.prjCreateDir.Text;

			return retPrjDir;
		}

		public string GetPrjName()
		{
			string retPrjName = this.prjName.Text;

			return retPrjName;
		}

	}
}
