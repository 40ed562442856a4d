using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using ESTool;
using TD.SandBar;
using Xunit;
using static ESTool.Tests.CommunicationTests;

namespace ESTool.Tests
{
	/// <summary>
	/// The schematic editor as the program joins it: Sch's menus and mouse handlers working on the
	/// sheet buffer, sheet's drawing, the component library and Form1.OpenSchFile.
	/// </summary>
	public class SchematicTests : IDisposable
	{
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		static readonly ResourceManager mres = new ResourceManager("ESTool.Resource", typeof(Sch).Assembly);
		static readonly string libFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ES15.Lib");
		readonly string dir = Path.Combine(Path.GetTempPath(), "sch" + Guid.NewGuid().ToString("N"));

		public SchematicTests() { Directory.CreateDirectory(dir); }
		public void Dispose() { try { Directory.Delete(dir, true); } catch (IOException) { } }

		static object Get(object o, string name) { return o.GetType().GetField(name, All).GetValue(o); }
		static object Call(object o, string name, params object[] a) { return o.GetType().GetMethod(name, All).Invoke(o, a); }
		static void Menu(Sch s, string item) { ((ToolbarItemBase)Get(s, item)).RaiseActivate(); }
		static sheet Sheet(Sch s) { return (sheet)Get(s, "sch"); }
		static void Mouse(Sch s, string ev, int x, int y)
		{
			typeof(Control).GetMethod("On" + ev, All).Invoke(s, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
		}
		static void Click(Sch s, int x, int y) { Mouse(s, "MouseDown", x, y); Mouse(s, "MouseUp", x, y); }
		static void Drag(Sch s, int x0, int y0, int x1, int y1) { Mouse(s, "MouseDown", x0, y0); Mouse(s, "MouseMove", x1, y1); Mouse(s, "MouseUp", x1, y1); }
		static void Key(Sch s, Keys k) { typeof(Control).GetMethod("OnKeyDown", All).Invoke(s, new object[] { new KeyEventArgs(k) }); }
		static int X(sheet sh, int poz) { return sh.pS[poz] + sh.pS[poz + 1] * 256; }


		static void TypeText(string text, bool net)
		{
			WhenShown<EdTekst>(f =>
			{
				foreach (Control c in f.Controls)
				{
					if (c is TextBox) c.Text = text;
					if (c is CheckBox) ((CheckBox)c).Checked = net;
				}
				((Button)f.AcceptButton).PerformClick();
			});
		}

		static void ChooseCmp(string type)
		{
			WhenShown<EdCmp1>(f =>
			{
				((ListBox)Get(f, "listBox1")).SelectedItem = type;
				((Control)Get(f, "picLib")).Refresh();
				((Button)Get(f, "Wstaw")).PerformClick();
			});
		}

		Sch NewSch(string name)
		{
			Sch s = new Sch(Path.Combine(dir, name), true, mres);
			s.InitializeCmpLibrary(libFile);
			return s;
		}

		/// <summary>Places a line, a junction, a text and a component from the menus at 1:1.</summary>
		[Fact]
		public void MenusAndClicksPlaceLineJunctionTextAndComponent()
		{
			Sch s = NewSch("a.sch");
			sheet sh = Sheet(s);
			Menu(s, "menuAddLine");
			Click(s, 101, 198);
			Mouse(s, "MouseMove", 250, 200);
			Assert.Equal(4, sh.wstaw);
			Click(s, 302, 203);
			Assert.Equal(new[] { 100, 200, 300, 200 }, new[] { X(sh, 17), X(sh, 19), X(sh, 21), X(sh, 23) });
			Menu(s, "menuAddJnc");
			Click(s, 200, 200);
			Click(s, 300, 200);
			Key(s, Keys.Escape);
			Click(s, 400, 400);
			TypeText("A12", true);
			Menu(s, "menuAddText");
			Click(s, 120, 180);
			ChooseCmp("AND2");
			Menu(s, "menuAddCmp");
			Click(s, 500, 300);
			Assert.Equal(new byte[] { 0x10, 0x20, 0x20, 0x30, 0x70 }, new[] { sh.pS[16], sh.pS[32], sh.pS[48], sh.pS[64], sh.pS[96] });
			Assert.Equal(new[] { 120, 180, 3, 1 }, new[] { X(sh, 65), X(sh, 67), sh.pS[72], (int)sh.pS[70] });
			Assert.Equal("A12", "" + (char)sh.pS[73] + (char)sh.pS[74] + (char)sh.pS[75]);
			Assert.Equal(new[] { 500, 300, 0, 3 }, new[] { X(sh, 108), X(sh, 110), sh.pS[96 + 33], sh.pS[96 + 49] });
			Assert.Equal("AND2", System.Text.Encoding.ASCII.GetString(sh.pS, 96 + 18, sh.pS[96 + 17]));
			Assert.Equal(1, s.zmiana);
		}

		/// <summary>
		/// Form1.OpenSchFile opens each schematic in a "Sch" tab with its library, CTRL_PROP and
		/// restored view, refuses a missing file, and Print all puts one sheet on each page.
		/// </summary>
		[Fact]
		public void OpenedSchematicsAreTabsThatPrintOnePerPage()
		{
			string a = SavedLine("a.sch", 200), b = SavedLine("b.sch", 400);
			using (Form1 f = new Form1(""))
			{
				typeof(Form1).GetField("szNewLibFileName", All).SetValue(f, libFile);
				RECENT_SCH_DATA data = new RECENT_SCH_DATA();
				data.xOffset = -30;
				data.yOffset = -40;
				data.zoom = 1;
				data.bNewComponents = true;
				Assert.True(f.OpenSchFile(a, Guid.Empty, null, data, false) && f.OpenSchFile(b, Guid.Empty, null, null, false));
				Assert.False(f.OpenSchFile(Path.Combine(dir, "none.sch"), Guid.Empty, null, null, false));
				TD.SandDock.SandDockManager sdm = (TD.SandDock.SandDockManager)Get(f, "sandDockManager1");
				TD.SandDock.DockControl[] docs = sdm.Documents;
				Sch sa = (Sch)docs[0].Controls[0];
				CTRL_PROP cp = (CTRL_PROP)sa.Tag;
				Assert.Equal(new object[] { 2, "Sch", "a.sch", 1, a, -30, -40 }, new object[] { docs.Length, docs[0].Name, docs[0].TabText, cp.filetype, cp.filename, sa.SheetXOffset, sa.SheetYOffset });
				Assert.True(sa.UsingNewComponents && ((Library)Get(sa, "lib")).dlLib > 0);

				// A text document's page stays blank.
				string t = Path.Combine(dir, "t.txt");
				File.WriteAllText(t, "text");
				Assert.True(f.OpenTxtFile(t, Guid.Empty, 3, null, null));
				PrintDocument pd = new PrintDocument();
				TD.SandDock.DockControl[] gdocs = sdm.GetDockControls(TD.SandDock.DockSituation.Document);
				Module1.RetrieveTabDocsOrder(gdocs);
				Static("gdocs", gdocs);
				Static("gpdoc", pd);
				Static("gPagesToPrint", 3);
				Static("gCurPagePrinted", 1);
				pd.PrintPage += (PrintPageEventHandler)Delegate.CreateDelegate(typeof(PrintPageEventHandler), f, "PrintPageHandler");
				Call(f, "PrepareSchDocumentToPrint");
				for (int i = 0; i < 3; i++)
				{
					string file = ((CTRL_PROP)gdocs[i].Controls[0].Tag).filename;
					int y = file == a ? 130 : 250;
					Bitmap page = PrintPage(pd, new Rectangle(0, 0, 1000, 700));
					Assert.True((Dark(page, 120, y) == (file != t)) && !Dark(page, 120, 380 - y));
				}
			}
		}

		static void Static(string name, object v) { typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, v); }

