using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ESTool;
using TD.SandBar;
using Xunit;

namespace ESTool.Tests
{
	/// <summary>
	/// Recording as the program joins it: the recording list, the live plot fed through the
	/// controller stand-in, recorded files opened in MPlot, the plot toolbar, mouse and keys, and
	/// the export to text (RecToTxt).
	/// </summary>
	public class RecordingTests : IDisposable
	{
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		const int T0 = 1000000000;	// 2001-09-09 01:46:40
		static readonly ResourceManager mres = new ResourceManager("ESTool.Resource", typeof(MPlot).Assembly);
		readonly string dir = Path.Combine(Path.GetTempPath(), "rgs" + Guid.NewGuid().ToString("N"));

		public RecordingTests() { Directory.CreateDirectory(dir); }
		public void Dispose() { try { Directory.Delete(dir, true); } catch (IOException) { } }

		static T Get<T>(object o, string name) { return (T)o.GetType().GetField(name, All).GetValue(o); }
		static object Call(object o, string name, params object[] a) { return o.GetType().GetMethod(name, All).Invoke(o, a); }
		static void Button(Form1 f, string item) { Get<ToolbarItemBase>(f, item).RaiseActivate(); }
		static MPlot Plot(Form1 f) { return ((RecordView)Call(f, "GetActivePlotFile")).GetPlotObject(); }
		static void Paint(MPlot p) { using (Graphics g = p.CreateGraphics()) p.drawTrends(g); }
		static string Viewed(MPlot p)
		{
			return MPlot.formatTime(p.GetStartTimeViewedSec(), p.GetStartTimeViewedMSec()) + " - " + MPlot.formatTime(p.GetEndTimeViewedSec(), p.GetEndTimeViewedMSec());
		}
		static string At(int k) { return MPlot.formatTime(T0 + k, 500); }
		static unsafe double Phys(MPlot p, int pos, ref string unit) { double v; p.getAnValue(pos, 0, &v, ref unit); return v; }
		static void Mouse(Control c, string ev, MouseButtons b, int x, int y)
		{
			typeof(Control).GetMethod("On" + ev, All).Invoke(c, new object[] { new MouseEventArgs(b, 1, x, y, 0) });
		}

		/// <summary>
		/// A recording written byte by byte: "EST01" (or the old "RSDBG" with fixed-width strings),
		/// analog A1 "Temp" in V (mul 2, shift 1) and two-state B1 "Pump"; packet k is at second
		/// T0 + k and 500 ms with A1 = k and B1 = 1 for odd k.
		/// </summary>
		internal string Rgs(string name, bool old, int packets)
		{
			string file = Path.Combine(dir, name);
			BinaryWriter w = new BinaryWriter(File.Create(file));
			Action<string, int> str = (s, n) =>
			{
				if (!old) w.Write((byte)s.Length);
				w.Write(Encoding.ASCII.GetBytes(old ? s.PadRight(n, '\0') : s));
			};
			w.Write(Encoding.ASCII.GetBytes(old ? "RSDBG\0" : "EST01\0"));
			str("Test", 21);
			w.Write(1u); w.Write(1u);
			w.Write(T0); w.Write((ushort)0); w.Write(T0 + packets - 1); w.Write((ushort)500);
			str("Temp", 100); w.Write((byte)1); w.Write((byte)2); str("A1", 11); w.Write(2.0); w.Write(1.0); str("V", 10);
			str("Pump", 100); w.Write((byte)1); w.Write((byte)3); str("B1", 11);
			for (int k = 0; k < packets; k++)
			{
				w.Write(T0 + k); w.Write((ushort)500);
				w.Write((float)k); w.Write((byte)0);
				w.Write((byte)((k % 2 == 1) ? 2 : 1));
			}
			w.Close();
			return file;
		}

		/// <summary>Exports the active plot through Export > Whole recording or Visible range (file dialog answered); returns the lines.</summary>
		string[] Export(Form1 f, bool all)
		{
			string txt = Path.Combine(dir, all ? "all.txt" : "view.txt");
			CommunicationTests.AnswerFile(txt);
			Get<ToolbarItemBase>(f, all ? "menuExportAll" : "menuExportView").RaiseActivate();
			return File.ReadAllLines(txt, Encoding.GetEncoding(1250));
		}

