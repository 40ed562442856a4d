/*
 * Opens a project through Form1's project tree, compiles it with the toolbar or menu item, and
 * checks the output files, counts and icons it leaves. The constructor creates a Dev1/Program
 * folder and a library with the single type AND2, and points the form at it, so other component
 * types are reported as missing. Sheet writes binary sheets, Project lists them in the project XML
 * and then runs Timer1Function so the compile items update. Sending reuses CommunicationTests'
 * connect and dialog-answer helpers; Dispose disconnects and calls CommunicationTests.Lock so the
 * key level raised by Connect does not leak.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ESTool;
using TD.SandBar;
using Xunit;

namespace ESTool.Tests
{
	/// <summary>
	/// Issue "Compile": Form1 compiling the active Program configuration through the compiler
	/// stand-in, and sending the compiled program (behind the key check, a level set by the test).
	/// </summary>
	public class CompileTests : IDisposable
	{
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		readonly string dir = Path.Combine(Path.GetTempPath(), "cmp" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// xUnit creates a new instance for each test, so the constructor and Dispose surround
		/// every test with its own form and folder.
		/// </summary>
		readonly Form1 f;
		readonly CPrjTree pt;

		public CompileTests()
		{
			Directory.CreateDirectory(Path.Combine(dir, "Dev1/Program"));
			f = new Form1("");
			f.Show();
			pt = Get<CPrjTree>(f, "pt");
			// A library of one component type, "AND2".
			byte[] lib = new byte[144];
			lib[48] = 4;
			Encoding.ASCII.GetBytes("AND2", 0, 4, lib, 49);
			lib[112] = lib[113] = 255;
			File.WriteAllBytes(Path.Combine(dir, "t.Lib"), lib);
			// Set by reflection so the compile looks components up in this file.
			f.GetType().GetField("szNewLibFileName", All).SetValue(f, Path.Combine(dir, "t.Lib"));
		}

		public void Dispose()
		{
			f.GetType().GetMethod("DisconnectDev", All).Invoke(f, null);
			f.Dispose();
			CommunicationTests.Lock();
			try { Directory.Delete(dir, true); } catch (IOException) { }
		}

		static T Get<T>(object o, string name) { return (T)o.GetType().GetField(name, All).GetValue(o); }
		ToolbarItemBase Item(string name) { return Get<ToolbarItemBase>(f, name); }
		string Output() { return Get<TextBox>(f, "output").Text; }

		/// <summary>A sheet with a net label and the components (designator, type) given.</summary>
		string Sheet(string name, string label, params string[] cmps)
		{
			MemoryStream m = new MemoryStream();
			m.Write(new byte[] { 0, 2, 1, 0, 11 }, 0, 5);
			m.Write(Encoding.ASCII.GetBytes("SCHEMATIC\0\0"), 0, 11);
			byte[] t = new byte[32];
			t[0] = 0x30; t[1] = 200; t[3] = 100; t[5] = 1; t[6] = 1; t[8] = (byte)label.Length; t[16] = 0x31;
			Encoding.ASCII.GetBytes(label, 0, label.Length, t, 9);
			m.Write(t, 0, 32);
			// cmps comes in designator, type pairs, so its length must be even.
			for (int i = 0; i < cmps.Length; i += 2)
			{
				byte[] c = new byte[80];
				// 100 + 10·i with i = 0 and 2 gives 100 and 120, the positions the error test
				// expects as (100,100) and (120,100).
				c[0] = 0x70; c[1] = (byte)cmps[i].Length; c[12] = (byte)(100 + 10 * i); c[14] = 100;
				c[16] = 0x41; c[17] = (byte)cmps[i + 1].Length; c[32] = 0x42; c[44] = 1; c[48] = 0x43;
				Encoding.ASCII.GetBytes(cmps[i], 0, cmps[i].Length, c, 2);
				Encoding.ASCII.GetBytes(cmps[i + 1], 0, cmps[i + 1].Length, c, 18);
				m.Write(c, 0, 80);
			}
			File.WriteAllBytes(Path.Combine(dir, "Dev1/Program/" + name), m.ToArray());
			// Returns the File element for Project, with the path relative to the project folder.
			return "<File type=\"1\" path=\"Dev1/Program/" + name + "\"/>";
		}

		/// <summary>Opens a project of Dev1 (ES-15 on COM1) whose active configuration has the files.</summary>
		void Project(int cfgType, params string[] files)
		{
			string file = Path.Combine(dir, "P.esproj");
			File.WriteAllText(file, "<?xml version=\"1.0\"?><Project name=\"P\"><Device name=\"Dev1\" type=\"6\" protocol=\"0\" netaddr=\"1\" params=\"\" lastport=\"COM1\">"
				+ "<Configuration type=\"" + cfgType + "\" active=\"True\" newproc=\"True\">" + string.Concat(files) + "</Configuration></Device></Project>");
			Assert.True(pt.OpenProject(file));
			// Run by hand so the compile items' Enabled state follows the newly opened project.
			f.Timer1Function(null, EventArgs.Empty);
		}

		string Bin() { return Path.Combine(dir, "Dev1/Program/Dev1.bin"); }

		[Fact]
		public void CompileWritesTheOutputsUnderTheConfigurationAndShowsTheCounts()
		{
			f.Timer1Function(null, EventArgs.Empty);
			// With no project open, both compile items are disabled.
			Assert.False(Item("buttonCompilePrj").Enabled || Item("menuCompile").Enabled);
			Project(1, Sheet("a.sch", "A1", "U1", "AND2"), Sheet("b.sch", "B1", "U2", "OR2"));
			Assert.True(Item("buttonCompilePrj").Enabled && Item("menuCompile").Enabled);

			Item("buttonCompilePrj").RaiseActivate();

			// The compile adds one file of each type 3 to 6 to the active configuration; the error
			// test reads type 3 as the error list.
			for (int type = 3; type <= 6; type++)
				Assert.Single(pt.GetActiveCfgFiles(type));
			// OR2 missing from the library counts as one warning and no error, so the error
			// counter keeps the gray icon.
			Assert.Equal("1", Get<StatusBarItem>(f, "warNo").Text);
			Assert.Same(Get<object>(f, "iconErrGray"), Get<StatusBarItem>(f, "errNo").Icon);
			Assert.Contains("a.sch", File.ReadAllText((string)pt.GetActiveCfgFiles(5)[0]));
			Assert.Contains("b.sch: component U2 of type OR2 is not in the library", Output());
			// The program header lists the sheets' net labels in project order, A1 then B1.
			Assert.Equal("ESPRG A1 B1\n", Encoding.ASCII.GetString(File.ReadAllBytes(Bin()), 0, 12));
		}

		[Fact]
		public void WithoutAnActiveProgramConfigurationNothingIsCompiled()
		{
			Project(2);
			Item("menuCompile").RaiseActivate();
			Assert.Contains("no active Program configuration", Output());
			// Nothing is added to the configuration.
			Assert.Empty(pt.GetActiveCfgFiles(3));
		}

		/// <summary>
		/// An unreadable sheet, a component without designator and a designator used twice are
		/// errors: red icon and no program.
		/// </summary>
		[Fact]
		public void ErrorsGiveTheRedIconAndNoProgram()
		{
			File.WriteAllText(Path.Combine(dir, "Dev1/Program/x.sch"), "not a sheet");
			// Three errors: x.sch is plain text, a.sch's second component has an empty designator,
			// and b.sch reuses U1.
			Project(1, "<File type=\"1\" path=\"Dev1/Program/x.sch\"/>", Sheet("a.sch", "A1", "U1", "AND2", "", "AND2"), Sheet("b.sch", "A2", "U1", "AND2"));
			// An old program is written first to show that a failed compile removes it rather than
			// leaving it in place.
			File.WriteAllText(Bin(), "old");
			Item("buttonCompilePrj").RaiseActivate();
			Assert.Equal("3", Get<StatusBarItem>(f, "errNo").Text);
			Assert.Same(Get<object>(f, "iconErr"), Get<StatusBarItem>(f, "errNo").Icon);
			string err = File.ReadAllText((string)pt.GetActiveCfgFiles(3)[0]);
			Assert.Contains("x.sch: the sheet cannot be read", err);
			Assert.Contains("a.sch: component AND2 at (120,100) has no designator", err);
			Assert.Contains("b.sch: designator U1 at (100,100) is already used in a.sch", err);
			Assert.False(File.Exists(Bin()));
		}

		void Connect()
		{
			// Without a key the connection is refused, so the level is raised and polled first;
			// the poll after connecting enables SendPrg.
			Module1.TestSetKeyLevel(5);
			Module1.cbj = 0;
			f.Timer1Function(null, EventArgs.Empty);
			CommunicationTests.Connect(f, 0);
			f.Timer1Function(null, EventArgs.Empty);
			Assert.True(Item("SendPrg").Enabled);
		}

		/// <summary>The compiled program goes to the PLC and runs; sending it again asks first.</summary>
		[Fact]
		public void SendProgramSendsTheCompiledFile()
		{
			string[] box = new string[1];
			Project(1, Sheet("a.sch", "B3", "U1", "AND2"));
			Item("buttonCompilePrj").RaiseActivate();
			Connect();
			CommunicationTests.WhenShown<RunActionDlg>(d => ((Button)d.Controls.Find("button2", true)[0]).PerformClick());
			Item("SendPrg").RaiseActivate();
			CommunicationTests.WaitFor(() => Item("runprgName").Text.StartsWith("Dev1.bin") && (Item("prgSource").Text == "RAM"));

			// Sending the same program again asks first; No leaves it running from RAM, and the
			// question names Dev1.bin.
			CommunicationTests.AnswerBox("No", box);
			Item("SendPrg").RaiseActivate();
			Assert.Contains("Dev1.bin", box[0]);
			Assert.Equal("RAM", Item("prgSource").Text);
		}

		[Fact]
		public void SendingWithoutACompiledProgramSaysTheFileIsMissing()
		{
			string[] box = new string[1];
			Project(1, Sheet("a.sch", "B3", "U1", "AND2"));
			Connect();
			// Nothing was compiled, so the send stops with an OK box naming the missing Dev1.bin.
			CommunicationTests.AnswerBox("OK", box);
			Item("SendPrg").RaiseActivate();
			Assert.Contains("Dev1.bin does not exist", box[0]);
		}
	}
}