		string SavedLine(string name, int y)
		{
			Sch s = NewSch(name);
			Menu(s, "menuAddLine");
			Click(s, 100, y);
			Click(s, 300, y);
			s.schSave();
			return Path.Combine(dir, name);
		}

		/// <summary>
		/// Paint draws the sheet 1:1 in its frame (toggled by the frame menu) with a net label's
		/// live value while those are on, scrolled by a pan, and fitted at full size.
		/// </summary>
		[Fact]
		public void PaintDrawsTheSheetAtOneToOneAndAtFullSize()
		{
			Sch s = NewSch("p.sch");
			Menu(s, "menuAddLine");
			Click(s, 100, 200);
			Click(s, 300, 200);
			Bitmap b = Paint(s);
			Assert.True(Dark(b, 200, 200) && Dark(b, 20, 500) && Dark(b, 90, 500));
			Menu(s, "menuRamka");
			b = Paint(s);
			Assert.True(Dark(b, 20, 500) && !Dark(b, 90, 500));
			Menu(s, "menuRamka");
			Assert.False(Dark(Paint(s), 20, 500));
			TypeText("A1", true);
			Menu(s, "menuAddText");
			Click(s, 600, 400);
			sheet sh = Sheet(s);
			sh.findNet();
			sh.Net[0].varValue = "1";
			Assert.False(Ink(Paint(s), 622, 390, 640, 399));
			sh.rsNet = true;
			Assert.True(Ink(Paint(s), 622, 390, 640, 399));
			sh.rsNet = false;
			Drag(s, 500, 500, 450, 480);
			Assert.Equal(new[] { -50, -20 }, new[] { s.SheetXOffset, s.SheetYOffset });
			b = Paint(s);
			Assert.True(Dark(b, 150, 180) && !Dark(b, 200, 200));
			Menu(s, "menuFull");
			s.Size = new Size(775, 565);
			Assert.True(Dark(Paint(s), 100, 100));
		}