		[Fact]
		public void OpenRecordingShowsTheValuesOfAFileWrittenByteByByteAndThePlotToolbar()
		{
			using (Form1 f = new Form1(""))
			{
				f.Show();
				TD.SandBar.ToolBar bar = Get<TD.SandBar.ToolBar>(f, "toolBar3");
				Assert.False(bar.Visible);
				CommunicationTests.AnswerFile(Rgs("a.rgs", false, 5));
				Button(f, "menuOpenRecFile");
				MPlot p = Plot(f);
				Paint(p);
				string unit = null;
				Assert.Equal(7.0, Phys(p, 3, ref unit));
				Assert.Equal("V", unit);
				Assert.Equal(2, p.getDwValue(3, 1).wiar);
				Assert.Equal(At(0) + " - " + At(4), Viewed(p));
				CommunicationTests.WaitFor(() => bar.Visible);

				Get<TD.SandDock.SandDockManager>(f, "sandDockManager1").ActiveTabbedDocument.Close();
				CommunicationTests.WaitFor(() => !bar.Visible);
			}
		}

		[Fact]
		public void AFileThatIsNotARecordingIsRefused()
		{
			string file = Path.Combine(dir, "text.rgs");
			File.WriteAllText(file, "Not a recording at all");
			using (Form1 f = new Form1(""))
			{
				Assert.False(f.OpenPlot(true, file));
				Assert.Empty(Get<TD.SandDock.SandDockManager>(f, "sandDockManager1").Documents);
			}
		}

		/// <summary>The old "RSDBG" header with its fixed-width strings is read by the plot and by the export.</summary>
		[Fact]
		public void TheOldRsdbgHeaderIsReadByThePlotAndTheExport()
		{
			using (Form1 f = new Form1(""))
			{
				Assert.True(f.OpenPlot(true, Rgs("old.rgs", true, 3)));
				MPlot p = Plot(f);
				string unit = null;
				Assert.Equal(5.0, Phys(p, 2, ref unit));
				Assert.Equal("V", unit);
				string[] l = Export(f, true);
				Assert.Equal(new[] { "A1\tTemp\tV", "B1\tPump" }, l.Skip(3).Take(2));
				Assert.Equal(At(2) + "\t5\t0\t0\t1", l.Last());
			}
		}

		[Fact]
		public void ExportAllWritesTheHeaderAndEverySample()
		{
			using (Form1 f = new Form1(""))
			{
				string file = Rgs("a.rgs", false, 5);
				Assert.True(f.OpenPlot(true, file));
				string[] l = Export(f, true);
				Assert.Equal(new[] { "Source file: " + file, "Begin: " + MPlot.formatTime(T0, 0), "End: " + At(4),
					"A1\tTemp\tV", "B1\tPump", "Time\tA1\tA1 flags\tB1\tB1 flags",
					At(0) + "\t1\t0\t0\t1", At(1) + "\t3\t0\t1\t2" }, l.Take(8));
				Assert.Equal(11, l.Length);
			}
		}

		/// <summary>
		/// A left drag zooms the time axis to the dragged samples, and Export view writes only the
		/// samples of the shown time range.
		/// </summary>
		[Fact]
		public void MouseZoomAndExportViewHoldOnlyTheShownRange()
		{
			using (Form1 f = new Form1(""))
			{
				f.Show();
				Assert.True(f.OpenPlot(true, Rgs("a.rgs", false, 2000)));
				MPlot p = Plot(f);
				Paint(p);
				int ulx = Get<int>(p, "ulx"), w = Get<int>(p, "lrx") - ulx, y = p.Height / 2;
				Mouse(p, "MouseDown", MouseButtons.Left, ulx + w / 4, y);
				Mouse(p, "MouseMove", MouseButtons.Left, ulx + w / 2, y);
				Mouse(p, "MouseUp", MouseButtons.Left, ulx + w / 2, y);
				Paint(p);
				int first = (int)(p.GetStartTimeViewedSec() - T0), last = (int)(p.GetEndTimeViewedSec() - T0);
				Assert.InRange(first, 250, 260);
				Assert.InRange(last, 505, 515);

				string[] rows = Export(f, false).Skip(6).ToArray();
				Assert.Equal(last - first + 1, rows.Length);
				Assert.StartsWith(At(first) + "\t", rows[0]);
				Assert.StartsWith(At(last) + "\t", rows.Last());
			}
		}

