/*
 * Drives the Inspector's watch list through reflection on Form1's private fields and toolbar
 * items. Each test starts from the same fixture: a unique temp folder holding list.txt, a shown
 * Form1 at key level 5, and that list loaded by buttonItem6. Connect loads a two-variable program
 * and can start it. OpenSheet writes a two-record schematic and opens it. Tests combine these to
 * check values, statuses, saving, sizing, recording-list edits and live schematic values, and
 * Dispose disconnects before releasing the form and folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ESTool;
using TD.SandBar;
using Xunit;
using static ESTool.Tests.CommunicationTests;

namespace ESTool.Tests
{
	/// <summary>
	/// Issue "Watch": the Inspector's watch list and live values on a schematic, read from the
	/// controller stand-in behind the key check (a level set by the test).
	/// </summary>
	public class WatchTests : IDisposable
	{
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		/// <summary>
		/// A fresh GUID per instance keeps each test's files apart, since xUnit builds a new
		/// instance for every test.
		/// </summary>
		readonly string dir = Path.Combine(Path.GetTempPath(), "watch" + Guid.NewGuid().ToString("N"));
		Form1 f;
		Watch w;

		/// <summary>Form1 shown with the key level 5 and the watch list read from list.txt.</summary>
		public WatchTests()
		{
			Directory.CreateDirectory(dir);
			// The blank line is dropped on load, so the list shows three rows, not four.
			File.WriteAllText(Path.Combine(dir, "list.txt"), "A1\nB2\n\nA9\n");
			f = new Form1("");
			f.Show();
			Module1.TestSetKeyLevel(5);
			Module1.cbj = 0;
			// The timer handler is called directly, after the key level is set, so its work runs
			// once before the list is loaded.
			f.Timer1Function(null, EventArgs.Empty);
			w = Get<Watch>(f, "ListWatch");
			Get<TD.SandDock.DockControl>(f, "dockControl5").Open();
			AnswerFile(Path.Combine(dir, "list.txt"));
			Button(f, "buttonItem6");
		}

		public void Dispose()
		{
			Call(f, "DisconnectDev");
			f.Dispose();
			CommunicationTests.Lock();
			// Only IOException is swallowed, so leftover files never fail a test.
			try { Directory.Delete(dir, true); } catch (IOException) { }
		}

		/// <summary>
		/// A missing field makes GetField return null, and the cast then fails with
		/// NullReferenceException.
		/// </summary>
		static T Get<T>(object o, string name) { return (T)o.GetType().GetField(name, All).GetValue(o); }
		static object Call(object o, string name, params object[] a) { return o.GetType().GetMethod(name, All).Invoke(o, a); }
		static void Button(object o, string item) { Get<ToolbarItemBase>(o, item).RaiseActivate(); }
		/// <summary>
		/// Column 0 holds the name, 1 the value and 2 the status.
		/// </summary>
		string Cell(int row, int col) { return w.Items[row].SubItems[col].Text; }

		/// <summary>Connected to an ES-15 that holds "ESPRG A1 B2", started when run.</summary>
		void Connect(bool run)
		{
			string bin = Path.Combine(dir, "p.bin");
			File.WriteAllText(bin, "ESPRG A1 B2\n");
			CommunicationTests.Connect(f, 6);
			CommunicForm com = Get<CommunicForm>(f, "Com");
			// Each DoAction call must return 1, or the test fails here before any watch check.
			Assert.Equal(1, com.DoAction(3, bin, null));
			if (run) Assert.Equal(1, com.DoAction(7, null, null));
		}

		/// <summary>A sheet with the net labels A1 at (100,100) and B2 at (100,200), opened in Form1.</summary>
		Sch OpenSheet()
		{
			string file = Path.Combine(dir, "n.sch");
			byte[] b = new byte[16 + 64];
			new byte[] { 0, 2, 1, 0, 11 }.CopyTo(b, 0);
			Encoding.ASCII.GetBytes("SCHEMATIC").CopyTo(b, 5);
			for (int i = 0; i < 2; i++)
			{
				// Records are 32 bytes each after a 16-byte header, so they start at 16 and 48.
				// Byte p+3 gives 100 and then 200.
				int p = 16 + 32 * i;
				b[p] = 0x30;
				b[p + 1] = 100;
				b[p + 3] = (byte)(100 + 100 * i);
				b[p + 5] = 1;
				b[p + 6] = 1;
				b[p + 8] = 2;
				Encoding.ASCII.GetBytes(i == 0 ? "A1" : "B2").CopyTo(b, p + 9);
				b[p + 16] = 0x31;
			}
			File.WriteAllBytes(file, b);
			Assert.True(f.OpenSchFile(file, Guid.Empty, null, null, false));
			return (Sch)Get<TD.SandDock.SandDockManager>(f, "sandDockManager1").Documents[0].Controls[0];
		}

		[Fact]
		public void AListOpenedWhileConnectedShowsChangingValues()
		{
			Connect(true);
			// The list is reloaded while connected, so its rows pick up live values.
			AnswerFile(Path.Combine(dir, "list.txt"));
			Button(f, "buttonItem6");
			Assert.Equal(new[] { "A1", "B2", "A9" }, w.Items.Cast<ListViewItem>().Select(i => i.Text));
			Assert.Equal("available", Cell(0, 2));
			string v = Cell(0, 1);
			// The value is expected to change over time, so the test waits for any new text.
			WaitFor(() => Cell(0, 1) != v);
		}

		[Fact]
		public void UnknownAndStoppedVariablesShowTheirStatus()
		{
			Connect(false);
			WaitFor(() => Cell(0, 2) == "out of service");
			// A9 is not in the loaded program, so its row shows "?" and "not present".
			Assert.Equal(new[] { "10.00", "?", "not present" }, new[] { Cell(0, 1), Cell(2, 1), Cell(2, 2) });
		}

		[Fact]
		public void TheListIsSavedAsReadOneNameALine()
		{
			string saved = Path.Combine(dir, "saved.txt");
			AnswerFile(saved);
			Button(f, "buttonItem7");
			Assert.Equal(new[] { "A1", "B2", "A9" }, File.ReadAllLines(saved));
		}

		[Fact]
		public void IncreaseFontMakesTheListBigger()
		{
			float size = w.Font.Size;
			Button(f, "buttonItem4");
			// One press raises the font by exactly two points.
			Assert.Equal(size + 2, w.Font.Size);
		}

		[Fact]
		public void AdjustColumnFitsTheNames()
		{
			w.Items[0].Text = "A1234567890123456789012345";
			Button(f, "buttonItem5");
			Assert.True(w.Columns[0].Width > TextRenderer.MeasureText(w.Items[0].Text, w.Font).Width);
		}

		[Fact]
		public void TwoVariablesAreAddedToTheRecordingListAndOneRemoved()
		{
			RecListView rlv = Get<RecListView>(f, "rlv");
			RgsAnDesc an = new RgsAnDesc();
			w.Items[0].Selected = w.Items[1].Selected = true;
			// Menu item 0 adds every selected row. The file name and "row N" fill sub-items 2 and
			// 3.
			w.ContextMenu.MenuItems[0].PerformClick();
			Assert.Equal(new[] { "A1 list.txt row 1", "B2 list.txt row 2" }, rlv.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text + " " + i.SubItems[2].Text + " " + i.SubItems[3].Text));
			w.Items[0].Selected = false;
			// Only B2 is still selected, so removing it leaves A1.
			w.ContextMenu.MenuItems[1].PerformClick();
			Assert.Equal(new[] { "A1" }, rlv.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));

			an.adr = "A1";
			Assert.Equal(1, w.DoAction((int)Actions.RGSAN, an, null));
			// A listed name fills defaults: empty unit, multiplier 1 and shift 0. An unlisted name
			// such as A7 returns 0.
			Assert.Equal(new object[] { "A1", "", 1.0, 0.0 }, new object[] { an.name, an.phUnit, an.mul, an.shift });
			an.adr = "A7";
			Assert.Equal(0, w.DoAction((int)Actions.RGSAN, an, null));
		}

		/// <summary>Live values beside the net labels, turned off by the menu and by a disconnect.</summary>
		[Fact]
		public void LiveValuesOnASchematicFollowTheControllerUntilTurnedOff()
		{
			Connect(true);
			Sch s = OpenSheet();
			sheet sh = Get<sheet>(s, "sch");
			Button(s, "menuRS");
			WaitFor(() => sh.Net[1].varStatus == 2);
			string v = sh.Net[0].varValue;
			WaitFor(() => sh.Net[0].varValue != v);
			Assert.Equal(new[] { "A1", "B2" }, sh.Net.Select(n => n.varName));
			// The second press turns the feature off, and the polling thread must then end by
			// itself.
			Button(s, "menuRS");
			Assert.False(sh.rsNet);
			Thread t = Get<Thread>(s, "RsThread");
			WaitFor(() => !t.IsAlive);

			Button(s, "menuRS");
			Assert.True(sh.rsNet);
			Call(f, "DisconnectDev");
			Assert.False(sh.rsNet);
			// The field is read again because turning the feature back on refers to a new thread.
			t = Get<Thread>(s, "RsThread");
			WaitFor(() => !t.IsAlive);
		}

		[Fact]
		public void LiveValuesWithoutAConnectionSaySo()
		{
			string[] box = new string[1];
			Sch s = OpenSheet();
			AnswerBox("OK", box);
			Button(s, "menuRS");
			Assert.Equal("No active connection to a PLC.", box[0]);
			Assert.False(Get<sheet>(s, "sch").rsNet);
		}
	}
}