		static Bitmap Paint(Sch s)
		{
			Bitmap b = new Bitmap(1600, 1200);
			Graphics g = Graphics.FromImage(b);
			g.Clear(Color.White);
			Call(s, "Sch_Paint", s, new PaintEventArgs(g, new Rectangle(0, 0, 1600, 1200)));
			return b;
		}

		static bool Ink(Bitmap b, int x0, int y0, int x1, int y1)
		{
			for (int x = x0; x <= x1; x++)
				for (int y = y0; y <= y1; y++)
					if (b.GetPixel(x, y).GetBrightness() < 0.8) return true;
			return false;
		}

		static bool Dark(Bitmap b, int x, int y)
		{
			for (int i = -1; i <= 1; i++)
				for (int j = -1; j <= 1; j++)
					if (b.GetPixel(x + i, y + j).GetBrightness() < 0.3) return true;
			return false;
		}

		/// <summary>
		/// Move picks an item up and drops it where the button is let go, Delete removes the item
		/// clicked, Select marks it.
		/// </summary>
		[Fact]
		public void MoveDeleteAndSelectWorkOnTheItemClicked()
		{
			Sch s = NewSch("m.sch");
			sheet sh = Sheet(s);
			Menu(s, "menuAddLine");
			Click(s, 100, 200);
			Click(s, 300, 200);
			Menu(s, "menuAddJnc");
			Click(s, 200, 200);
			Key(s, Keys.Escape);
			TypeText("T1", false);
			Menu(s, "menuAddText");
			Click(s, 400, 100);
			ChooseCmp("RES");
			Menu(s, "menuAddCmp");
			Click(s, 600, 300);
			Menu(s, "menuMove");
			Drag(s, 201, 199, 251, 259);
			Drag(s, 150, 201, 150, 251);
			Drag(s, 615, 310, 715, 410);
			Assert.Equal(new[] { 100, 250, 300, 250, 250, 260 }, new[] { X(sh, 17), X(sh, 19), X(sh, 21), X(sh, 23), X(sh, 33), X(sh, 35) });
			Assert.Equal(new[] { 700, 400, 700, 390 }, new[] { X(sh, 80 + 12), X(sh, 80 + 14), X(sh, 80 + 35), X(sh, 80 + 37) });
			Key(s, Keys.Escape);
			Menu(s, "menuDelete");
			Click(s, 405, 95);
			Assert.Equal(0x70, sh.pS[48]);
			Key(s, Keys.Escape);
			Menu(s, "menuSel1");
			Click(s, 250, 260);
			Assert.Equal(new[] { 0, 64, 0 }, new int[] { sh.pS[16 + 10], sh.pS[32 + 5], sh.pS[48 + 34] });
		}