		/// <summary>The plot toolbar: begin, end, page right, zoom out and in, the Y scales, the grid and "go to current".</summary>
		[Fact]
		public void PlotToolbarMovesZoomsAndScales()
		{
			using (Form1 f = new Form1(""))
			{
				f.Show();
				Assert.True(f.OpenPlot(true, Rgs("a.rgs", false, 3000)));
				MPlot p = Plot(f);
				double min, max;
				Button(f, "PlotEnd");
				Paint(p);
				Assert.Equal(At(3000 - 1024) + " - " + At(2999), Viewed(p));
				Button(f, "PlotBegin");
				Button(f, "PlotZoomOut");
				Paint(p);
				Assert.Equal(At(0) + " - " + At(2 * 1023), Viewed(p));
				Button(f, "PlotZoomIn");
				Button(f, "PlotPageRight");
				Button(f, "PlotPageRight");
				Paint(p);
				Assert.Equal(At(1024) + " - " + At(2047), Viewed(p));

				Button(f, "PlotSymmetricYScale");
				unsafe { p.getMinMax(&min, &max); }
				Assert.Equal(new[] { -1.0, 1.0 }, new[] { min, max });
				Button(f, "PlotMinMaxScale");
				unsafe { p.getMinMax(&min, &max); }
				Assert.Equal(-0.1 * 2047, min, 3);
				Button(f, "buttonItem3");
				Assert.Equal(6, Get<int>(p, "gridX"));
				Button(f, "PlotGotoCurrent");
				Assert.False(p.GetLastProbeState());
			}
		}

		[Fact]
		public void LeftAndRightKeysMoveThePointerOneOrWithCtrlTen()
		{
			using (Form1 f = new Form1(""))
			{
				f.Show();
				Assert.True(f.OpenPlot(true, Rgs("a.rgs", false, 100)));
				MPlot p = Plot(f);
				Paint(p);
				MethodInfo key = typeof(Control).GetMethod("OnKeyDown", All);
				key.Invoke(f, new object[] { new KeyEventArgs(Keys.Right) });
				key.Invoke(f, new object[] { new KeyEventArgs(Keys.Right | Keys.Control) });
				Assert.Equal(11, Get<int>(p, "pointerPos"));
				key.Invoke(f, new object[] { new KeyEventArgs(Keys.Left) });
				Assert.Equal(10, Get<int>(p, "pointerPos"));
			}
		}

		/// <summary>Past 1024 samples each new one replaces the oldest; every one still goes to the file.</summary>
		[Fact]
		public void TheLiveRingBufferWrapsAndKeepsTheLast1024Samples()
		{
			string file = Path.Combine(dir, "ring.rgs");
			RgsAnDesc a = new RgsAnDesc();
			a.adr = "A1"; a.name = "A1"; a.phUnit = ""; a.mul = 1;
			using (MPlot p = new MPlot(false, file, mres))
			{
				p.start(new[] { a }, 1, new RgsDwDesc[0], 0);
				for (int k = 0; k < 1030; k++)
				{
					floatV v = new floatV();
					v.val = k;
					p.addData(new[] { v }, 1, new DigitalValue[0], 0);
				}
				floatV[] buf = new floatV[1024];
				p.getDataBuf(0, buf, 1024);
				Assert.Equal(new[] { 1030, 1024 }, new[] { p.getCount(), p.getDataLen() });
				Assert.Equal(new[] { 6f, 1029f }, new[] { buf[0].val, buf[1023].val });
				p.stop();
			}
			string txt = Path.Combine(dir, "ring.txt");
			Assert.True(new RecToTxt(file, txt, mres).ExportAction());
			Assert.Equal(5 + 1030, File.ReadAllLines(txt).Length);
		}

