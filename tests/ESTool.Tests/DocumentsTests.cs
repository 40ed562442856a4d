/*
 * Reuses a ProjectTests instance for its open project, form and folder. Files are opened as a tree
 * double click does, and each document is found by its tab text without the trailing star. Edits
 * are typed into the document's text box, and Timer1Function is called by hand; that call is when
 * the form marks tabs changed and notices files changed on disk. Questions on close or reload are
 * answered with CommunicationTests.AnswerBox, queued before the action that asks. On disk the
 * folders are Wejscia and Konfiguracja, while the tree shows Inputs and Configuration.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using ESTool;
using TD.SandDock;
using Xunit;

namespace ESTool.Tests
{
	/// <summary>
	/// Issue "Documents": the text outputs and the ES12 inputs and ES03 configuration editors
	/// opened from the project tree of ProjectTests' project, saved, closed and reloaded through
	/// Form1, with the questions answered by a timer.
	/// </summary>
	public class DocumentsTests : IDisposable
	{
		readonly ProjectTests p = new ProjectTests();

		public DocumentsTests() { p.Open(); }

		public void Dispose() { p.Dispose(); }

		/// <summary>
		/// TrimEnd('*') lets a modified tab, whose text ends in a star, be found by its file name;
		/// First throws when no tab matches.
		/// </summary>
		DockControl Doc(string tab) { return p.Docks().Documents.First(d => d.TabText.TrimEnd('*') == tab); }

		/// <summary>Opens the file item as a double click on it does; returns its document.</summary>
		DockControl OpenItem(params string[] path)
		{
			p.Select(path);
			// The handler is called directly once the item is selected, as the tree's double click
			// would call it.
			p.pt.TreeView_DoubleClick(p.pt, EventArgs.Empty);
			return Doc(path.Last());
		}

		static void Edit(DockControl d, string line)
		{
			// The editor's TextBox sits inside the document's first control; appending after a
			// newline adds one line.
			TextBox box = d.Controls[0].Controls.OfType<TextBox>().First();
			box.AppendText(Environment.NewLine + line);
		}

		void Tick() { p.f.Timer1Function(null, EventArgs.Empty); }

		static void Touch(string file, string text)
		{
			File.WriteAllText(file, text);
			// The write time is moved a minute ahead so it differs from the time the file had when
			// it was opened.
			File.SetLastWriteTime(file, DateTime.Now.AddMinutes(1));
		}

		[Fact]
		public void TextOutputOpensReadOnlyAndItsReloadKeepsTheScrollPosition()
		{
			DockControl d = OpenItem("Dev1", "Program", "Dev1.err");
			RichTextBox rt = (RichTextBox)d.Controls[0];
			Assert.True(rt.ReadOnly);
			Assert.Equal(Color.LightCoral, d.BackColor);
			Assert.StartsWith("E1 main.sch", rt.Text);

			// The position is set before the file changes, so the reload has a position to keep.
			Module1.SetScrollPos(rt.Handle, 1, 7, 1);
			Touch(p.Path2("Dev1/Program/Dev1.err"), "E3 main.sch\n");
			Tick();
			Application.DoEvents();
			Assert.StartsWith("E3 main.sch", rt.Text);
			Assert.Equal(7, Module1.GetScrollPos(rt.Handle, 1));
		}

		[Fact]
		public void ES12AndES03EditsShowTheStarAndAreSavedAndKept()
		{
			DockControl es12 = OpenItem("Dev1", "Inputs", "in.es");
			DockControl es03 = OpenItem("Dev2", "Configuration", "cfg.ini");
			Assert.Equal("ES12Form", es12.Controls[0].Name);
			Assert.Equal("ES03Form", es03.Controls[0].Name);
			Edit(es12, "X2=ALARM");
			Edit(es03, "Mode=Auto");
			Tick();
			Assert.Equal(new[] { "in.es*", "cfg.ini*" }, new[] { es12.TabText, es03.TabText });

			es12.Activate();
			// Save File writes only the active document, so only in.es loses its star.
			p.Menu("menuSaveFile");
			Tick();
			Assert.Equal(new[] { "in.es", "cfg.ini*" }, new[] { es12.TabText, es03.TabText });
			Assert.Equal(new[] { "X0=START", "X1=STOP", "X2=ALARM" }, File.ReadAllLines(p.Path2("Dev1/Wejscia/in.es")));

			// Save All writes the remaining modified document.
			p.Menu("menuSaveAll");
			Assert.EndsWith("Mode=Auto", File.ReadAllText(p.Path2("Dev2/Konfiguracja/cfg.ini")).TrimEnd());
			es03.Close();
			es03 = OpenItem("Dev2", "Configuration", "cfg.ini");
			Assert.Contains("Mode=Auto", es03.Controls[0].Controls[0].Text);
			// Reopened from disk, the editor starts unchanged.
			Assert.False(((ES03Form)es03.Controls[0]).bChanged);
		}

		[Fact]
		public void EditorCreatesAMissingFileWhenAskedAndReportsAnUnreadableOne()
		{
			ResourceManager rm = ProjectTests.Get<ResourceManager>(p.f, "mres");
			string file = p.Path2("Dev1/Wejscia/new.es");
			// With false, a missing file is an error; with true, it is created empty and counts as
			// unchanged.
			Assert.NotEqual(0, new ES12Form(file, false, rm).GetErrorValue());
			ES12Form created = new ES12Form(file, true, rm);
			Assert.Equal(0, created.GetErrorValue());
			Assert.Equal(0, new FileInfo(file).Length);
			Assert.False(created.bChanged);
			// A folder stands for a file that cannot be read.
			Assert.NotEqual(0, new ES03Form(p.Path2("Dev2/Konfiguracja"), false, rm).GetErrorValue());
		}

		[Fact]
		public void ClosingAModifiedTabAsksCancelKeepsNoDropsYesSaves()
		{
			DockControl d = OpenItem("Dev1", "Inputs", "in.es");
			Edit(d, "X2=ALARM");
			CommunicationTests.AnswerBox("Cancel");
			d.Close();
			// Cancel keeps the tab open.
			Assert.Contains(d, p.Docks().Documents);

			CommunicationTests.AnswerBox("No");
			d.Close();
			Assert.DoesNotContain(d, p.Docks().Documents);
			// No drops the edit, so the file keeps its two lines.
			Assert.Equal(2, File.ReadAllLines(p.Path2("Dev1/Wejscia/in.es")).Length);

			d = OpenItem("Dev1", "Inputs", "in.es");
			Edit(d, "X2=ALARM");
			CommunicationTests.AnswerBox("Yes");
			d.Close();
			Assert.DoesNotContain(d, p.Docks().Documents);
			Assert.Equal(3, File.ReadAllLines(p.Path2("Dev1/Wejscia/in.es")).Length);
		}

		[Fact]
		public void FileChangedOutsideIsReloadedOnYesAndCloseAllClosesEverything()
		{
			DockControl d = OpenItem("Dev1", "Inputs", "in.es");
			OpenItem("Dev1", "Program", "Dev1.err");
			Touch(p.Path2("Dev1/Wejscia/in.es"), "X9=OUTSIDE\n");
			// The reload question is queued before the tick that finds the newer file.
			CommunicationTests.AnswerBox("Yes");
			Tick();
			Assert.Equal("X9=OUTSIDE", d.Controls[0].Controls[0].Text);

			p.Menu("menuWindowCloseAll");
			Assert.Empty(p.Docks().Documents);
		}

		[Fact]
		public void AFileOpenBehindARecordingTabGetsNoSecondTab()
		{
			// The recording tab is opened first; after in.es is opened twice, two documents mean
			// the second open reused the first tab.
			using (RecordingTests r = new RecordingTests())
				Assert.True(p.f.OpenPlot(true, r.Rgs("a.rgs", false, 5)));
			OpenItem("Dev1", "Inputs", "in.es");
			OpenItem("Dev1", "Inputs", "in.es");
			Assert.Equal(2, p.Docks().Documents.Length);
		}
	}
}