		/// <summary>
		/// A dragged field selects what lies inside; Move drags the block (lines cut by the field
		/// stretch), Copy and Paste add the block again, carried whole by the next drag.
		/// </summary>
		[Fact]
		public void FieldIsSelectedMovedCopiedAndPasted()
		{
			Sch s = NewSch("f.sch");
			sheet sh = Sheet(s);
			Menu(s, "menuAddLine");
			Click(s, 100, 200);
			Click(s, 300, 200);
			Menu(s, "menuAddJnc");
			Click(s, 200, 200);
			Key(s, Keys.Escape);
			Menu(s, "menuSelField");
			Mouse(s, "MouseDown", 150, 150);
			Mouse(s, "MouseMove", 350, 250);
			Assert.Equal(5, sh.MDown);
			Mouse(s, "MouseUp", 350, 250);
			Assert.Equal(new[] { 4, 64 }, new int[] { sh.pS[16 + 10], sh.pS[32 + 5] });
			Menu(s, "menuSelMove");
			Drag(s, 500, 500, 500, 520);
			Assert.Equal(new[] { 100, 200, 300, 220, 200, 220 }, new[] { X(sh, 17), X(sh, 19), X(sh, 21), X(sh, 23), X(sh, 33), X(sh, 35) });
			Menu(s, "menuSelCopy");
			Menu(s, "menuSelPaste");
			Assert.Equal(16 + 64, sh.lengthS);
			Drag(s, 500, 500, 600, 500);
			Assert.Equal(new[] { 200, 200, 400, 220, 100, 200, 300, 220, 300, 220, 200, 220 }, new[] { X(sh, 17), X(sh, 19), X(sh, 21),
				X(sh, 23), X(sh, 33), X(sh, 35), X(sh, 37), X(sh, 39), X(sh, 49), X(sh, 51), X(sh, 65), X(sh, 67) });
		}

		/// <summary>
		/// Save first keeps the file on disk as the .Bch backup and raises the version text in the
		/// title block; the file read again holds the same sheet.
		/// </summary>
		[Fact]
		public void SaveKeepsABackupAndRaisesTheVersion()
		{
			string file = Path.Combine(dir, "v.sch");
			Sch s = NewSch("v.sch");
			sheet sh = Sheet(s);
			TypeText("Rev 1.9", false);
			Menu(s, "menuAddText");
			Click(s, 1100, 1070);
			Paint(s);
			Menu(s, "menuSave");
			Assert.Equal(16, new FileInfo(Path.Combine(dir, "v.Bch")).Length);
			Assert.Equal("Rev 1.10", Text(sh, 16));
			Assert.Equal(0x31, sh.pS[32]);
			Assert.Equal(0, s.zmiana);
			Sch r = new Sch(file, false, mres);
			Assert.Equal(0, r.GetErrorValue());
			Assert.Equal(File.ReadAllBytes(file), Sheet(r).pS.Take(Sheet(r).lengthS));
			r.schSave();
			Assert.Equal("Rev 1.10", Text(new Sch(Path.Combine(dir, "v.Bch"), false, mres), 16));
			Assert.Equal("Rev 1.11", Text(Sheet(r), 16));
		}

		static string Text(Sch s, int poz) { return Text(Sheet(s), poz); }
		static string Text(sheet sh, int poz)
		{
			string str = "";
			for (int i = 0; i < sh.pS[poz + 8]; i++) str += (char)sh.pS[poz + (i < 7 ? 9 : 10) + i];
			return str;
		}