		/// <summary>
		/// Each plot refreshes on its own timer: a disposed plot is no longer ticked, and a live
		/// plot stopping leaves another live one refreshing.
		/// </summary>
		[Fact]
		public void StoppingOrDisposingAPlotLeavesTheOthersRefreshing()
		{
			RgsAnDesc[] none = new RgsAnDesc[0];
			using (MPlot a = new MPlot(false, Path.Combine(dir, "a.rgs"), mres))
			using (MPlot b = new MPlot(false, Path.Combine(dir, "b.rgs"), mres))
			{
				MPlot c = new MPlot(false, Path.Combine(dir, "c.rgs"), mres);
				c.Dispose();
				b.start(none, 0, new RgsDwDesc[0], 0);
				CommunicationTests.WaitFor(() => Get<uint>(b, "m_nRedrawNo") > 0);
				Assert.Equal(0u, Get<uint>(c, "m_nRedrawNo"));

				a.start(none, 0, new RgsDwDesc[0], 0);
				a.stop();
				uint n = Get<uint>(b, "m_nRedrawNo");
				CommunicationTests.WaitFor(() => Get<uint>(b, "m_nRedrawNo") > n);
				b.stop();
			}
		}

		/// <summary>
		/// A visible range export after a whole one on the same object keeps to its range, and
		/// ReadSrc leaves the file closed.
		/// </summary>
		[Fact]
		public void RangedExportAfterAWholeOneKeepsItsRangeAndReadSrcClosesTheFile()
		{
			string file = Rgs("a.rgs", false, 5), txt = Path.Combine(dir, "a.txt");
			RecToTxt rec = new RecToTxt(file, txt, mres);
			Assert.True(rec.ExportAction());
			Assert.True(rec.ExportAction(T0 + 1, 500, T0 + 2, 500));
			Assert.Equal(new[] { At(1), At(2) }, File.ReadAllLines(txt).Skip(6).Select(l => l.Split('\t')[0]));

			Assert.True((bool)Call(rec, "ReadSrc", file));
			File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
		}

		/// <summary>
		/// Sorting the recording list by a column: ascending, descending, then back to the order of
		/// adding, with the sort arrow in the header.
		/// </summary>
		[Fact]
		public void RecordingListSortsByAColumnAndBack()
		{
			using (Form1 f = new Form1(""))
			{
				f.Show();
				RecListView rlv = Get<RecListView>(f, "rlv");
				foreach (string adr in new[] { "B2", "A1", "B1" })
				{
					_SRC_PROP sp = new _SRC_PROP();
					sp.oSourceClass = Get<Watch>(f, "ListWatch");
					sp.iSourceType = 1;
					sp.sAddr = adr;
					Assert.True(f.ReceiveAction((int)ESUtility.MsgType.WINMSG_ADD_TO_RECORD, sp, null));
				}
				MethodInfo click = typeof(ListView).GetMethod("OnColumnClick", All);
				foreach (string order in new[] { "A1 B1 B2 2", "B2 B1 A1 3", "B2 A1 B1 -1" })
				{
					click.Invoke(rlv, new object[] { new ColumnClickEventArgs(1) });
					Assert.Equal(order, String.Join(" ", rlv.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text)) + " " + rlv.Columns[1].ImageIndex);
				}
			}
		}

		/// <summary>A double-click on a recorded signal opens the Inspector with that signal's row selected.</summary>
		[Fact]
		public void DoubleClickOnARecordedSignalSelectsItsInspectorRow()
		{
			using (Form1 f = new Form1(""))
			{
				f.Show();
				Watch w = Get<Watch>(f, "ListWatch");
				RecListView rlv = Get<RecListView>(f, "rlv");
				w.Items.Add(new ListViewItem(new[] { "A1", "", "" }));
				w.Items.Add(new ListViewItem(new[] { "B1", "", "" }));
				Get<TD.SandDock.DockControl>(f, "dockControl5").Open();
				w.Items[1].Selected = true;
				w.ContextMenu.MenuItems[0].PerformClick();
				w.SelectedItems.Clear();
				Get<TD.SandDock.DockControl>(f, "dockControl5").Close();

				rlv.Items[0].Selected = true;
				typeof(Control).GetMethod("OnDoubleClick", All).Invoke(rlv, new object[] { EventArgs.Empty });
				Assert.Equal(new[] { 1 }, w.SelectedIndices.Cast<int>());
				Assert.True(w.Visible);
			}
		}

