/*
 * Lists the components held in a Library's byte buffer, draws the selected one and, in edit mode,
 * changes its name, size and pin texts in that buffer. Each list entry maps to a 48-byte record at
 * 48 + 48 × index. Selecting an entry sets poz, and the next paint of picLib asks
 * Library.drawCmpLib to draw that record, then copies the decoded size, name and pin texts into
 * the edit boxes. Edits are written straight into my_lib.pLib and reach the file only through
 * ZapisLib's call to saveLib. Wstaw closes with OK and Anuluj with Ignore; getName and getType
 * expose the typed name and the selected component's name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace ESTool
{
	public partial class EdCmp1 : Form
	{
		private GroupBox groupBox1;

		private Button Wstaw;

		private Button Lib;

		private Button Anuluj;

		private protected TextBox textBox1;

		private Label label1;

		private ListBox listBox1;

		private Label label2;

		private PictureBox picLib;

		private OpenFileDialog openFileDialog1;

		private Button Edycja;

		private TextBox tNrPin;

		private TextBox tOpPin;

		private Label label3;

		private Label label4;

		private Label label5;

		private Label label6;

		private TextBox textBox2;

		private TextBox textBox3;

		private Button AnulujEd;

		private TextBox tbNazwa;

		private Label label7;

		private Button ZapisLib;

		private Label label8;

		private Button usunPin;

		private ListBox listBox2;

		private Button addPin;

		private Button movePin;

		private CheckBox checkBmp;

		private CheckBox checkDot;

		private CheckBox checkHide;

		private CheckBox checkClk;

		private Container components;

		/// <summary>
		/// A field named Name hides the inherited Form.Name inside this class, so each this.Name
		/// here, the one in InitializeComponent included, sets this string and not the form's
		/// control name.
		/// </summary>
		private string Name;

		private string Type;

		/// <summary>
		/// Offset of the selected component's 48-byte record in pLib, 48 + 48 × index, so index 2
		/// gives 144.
		/// </summary>
		private int poz;

		/// <summary>
		/// Offset of the pin record last picked by a click; the pin text handlers write at fixed
		/// offsets from it.
		/// </summary>
		private int pozPin;

		/// <summary>
		/// True while edit mode is on; picLib_MouseDown picks pins only then.
		/// </summary>
		private bool edLib;

		/// <summary>
		/// Set to 1 by each edit of the buffer and to 0 by a save or by entering edit mode.
		/// </summary>
		private int zmLib;

		/// <summary>
		/// The library whose buffer this form reads and edits in place; its nrCmp remembers the
		/// last selected component.
		/// </summary>
		private Library my_lib;

		/// <summary>
		/// Pin number text from the last pick; each paint copies it and namePin into the pin boxes.
		/// </summary>
		private string nrPin;

		private GroupBox groupBox2;

		private string namePin;

		/// <summary>
		/// Starts at the 616-pixel width that Edycja_Click widens and AnulujEd_Click restores. On
		/// any failure the half-built form is disposed and the exception rethrown.
		/// </summary>
		public EdCmp1(Library lib)
		{
			try
			{
				this.InitializeComponent();
				this.my_lib = lib;
				if (this.my_lib.dlLib > 0)
				{
					this.openListBox();
				}
				this.ClientSize = new Size(616, 446);
				base.Text = "EdCmp  " + this.my_lib.nameLib;
				this.listBox2.Items.Add("IN");
				this.listBox2.Items.Add("OUT");
				this.listBox2.Items.Add("I/O");
				this.listBox2.Items.Add("HIZ");
				this.listBox2.Items.Add("OC");
				this.listBox2.Items.Add("PWR");
				this.listBox2.Items.Add("PASSIVE");
				// Insertion needs a loaded library, so OK stays disabled while the library has no
				// file name.
				if (string.IsNullOrEmpty(lib.nameLib))
				{
					this.Wstaw.Enabled = false;
				}
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Builds the controls, lets the form's resources set their texts, sizes and positions, and
		/// hooks the handlers below to their events.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(EdCmp1));
			this.groupBox1 = new GroupBox();
			this.groupBox2 = new GroupBox();
			this.picLib = new PictureBox();
			this.label2 = new Label();
			this.listBox1 = new ListBox();
			this.label1 = new Label();
			this.textBox1 = new TextBox();
			this.Lib = new Button();
			this.Wstaw = new Button();
			this.Anuluj = new Button();
			this.openFileDialog1 = new OpenFileDialog();
			this.Edycja = new Button();
			this.tNrPin = new TextBox();
			this.tOpPin = new TextBox();
			this.label3 = new Label();
			this.label4 = new Label();
			this.label5 = new Label();
			this.label6 = new Label();
			this.textBox2 = new TextBox();
			this.textBox3 = new TextBox();
			this.AnulujEd = new Button();
			this.ZapisLib = new Button();
			this.tbNazwa = new TextBox();
			this.label7 = new Label();
			this.label8 = new Label();
			this.usunPin = new Button();
			this.addPin = new Button();
			this.checkBmp = new CheckBox();
			this.listBox2 = new ListBox();
			this.checkDot = new CheckBox();
			this.checkClk = new CheckBox();
			this.checkHide = new CheckBox();
			this.movePin = new Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((ISupportInitialize)this.picLib).BeginInit();
			base.SuspendLayout();
			this.groupBox1.Controls.Add(this.groupBox2);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.listBox1);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.textBox1);
			this.groupBox1.Controls.Add(this.Lib);
			componentResourceManager.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			this.groupBox2.Controls.Add(this.picLib);
			componentResourceManager.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			componentResourceManager.ApplyResources(this.picLib, "picLib");
			this.picLib.Name = "picLib";
			this.picLib.TabStop = false;
			this.picLib.Paint += new PaintEventHandler(this.picLib_Paint);
			this.picLib.MouseDown += new MouseEventHandler(this.picLib_MouseDown);
			componentResourceManager.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			componentResourceManager.ApplyResources(this.listBox1, "listBox1");
			this.listBox1.Name = "listBox1";
			this.listBox1.SelectedIndexChanged += new EventHandler(this.listBox1_SelectedIndexChanged);
			componentResourceManager.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			this.textBox1.CharacterCasing = CharacterCasing.Upper;
			componentResourceManager.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.Name = "textBox1";
			componentResourceManager.ApplyResources(this.Lib, "Lib");
			this.Lib.Name = "Lib";
			this.Lib.Click += new EventHandler(this.Lib_Click);
			componentResourceManager.ApplyResources(this.Wstaw, "Wstaw");
			this.Wstaw.Name = "Wstaw";
			this.Wstaw.Click += new EventHandler(this.Wstaw_Click);
			componentResourceManager.ApplyResources(this.Anuluj, "Anuluj");
			this.Anuluj.Name = "Anuluj";
			this.Anuluj.Click += new EventHandler(this.Anuluj_Click);
			componentResourceManager.ApplyResources(this.openFileDialog1, "openFileDialog1");
			componentResourceManager.ApplyResources(this.Edycja, "Edycja");
			this.Edycja.Name = "Edycja";
			this.Edycja.Click += new EventHandler(this.Edycja_Click);
			componentResourceManager.ApplyResources(this.tNrPin, "tNrPin");
			this.tNrPin.Name = "tNrPin";
			this.tNrPin.TextChanged += new EventHandler(this.tNrPin_TextChanged);
			componentResourceManager.ApplyResources(this.tOpPin, "tOpPin");
			this.tOpPin.Name = "tOpPin";
			this.tOpPin.TextChanged += new EventHandler(this.tOpPin_TextChanged);
			componentResourceManager.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			componentResourceManager.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			componentResourceManager.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			componentResourceManager.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			componentResourceManager.ApplyResources(this.textBox2, "textBox2");
			this.textBox2.Name = "textBox2";
			this.textBox2.TextChanged += new EventHandler(this.textBox2_TextChanged);
			componentResourceManager.ApplyResources(this.textBox3, "textBox3");
			this.textBox3.Name = "textBox3";
			this.textBox3.TextChanged += new EventHandler(this.textBox3_TextChanged);
			componentResourceManager.ApplyResources(this.AnulujEd, "AnulujEd");
			this.AnulujEd.Name = "AnulujEd";
			this.AnulujEd.Click += new EventHandler(this.AnulujEd_Click);
			componentResourceManager.ApplyResources(this.ZapisLib, "ZapisLib");
			this.ZapisLib.Name = "ZapisLib";
			this.ZapisLib.Click += new EventHandler(this.ZapisLib_Click);
			componentResourceManager.ApplyResources(this.tbNazwa, "tbNazwa");
			this.tbNazwa.Name = "tbNazwa";
			this.tbNazwa.TextChanged += new EventHandler(this.tbNazwa_TextChanged);
			componentResourceManager.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			componentResourceManager.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			componentResourceManager.ApplyResources(this.usunPin, "usunPin");
			this.usunPin.Name = "usunPin";
			componentResourceManager.ApplyResources(this.addPin, "addPin");
			this.addPin.Name = "addPin";
			componentResourceManager.ApplyResources(this.checkBmp, "checkBmp");
			this.checkBmp.Name = "checkBmp";
			componentResourceManager.ApplyResources(this.listBox2, "listBox2");
			this.listBox2.Name = "listBox2";
			componentResourceManager.ApplyResources(this.checkDot, "checkDot");
			this.checkDot.Name = "checkDot";
			componentResourceManager.ApplyResources(this.checkClk, "checkClk");
			this.checkClk.Name = "checkClk";
			componentResourceManager.ApplyResources(this.checkHide, "checkHide");
			this.checkHide.Name = "checkHide";
			componentResourceManager.ApplyResources(this.movePin, "movePin");
			this.movePin.Name = "movePin";
			componentResourceManager.ApplyResources(this, "$this");
			base.Controls.Add(this.movePin);
			base.Controls.Add(this.checkHide);
			base.Controls.Add(this.checkClk);
			base.Controls.Add(this.checkDot);
			base.Controls.Add(this.checkBmp);
			base.Controls.Add(this.addPin);
			base.Controls.Add(this.usunPin);
			base.Controls.Add(this.label8);
			base.Controls.Add(this.label7);
			base.Controls.Add(this.tbNazwa);
			base.Controls.Add(this.ZapisLib);
			base.Controls.Add(this.AnulujEd);
			base.Controls.Add(this.label5);
			base.Controls.Add(this.label6);
			base.Controls.Add(this.textBox2);
			base.Controls.Add(this.textBox3);
			base.Controls.Add(this.label4);
			base.Controls.Add(this.label3);
			base.Controls.Add(this.tOpPin);
			base.Controls.Add(this.Edycja);
			base.Controls.Add(this.Wstaw);
			base.Controls.Add(this.Anuluj);
			base.Controls.Add(this.groupBox1);
			base.Controls.Add(this.tNrPin);
			base.Controls.Add(this.listBox2);
			base.FormBorderStyle = FormBorderStyle.Fixed3D;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			this.Name = "EdCmp1";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			((ISupportInitialize)this.picLib).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void Anuluj_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.Ignore;
		}

		/// <summary>
		/// A cancelled file dialog still rebuilds the list from the buffer already loaded. A failed
		/// openLib leaves dlLib 0 and nameLib empty, so openListBox returns false and OK is
		/// disabled.
		/// </summary>
		private void Lib_Click(object sender, EventArgs e)
		{
			if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				this.Name = this.openFileDialog1.FileName;
				this.my_lib.openLib(this.openFileDialog1.FileName);
			}
			if (this.openListBox())
			{
				this.picLib.Invalidate();
			}
			base.Text = "EdCmp  " + this.my_lib.nameLib;
			this.Wstaw.Enabled = !string.IsNullOrEmpty(this.my_lib.nameLib);
		}

		/// <summary>
		/// Fills listBox1 with the names of consecutive 48-byte records after the 48-byte header,
		/// each name a length byte followed by that many characters. It stops at the end of the
		/// buffer or when the next record has 255 in both bytes 16 and 17, and leaves
		/// my_lib.poczPin at the offset just after the last name read, which drawCmpLib treats as
		/// the end of the component table. Returns false when no library is loaded.
		/// </summary>
		private bool openListBox()
		{
			string text = null;
			this.listBox2.Items.Add("IN");
			this.listBox2.Items.Add("OUT");
			this.listBox2.Items.Add("I/O");
			this.listBox2.Items.Add("HIZ");
			this.listBox2.Items.Add("OC");
			this.listBox2.Items.Add("PWR");
			this.listBox2.Items.Add("PASSIVE");
			// Preselects PASSIVE, index 6 of the pin types.
			this.listBox2.SelectedIndex = 6;
			this.listBox1.Items.Clear();
			this.poz = 48;
			if (this.my_lib.dlLib > 0)
			{
				while (this.poz < this.my_lib.dlLib)
				{
					int num = (int)this.my_lib.pLib[this.poz];
					text = "";
					for (int i = 0; i < num; i++)
					{
						char value = Convert.ToChar(this.my_lib.pLib[this.poz + 1 + i]);
						text += value.ToString();
					}
					this.listBox1.Items.Add(text);
					this.poz += 48;
					this.my_lib.poczPin = this.poz;
					if (this.my_lib.pLib[this.poz + 16] == 255 && this.my_lib.pLib[this.poz + 17] == 255)
					{
						break;
					}
				}
				// Restores the previously selected component, or selects the first when the list is
				// shorter (another library).
				this.listBox1.SelectedIndex = (this.my_lib.nrCmp < this.listBox1.Items.Count) ? this.my_lib.nrCmp : 0;
				// Same formula as listBox1_SelectedIndexChanged: index 0 gives 48.
				this.poz = this.listBox1.SelectedIndex * 48 + 48;
				return true;
			}
			return false;
		}

		private void Wstaw_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The text is upper case because textBox1 forces CharacterCasing.Upper.
		/// </summary>
		public string getName()
		{
			string text = this.textBox1.Text;
			return text;
		}

		public void setName(string Text)
		{
			this.textBox1.Text = Text;
			this.Name = Text;
		}

		/// <summary>
		/// The name of the component last selected in listBox1; null before any selection.
		/// </summary>
		public string getType()
		{
			string text = this.Type;
			return text;
		}

		/// <summary>
		/// Runs only when the buffer holds more than 32 bytes. After drawing the record at poz it
		/// copies what drawCmpLib left in my_lib into the boxes: width and height in pixels (tens ×
		/// 10, so 8 becomes 80), the record's name, the picked pin's texts and whether the body is
		/// a bitmap. The width and height handlers ignore these echoed values because they equal
		/// the record's bytes.
		/// </summary>
		private void picLib_Paint(object sender, PaintEventArgs e)
		{
			string text = "";
			if (this.my_lib.dlLib > 32)
			{
				Graphics pG = e.Graphics;
				this.my_lib.drawCmpLib(pG, this.poz);
				int i = this.my_lib.szer * 10;
				this.textBox2.Text = i.ToString();
				int j = this.my_lib.wys * 10;
				this.textBox3.Text = j.ToString();
				int num = (int)this.my_lib.pLib[this.poz];
				for (int k = 0; k < num; k++)
				{
					char value = Convert.ToChar(this.my_lib.pLib[this.poz + 1 + k]);
					text += value.ToString();
				}
				this.tbNazwa.Text = text;
				this.tNrPin.Text = this.nrPin;
				this.tOpPin.Text = this.namePin;
				if (this.my_lib.iBmp != 0)
				{
					this.checkBmp.Checked = true;
					return;
				}
				this.checkBmp.Checked = false;
			}
		}

		/// <summary>
		/// While editing, a click on a pin lead picks that pin: pozPin points at its record and the
		/// next paint shows its number and name in the pin boxes, where typing changes them.
		/// </summary>
		private unsafe void picLib_MouseDown(object sender, MouseEventArgs e)
		{
			int wsk = 0;
			if (this.edLib && this.my_lib.dlLib > 32 && this.my_lib.findPin(e.X, e.Y, this.poz, &wsk))
			{
				this.pozPin = wsk;
				this.nrPin = "";
				// In a pin record byte 2 is the number length with characters from byte 3, and
				// byte 7 the name length with characters from byte 8.
				for (int i = 0; i < (int)this.my_lib.pLib[wsk + 2]; i++)
				{
					this.nrPin += Convert.ToChar(this.my_lib.pLib[wsk + 3 + i]).ToString();
				}
				this.namePin = "";
				for (int j = 0; j < (int)this.my_lib.pLib[wsk + 7]; j++)
				{
					this.namePin += Convert.ToChar(this.my_lib.pLib[wsk + 8 + j]).ToString();
				}
				this.picLib.Invalidate();
			}
		}

		/// <summary>
		/// A list cleared for a reload leaves no item selected; nrCmp then keeps the component
		/// that openListBox selects again.
		/// </summary>
		private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.listBox1.SelectedIndex < 0)
			{
				return;
			}
			this.Type = "";
			int selectedIndex = this.listBox1.SelectedIndex;
			this.my_lib.nrCmp = selectedIndex;
			this.poz = selectedIndex * 48 + 48;
			this.picLib.Invalidate();
			this.Type = this.listBox1.SelectedItem.ToString();
		}

		/// <summary>
		/// Widens the form to 816 pixels and turns on edit mode; save stays disabled until an edit
		/// enables it.
		/// </summary>
		private void Edycja_Click(object sender, EventArgs e)
		{
			this.ClientSize = new Size(816, 446);
			this.edLib = true;
			this.ZapisLib.Enabled = false;
			this.zmLib = 0;
		}

		/// <summary>
		/// Edits already written to pLib stay in the buffer; nothing is restored on leaving edit
		/// mode.
		/// </summary>
		private void AnulujEd_Click(object sender, EventArgs e)
		{
			this.ClientSize = new Size(616, 446);
			this.edLib = false;
		}

		/// <summary>
		/// Writes the name into the record at poz as a length byte and at most 10 characters, each
		/// cast to a byte, so a 12-character name keeps its first 10. Bytes of an earlier, longer
		/// name past the new length stay in place but are no longer counted.
		/// </summary>
		private void tbNazwa_TextChanged(object sender, EventArgs e)
		{
			string text = "";
			text = this.tbNazwa.Text;
			int length = text.Length;
			if (length > 10)
			{
				length = 10;
			}
			this.my_lib.pLib[this.poz] = (byte)length;
			for (int i = 0; i < length; i++)
			{
				this.my_lib.pLib[this.poz + 1 + i] = (byte)text[i];
			}
			this.ZapisLib.Enabled = true;
			this.zmLib = 1;
		}

		/// <summary>
		/// Writes into the pin record at pozPin that picLib_MouseDown picked (before a pick pozPin
		/// is 0, the unread file header): the pin number goes to offsets 2 to 6 of it. The number
		/// is limited to 4 characters and the name to 6.
		/// </summary>
		private void tNrPin_TextChanged(object sender, EventArgs e)
		{
			string text = "";
			text = "";
			text = this.tNrPin.Text;
			int length = text.Length;
			if (length > 4)
			{
				length = 4;
			}
			this.my_lib.pLib[this.pozPin + 2] = (byte)length;
			for (int i = 0; i < length; i++)
			{
				this.my_lib.pLib[this.pozPin + 3 + i] = (byte)text[i];
			}
			this.nrPin = text;
			this.picLib.Invalidate();
			this.ZapisLib.Enabled = true;
			this.zmLib = 1;
		}

		/// <summary>
		/// Pin-name counterpart of tNrPin_TextChanged: length at offset 7 and up to 6 characters
		/// from offset 8, ending before byte 14, where the pin's side is kept.
		/// </summary>
		private void tOpPin_TextChanged(object sender, EventArgs e)
		{
			string text = "";
			text = "";
			text = this.tOpPin.Text;
			int length = text.Length;
			if (length > 6)
			{
				length = 6;
			}
			this.my_lib.pLib[this.pozPin + 7] = (byte)length;
			for (int i = 0; i < length; i++)
			{
				this.my_lib.pLib[this.pozPin + 8 + i] = (byte)text[i];
			}
			this.namePin = text;
			this.picLib.Invalidate();
			this.ZapisLib.Enabled = true;
			this.zmLib = 1;
		}

		/// <summary>
		/// The paint shows the size in tens times 10, so a typed width is taken once it is a whole
		/// number of tens that differs from the record's. A bitmap body keeps the size its bitmap
		/// is read with.
		/// </summary>
		private void textBox2_TextChanged(object sender, EventArgs e)
		{
			int i;
			if (int.TryParse(this.textBox2.Text, out i) && (i % 10) == 0 && (i / 10) != this.my_lib.pLib[this.poz + 21] && this.my_lib.iBmp == 0)
			{
				this.my_lib.pLib[this.poz + 21] = (byte)(i / 10);
				this.ZapisLib.Enabled = true;
				this.zmLib = 1;
				this.picLib.Invalidate();
			}
		}

		/// <summary>
		/// Height counterpart of textBox2_TextChanged, for byte 22 of the record.
		/// </summary>
		private void textBox3_TextChanged(object sender, EventArgs e)
		{
			int i;
			if (int.TryParse(this.textBox3.Text, out i) && (i % 10) == 0 && (i / 10) != this.my_lib.pLib[this.poz + 22] && this.my_lib.iBmp == 0)
			{
				this.my_lib.pLib[this.poz + 22] = (byte)(i / 10);
				this.ZapisLib.Enabled = true;
				this.zmLib = 1;
				this.picLib.Invalidate();
			}
		}

		/// <summary>
		/// Marks the buffer saved only when saveLib returns true; an exception from its file calls
		/// is not caught here.
		/// </summary>
		private void ZapisLib_Click(object sender, EventArgs e)
		{
			if (this.my_lib.saveLib())
			{
				this.ZapisLib.Enabled = false;
				this.zmLib = 0;
			}
		}
	}
}