		/// <summary>
		/// Every component of the shipped ES15.Lib can be placed, is drawn and gets a number from
		/// Renumber.
		/// </summary>
		[Fact]
		public void ShippedLibraryComponentsArePlacedDrawnAndRenumbered()
		{
			Sch s = NewSch("l.sch");
			sheet sh = Sheet(s);
			string[] names = { "RES", "LAMP", "SWITCH", "COIL", "AND2", "OR2", "NOT" };
			for (int i = 0; i < names.Length; i++)
			{
				ChooseCmp(names[i]);
				Menu(s, "menuAddCmp");
				Click(s, 100 + i * 100, 300);
			}
			TypeText("U", false);
			Menu(s, "menuNum");
			Bitmap b = Paint(s);
			int poz = 16;
			for (int i = 0; i < names.Length; i++)
			{
				Assert.Equal("U" + (X(sh, poz + 12) / 100), System.Text.Encoding.ASCII.GetString(sh.pS, poz + 2, sh.pS[poz + 1]));
				Assert.True(Dark(b, 95 + i * 100, 310));
				poz = Next(sh, poz);
			}
			Assert.Equal(sh.lengthS, poz);
		}

		static int Next(sheet sh, int poz)
		{
			int dl = sh.pS[poz + 49] * 16 + 80 + ((sh.pS[poz + 28] * sh.pS[poz + 30]) + 1) * sh.pS[poz + 64];
			return poz + (dl + 15) / 16 * 16;
		}

		/// <summary>
		/// A component whose bitmap makes its record end one byte past a multiple of 16 is
		/// inserted, drawn and numbered like any other, and the components after it too.
		/// </summary>
		[Fact]
		public void ComponentEndingOneBytePastA16ByteStepIsInserted()
		{
			byte[] lib = new byte[160 + 192];
			lib[48] = 1;
			lib[49] = (byte)'W';
			lib[48 + 16] = 10;
			lib[48 + 18] = 9;
			lib[48 + 21] = 12;
			lib[48 + 22] = 1;
			lib[48 + 23] = 1;
			lib[48 + 28] = 1;
			lib[96 + 16] = lib[96 + 17] = 255;
			lib[144] = 1;
			lib[144 + 14] = 0;
			lib[144 + 15] = 1;
			for (int i = 161; i < 160 + 177; i++) lib[i] = 0xff;
			string file = Path.Combine(dir, "w.Lib");
			File.WriteAllBytes(file, lib);
			Sch s = NewSch("w.sch");
			sheet sh = Sheet(s);
			ChooseCmp("RES");
			Menu(s, "menuAddCmp");
			Click(s, 400, 500);
			s.InitializeCmpLibrary(file);
			ChooseCmp("W");
			Menu(s, "menuAddCmp");
			Click(s, 100, 300);
			Assert.Equal(16 + 288 + 112, sh.lengthS);
			TypeText("K", false);
			Menu(s, "menuNum");
			Assert.Equal("K2", System.Text.Encoding.ASCII.GetString(sh.pS, 16 + 288 + 2, 2));
			Assert.True(Dark(Paint(s), 395, 510));
		}

		/// <summary>
		/// Renumber steps over a component of three parts, whose part table is 32 bytes, to the
		/// component after it.
		/// </summary>
		[Fact]
		public void RenumberStepsOverAComponentOfThreeParts()
		{
			Sch s = NewSch("n.sch");
			sheet sh = Sheet(s);
			byte[] a = new byte[96], b = new byte[80];
			a[0] = b[0] = 0x70;
			a[12] = 100;
			b[12] = 200;
			a[14] = b[14] = 200;
			a[16] = b[16] = 0x41;
			a[44] = 3;
			b[44] = 1;
			a.CopyTo(sh.pS, 16);
			b.CopyTo(sh.pS, 16 + 96);
			sh.lengthS = 16 + 96 + 80;
			TypeText("K", false);
			Menu(s, "menuNum");
			Assert.Equal(new[] { "K1", "K2" }, new[] { System.Text.Encoding.ASCII.GetString(sh.pS, 16 + 2, sh.pS[16 + 1]),
				System.Text.Encoding.ASCII.GetString(sh.pS, 112 + 2, sh.pS[112 + 1]) });
		}