		/// <summary>
		/// Connected behind the key check (level set by this test), with a controller running
		/// "ESPRG A1 B1", A1 and B1 taken from the Inspector into the recording list.
		/// </summary>
		void Connect(Form1 f)
		{
			f.Show();
			Module1.TestSetKeyLevel(5);
			Module1.cbj = 0;
			f.Timer1Function(null, EventArgs.Empty);
			Call(f, "ConnectDev", 8);
			CommunicForm com = Get<CommunicForm>(f, "Com");
			string bin = Path.Combine(dir, "p.bin");
			File.WriteAllText(bin, "ESPRG A1 B1\n");
			Assert.Equal(1, com.DoAction(3, bin, null));
			Assert.Equal(1, com.DoAction(7, null, null));
			Watch w = Get<Watch>(f, "ListWatch");
			w.Items.Add(new ListViewItem(new[] { "A1", "", "" }));
			w.Items.Add(new ListViewItem(new[] { "B1", "", "" }));
			Get<TD.SandDock.DockControl>(f, "dockControl5").Open();
			w.Items[0].Selected = w.Items[1].Selected = true;
			w.ContextMenu.MenuItems[0].PerformClick();
		}

		static void Disconnect(Form1 f)
		{
			Call(f, "DisconnectDev");
			CommunicationTests.Lock();
		}

		/// <summary>Waits until the controller's poll has added n samples, just after one was added.</summary>
		static void WaitSamples(MPlot p, int n)
		{
			for (int i = 0; (i < 300) && (p.getCount() < n); i++)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			Assert.True(p.getCount() >= n);
			Thread.Sleep(50);
		}

		[Fact]
		public void StartRecordingFeedsTheLivePlotFromTheController()
		{
			string file = Path.Combine(dir, "live.rgs");
			using (Form1 f = new Form1(""))
			{
				try
				{
					Connect(f);
					CommunicationTests.AnswerFile(file);
					Button(f, "StartRecButton");
					MPlot p = Plot(f);
					WaitSamples(p, 2);
					string unit = null;
					Assert.True(p.IsLiveStarted());
					Assert.Equal(2, p.getSygCnt());
					Assert.InRange(Phys(p, p.getDataLen() - 1, ref unit), 10 - 50, 10 + 50);
					floatV[] buf = new floatV[p.getDataLen()];
					p.getDataBuf(0, buf, buf.Length);
					Assert.Equal(0, buf.Last().wiar);
					CommunicationTests.WaitFor(() => !Get<ToolbarItemBase>(f, "PlotExportToTxt").Enabled);

					// A mouse zoom stops the following: Latest is enabled, and pressed follows again.
					ToolbarItemBase latest = Get<ToolbarItemBase>(f, "PlotGotoCurrent");
					Assert.False(latest.Enabled);
					Paint(p);
					int ulx = Get<int>(p, "ulx"), w = Get<int>(p, "lrx") - ulx, y = p.Height / 2;
					Mouse(p, "MouseDown", MouseButtons.Left, ulx + w / 4, y);
					Mouse(p, "MouseMove", MouseButtons.Left, ulx + w / 2, y);
					Mouse(p, "MouseUp", MouseButtons.Left, ulx + w / 2, y);
					Assert.False(p.GetLastProbeState());
					CommunicationTests.WaitFor(() => latest.Enabled);
					latest.RaiseActivate();
					Assert.True(p.GetLastProbeState());
					Paint(p);
					Assert.Equal(MPlot.formatTime(p.getImgSec(0), p.getImgMsec(0)), MPlot.formatTime(p.GetStartTimeViewedSec(), p.GetStartTimeViewedMSec()));
					CommunicationTests.WaitFor(() => !latest.Enabled);
				}
				finally
				{
					Disconnect(f);
				}
			}
		}

		/// <summary>Stop recording closes the file; opened again it holds every sample taken, with the signals' names.</summary>
		[Fact]
		public void StopRecordingLeavesAFileThatOpensAgain()
		{
			string file = Path.Combine(dir, "live.rgs");
			using (Form1 f = new Form1(""))
			{
				try
				{
					Connect(f);
					Assert.True(f.OpenPlot(false, file));
					MPlot live = Plot(f);
					WaitSamples(live, 3);
					Call(f, "DisconnectDev");
					Call(f, "OnStopRecordButton", null, EventArgs.Empty);
					Assert.False(live.IsLiveStarted());

					Assert.True(f.OpenPlot(true, file));
					string[] l = Export(f, true);
					Assert.Equal(new[] { "A1\tA1\t", "B1\tB1" }, l.Skip(3).Take(2));
					Assert.Equal(6 + live.getCount(), l.Length);
				}
				finally
				{
					Disconnect(f);
				}
			}
		}
	}
}
