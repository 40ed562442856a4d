using System;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;

namespace ESTool
{
	/// <summary>
	/// Editor of an ES12 inputs file (item type 7): the file's lines in a scrolling text box.
	/// </summary>
	public class ES12Form : System.Windows.Forms.UserControl
	{
		public NotifyMethods pNotify;
		/// <summary>
		/// Set by an edit; a save or a reopen clears it.
		/// </summary>
		public bool bChanged;

		private string fileName;
		private int iError;
		private TextBox lines;

		/// <summary>
		/// bCreateNewFile first writes an empty file under the name. GetErrorValue tells whether
		/// the file could be read.
		/// </summary>
		public ES12Form(string file, bool bCreateNewFile, ResourceManager rm)
		{
			fileName = file;
			lines = new TextBox();
			lines.Multiline = true;
			lines.ScrollBars = ScrollBars.Both;
			lines.WordWrap = false;
			lines.Dock = DockStyle.Fill;
			lines.TextChanged += new EventHandler(this.Lines_TextChanged);
			this.Controls.Add(lines);
			this.Name = "ES12Form";
			if (bCreateNewFile)
				File.WriteAllText(file, String.Empty);
			ReopenES12ConfigFile();
		}

		/// <summary>
		/// Nonzero when the file could not be read.
		/// </summary>
		public int GetErrorValue()
		{
			return iError;
		}

		public string GetFileName()
		{
			return fileName;
		}

		/// <summary>
		/// Writes the lines back in code page 1250; a failure is reported through pNotify and
		/// gives false.
		/// </summary>
		public bool SaveES12ConfigFile()
		{
			try
			{
				File.WriteAllLines(fileName, lines.Lines, Encoding.GetEncoding(1250));
				bChanged = false;
				return true;
			}
			catch (Exception ex)
			{
				pNotify((int)ESUtility.MsgType.WINMSG_ERROR, ex.Message, null);
				return false;
			}
		}

		/// <summary>
		/// Reads the file again, dropping unsaved edits; false, with the error value set, when it
		/// cannot be read.
		/// </summary>
		public bool ReopenES12ConfigFile()
		{
			try
			{
				lines.Lines = File.ReadAllLines(fileName, Encoding.GetEncoding(1250));
				bChanged = false;
				iError = 0;
			}
			catch (Exception)
			{
				iError = 1;
			}
			return (0 == iError);
		}

		private void Lines_TextChanged(object sender, EventArgs e)
		{
			bChanged = true;
		}
	}
}