		/// <summary>
		/// A pasted text goes after the junctions a file stores with tag 96, so the component after
		/// the texts is still drawn.
		/// </summary>
		[Fact]
		public void PastedTextGoesAfterTag96Junctions()
		{
			Sch s = NewSch("j.sch");
			sheet sh = Sheet(s);
			Menu(s, "menuAddJnc");
			Click(s, 200, 200);
			Key(s, Keys.Escape);
			sh.pS[16] = 0x60;
			TypeText("T1", false);
			Menu(s, "menuAddText");
			Click(s, 400, 100);
			ChooseCmp("RES");
			Menu(s, "menuAddCmp");
			Click(s, 600, 300);
			Menu(s, "menuSel1");
			Click(s, 405, 95);
			Menu(s, "menuSelCopy");
			Menu(s, "menuSelPaste");
			Assert.Equal(new byte[] { 0x60, 0x30, 0x30, 0x70 }, new[] { sh.pS[16], sh.pS[32], sh.pS[64], sh.pS[96] });
			Assert.True(Dark(Paint(s), 620, 300));
		}

		/// <summary>
		/// A component without bitmap in orientation 7 is outlined at its own size, and the title
		/// block's logo keeps its size when the sheet is panned.
		/// </summary>
		[Fact]
		public void OrientationSevenOutlineAndPannedLogoKeepTheirSize()
		{
			Sch s = NewSch("o.sch");
			sheet sh = Sheet(s);
			ChooseCmp("RES");
			Menu(s, "menuAddCmp");
			Click(s, 600, 300);
			sh.pS[16 + 33] = 7;
			Bitmap logo = new Bitmap(16, 16);
			Graphics.FromImage(logo).Clear(Color.Black);
			typeof(sheet).GetField("eBmp", All).SetValue(sh, logo);
			Drag(s, 500, 500, 450, 480);
			Bitmap b = Paint(s);
			Assert.True(Dark(b, 570, 300) && !Dark(b, 750, 300));
			Assert.True(Dark(b, 170, 1045));
		}

		/// <summary>
		/// The component editor: a library loaded after it opened without one allows Insert, a
		/// cleared selection (as Windows' Items.Clear gives) is no fault, loading a shorter library
		/// with a later component selected selects its first, and a typed width is taken.
		/// </summary>
		[Fact]
		public void ComponentEditorLoadsLibrariesAndTakesATypedWidth()
		{
			string file = Path.Combine(dir, "e.Lib");
			File.Copy(libFile, file);
			byte[] small = new byte[160];
			small[48] = 1;
			small[49] = (byte)'W';
			small[48 + 21] = 4;
			small[48 + 22] = 2;
			small[96 + 16] = small[96 + 17] = 255;
			File.WriteAllBytes(Path.Combine(dir, "w.Lib"), small);
			using (EdCmp1 f = new EdCmp1(new Library()))
			{
				f.Show();
				AnswerFile(file);
				((Button)Get(f, "Lib")).PerformClick();
				Assert.True(((Button)Get(f, "Wstaw")).Enabled);
				ListBox list = (ListBox)Get(f, "listBox1");
				list.SelectedItem = "NOT";
				list.ClearSelected();
				AnswerFile(Path.Combine(dir, "w.Lib"));
				((Button)Get(f, "Lib")).PerformClick();
				Assert.Equal("W", f.getType());
				AnswerFile(file);
				((Button)Get(f, "Lib")).PerformClick();
				((Button)Get(f, "Edycja")).PerformClick();
				((Control)Get(f, "textBox2")).Text = "80";
				Library lib = (Library)Get(f, "my_lib");
				Assert.True(lib.pLib[48 + 21] == 8 && ((Button)Get(f, "ZapisLib")).Enabled);
			}
		}

		/// <summary>
		/// A library or sheet whose extension has B first already (a backup opened again) is
		/// saved over itself, with no backup.
		/// </summary>
		[Fact]
		public void LibraryAndSheetWithBExtensionAreSaved()
		{
			string file = Path.Combine(dir, "e.BIB");
			File.Copy(libFile, file);
			Library lib = new Library();
			lib.openLib(file);
			lib.pLib[49] = (byte)'X';
			Assert.True(lib.saveLib());
			Assert.Equal((byte)'X', File.ReadAllBytes(file)[49]);
			Sch s = NewSch("s.Bch");
			Menu(s, "menuAddLine");
			Click(s, 100, 200);
			Click(s, 300, 200);
			Assert.True(s.schSave());
			Assert.Equal(32, new FileInfo(Path.Combine(dir, "s.Bch")).Length);
		}

		/// <summary>
		/// Records stay grouped lines, junctions, texts, components whatever order they are added
		/// in, and deleting one closes the gap.
		/// </summary>
		[Fact]
		public void RecordsStayGroupedAndDeletingClosesTheGap()
		{
			Sch s = NewSch("g.sch");
			sheet sh = Sheet(s);
			ChooseCmp("RES");
			Menu(s, "menuAddCmp");
			Click(s, 600, 300);
			TypeText("T1", false);
			Menu(s, "menuAddText");
			Click(s, 400, 100);
			Menu(s, "menuAddJnc");
			Click(s, 200, 200);
			Key(s, Keys.Escape);
			Menu(s, "menuAddLine");
			Click(s, 100, 200);
			Click(s, 300, 200);
			Assert.Equal(new byte[] { 0x10, 0x20, 0x30, 0x31, 0x70 }, new[] { sh.pS[16], sh.pS[32], sh.pS[48], sh.pS[64], sh.pS[80] });
			Menu(s, "menuDelete");
			Click(s, 200, 200);
			Click(s, 150, 200);
			Assert.Equal(new byte[] { 0x30, 0x70 }, new[] { sh.pS[16], sh.pS[48] });
			Assert.Equal(48 + 112, sh.lengthS);
		}

		/// <summary>
		/// Hit tests: a junction and a line within 4 units, a text in the band above its baseline,
		/// a component inside its body or on its type text; a junction is taken before the line
		/// it lies on.
		/// </summary>
		[Fact]
		public unsafe void HitTestsFindItemsWithinTheirTolerance()
		{
			Sch s = NewSch("h.sch");
			sheet sh = Sheet(s);
			Menu(s, "menuAddLine");
			Click(s, 100, 200);
			Click(s, 300, 200);
			Menu(s, "menuAddJnc");
			Click(s, 200, 200);
			Key(s, Keys.Escape);
			TypeText("AB", false);
			Menu(s, "menuAddText");
			Click(s, 400, 100);
			ChooseCmp("RES");
			Menu(s, "menuAddCmp");
			Click(s, 600, 300);
			int w = 0;
			Assert.True(sh.findLine(150, 204, &w) && w == 16 && sh.findLine(303, 197, &w));
			Assert.False(sh.findLine(150, 205, &w) || sh.findLine(305, 200, &w));
			Assert.True(sh.findJnc(204, 196, &w) && w == 32);
			Assert.False(sh.findJnc(205, 200, &w));
			Assert.True(sh.findText(415, 91, &w) && w == 48);
			Assert.False(sh.findText(416, 95, &w) || sh.findText(410, 100, &w));
			Assert.True(sh.findCmp(639, 319, &w) && w == 80 && sh.findTxtCmp(610, 295, &w));
			Assert.False(sh.findCmp(640, 310, &w));
			Menu(s, "menuDelete");
			Click(s, 202, 201);
			Assert.Equal(new byte[] { 0x10, 0x30 }, new[] { sh.pS[16], sh.pS[32] });
		}

		/// <summary>
		/// The library editor picks the pin clicked, a changed pin number is saved to the library
		/// (the old file kept as .BIB) and the preview draws the pin texts.
		/// </summary>
		[Fact]
		public void LibraryEditorPicksAPinAndSavesTheLibrary()
		{
			string file = Path.Combine(dir, "e.Lib");
			File.Copy(libFile, file);
			Library lib = new Library();
			lib.openLib(file);
			EdCmp1 f = new EdCmp1(lib);
			f.Show();
			((Button)Get(f, "Edycja")).PerformClick();
			((ListBox)Get(f, "listBox1")).SelectedItem = "AND2";
			PictureBox pic = (PictureBox)Get(f, "picLib");
			pic.Refresh();
			typeof(Control).GetMethod("OnMouseDown", All).Invoke(pic, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 205, 200, 0) });
			pic.Refresh();
			TextBox nr = (TextBox)Get(f, "tNrPin");
			Assert.Equal(new[] { "2", "B" }, new[] { nr.Text, ((TextBox)Get(f, "tOpPin")).Text });
			nr.Text = "22";
			((Button)Get(f, "ZapisLib")).PerformClick();
			f.Close();
			Assert.True(File.Exists(Path.Combine(dir, "e.Bib")));
			Library saved = new Library();
			saved.openLib(file);
			Bitmap b = new Bitmap(480, 380);
			Graphics g = Graphics.FromImage(b);
			g.Clear(Color.White);
			saved.drawCmpLib(g, 48 + 4 * 48);
			Assert.Equal("22", System.Text.Encoding.ASCII.GetString(saved.pLib, saved.pozPin + 16 + 3, saved.pLib[saved.pozPin + 16 + 2]));
			Assert.True(Ink(b, 222, 172, 232, 184) && Ink(b, 200, 168, 217, 178));
		}

		/// <summary>
		/// The page handler Print attaches draws the sheet in 90% of the landscape page (no printer
		/// here, so the page is a bitmap).
		/// </summary>
		[Fact]
		public void PrintDrawsTheSheetOnThePage()
		{
			Sch s = NewSch("pr.sch");
			Menu(s, "menuAddLine");
			Click(s, 100, 200);
			Click(s, 300, 200);
			PrintDocument pd = new PrintDocument();
			Assert.True(s.PreparePrintEventHandler(pd));
			Bitmap b = PrintPage(pd, new Rectangle(0, 0, 1000, 700));
			Assert.True(Dark(b, 120, 130) && !Dark(b, 120, 150));
		}

		static Bitmap PrintPage(PrintDocument pd, Rectangle page)
		{
			Bitmap b = new Bitmap(page.Width, page.Height);
			Graphics g = Graphics.FromImage(b);
			g.Clear(Color.White);
			PrintPageEventArgs e = new PrintPageEventArgs(g, page, page, pd.DefaultPageSettings);
			typeof(PrintDocument).GetMethod("OnPrintPage", All).Invoke(pd, new object[] { e });
			return b;
		}

		/// <summary>A file larger than the sheet buffer is refused (a missing one: see OpenSchFile's test).</summary>
		[Fact]
		public void TooLargeFileIsRefused()
		{
			string big = Path.Combine(dir, "big.sch");
			File.WriteAllBytes(big, new byte[120001]);
			Assert.Equal(1, new Sch(big, false, mres).GetErrorValue());
		}

		/// <summary>
		/// Save from the schematic's own menu keeps the tab's file time, so the main window's timer
		/// does not take the write for an outside change.
		/// </summary>
		[Fact]
		public unsafe void OwnMenuSaveIsNoOutsideChange()
		{
			string a = SavedLine("s.sch", 200);
			File.SetLastWriteTimeUtc(a, new DateTime(2000, 1, 1));
			using (Form1 f = new Form1(""))
			{
				Assert.True(f.OpenSchFile(a, Guid.Empty, null, null, false));
				Sch s = (Sch)((TD.SandDock.SandDockManager)Get(f, "sandDockManager1")).Documents[0].Controls[0];
				Menu(s, "menuSave");
				long now = Module1.GetFileModifyTime((sbyte*)System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(a).ToPointer());
				Assert.Equal(now, ((CTRL_PROP)s.Tag).shFileModifyTime);
			}
		}
	}
}
