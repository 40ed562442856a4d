/*
 * Drives Form1 through its toolbar items and private fields, which are read and invoked by
 * reflection, against the device that PlcDevice.Open("COM1") returns. Each test builds one form
 * with NewForm and connects with Connect. Any modal dialog's answer is queued before the press
 * that opens it, because the press blocks in the dialog's modal loop until the WhenShown timer
 * closes it. Module1's key level is static, so each test sets it and Dispose locks it again and
 * powers the device back on. The static helpers are also called by CompileTests and
 * DocumentsTests.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ESTool;
using TD.SandBar;
using Xunit;

namespace ESTool.Tests
{
	/// <summary>
	/// Issue "Communication": Form1 connecting to the controller stand-in on COM1 (behind the key
	/// check, a level set by the test), its status bar, network number, clock, program sending,
	/// reset and disconnect, with the dialogs answered by a timer.
	/// </summary>
	public class CommunicationTests : IDisposable
	{
		/// <summary>
		/// Reaches the form's private instance fields and methods; static members are not found
		/// with these flags.
		/// </summary>
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		/// <summary>
		/// A unique temp folder per test instance, so tests never share project or program files.
		/// </summary>
		readonly string dir = Path.Combine(Path.GetTempPath(), "com" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Set only by NewForm; Dispose disconnects and disposes whichever form the test made.
		/// </summary>
		Form1 form;

		public CommunicationTests() { Directory.CreateDirectory(dir); }

		/// <summary>Locks the program again, as at a start without a key.</summary>
		internal static void Lock()
		{
			// Module1's state outlives any form, so the key level and functionality are put back
			// to 0 here rather than by disposing the form.
			Module1.TestSetKeyLevel(0);
			Module1.SetCurrentFunctionality(0);
			Module1.cbk = false;
			Module1.cbj = 0;
		}

		public void Dispose()
		{
			if (form != null)
			{
				// DisconnectDev is private, so it is reached by reflection; it runs before Dispose
				// so the connection is closed while the form still exists.
				form.GetType().GetMethod("DisconnectDev", All).Invoke(form, null);
				form.Dispose();
			}
			Lock();
			// Restores power in case the lost-connection test stopped between switching it off and
			// on again.
			PlcDevice.Open("COM1").PowerOn = true;
			// A file still held open leaves the folder behind instead of failing the test.
			try { Directory.Delete(dir, true); } catch (IOException) { }
		}

		/// <summary>
		/// A wrong field name makes GetField return null, so the test fails with a
		/// NullReferenceException.
		/// </summary>
		static T Get<T>(object o, string name) { return (T)o.GetType().GetField(name, All).GetValue(o); }
		static string Text(Form1 f, string item) { return Get<ToolbarItemBase>(f, item).Text; }
		static bool On(Form1 f, string item) { return Get<ToolbarItemBase>(f, item).Enabled; }
		/// <summary>
		/// RaiseActivate runs the item's handler as a click would; a handler that opens a modal
		/// dialog blocks here until a queued WhenShown answer closes it.
		/// </summary>
		static void Button(Form1 f, string item) { Get<ToolbarItemBase>(f, item).RaiseActivate(); }
		static Icon TrIcon(Form1 f) { return Get<StatusBarItem>(f, "trStatus").Icon; }
		/// <summary>
		/// Searches nested controls too and takes the first match; a missing name throws
		/// IndexOutOfRangeException.
		/// </summary>
		static Control Find(Form d, string name) { return d.Controls.Find(name, true)[0]; }
		static void Click(Form d, string name) { ((Button)Find(d, name)).PerformClick(); }

		/// <summary>Runs act on the first shown form of type T (and class name) from the modal loop.</summary>
		internal static System.Windows.Forms.Timer WhenShown<T>(Action<T> act, string typeName = null) where T : Form
		{
			// A Windows Forms timer ticks on the UI thread, so it still fires inside the nested
			// message loop of a modal dialog opened after it starts.
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
			t.Interval = 20;
			t.Tick += delegate
			{
				// A snapshot is taken because act may close forms and change OpenForms while it is
				// walked.
				foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
				{
					// Visible skips forms not yet shown; typeName narrows the match by class name
					// when T is just Form, as for Mono's internal dialog classes.
					if ((f is T) && f.Visible && ((typeName == null) || (f.GetType().Name == typeName)))
					{
						// Disposed before act runs, so one timer answers exactly one form even if
						// act opens another dialog or outlasts a tick.
						t.Dispose();
						act((T)f);
						return;
					}
				}
			};
			t.Start();
			// If no matching form ever shows, the timer keeps polling.
			return t;
		}

		/// <summary>
		/// Answers the next open / save file dialog with path. The dialog starts in path's folder,
		/// for Mono's dialog refuses to accept while its remembered folder is gone.
		/// </summary>
		internal static void AnswerFile(string path)
		{
			typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig").GetMethod("SetValue", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
				.Invoke(null, new object[] { "FileDialog", "LastFolder", Path.GetDirectoryName(path) });
			WhenShown<Form>(d =>
			{
				// The exact-type check skips ComboBox subclasses, and DropDownList boxes are
				// skipped since they take no typed text, which leaves the file name box.
				d.Controls.OfType<ComboBox>().First(c => (c.GetType() == typeof(ComboBox)) && (c.DropDownStyle != ComboBoxStyle.DropDownList)).Text = path;
				((Button)d.AcceptButton).PerformClick();
			}, "DialogForm");
		}

		/// <summary>Presses button on the next message box; its text goes to text[0] if given.</summary>
		internal static void AnswerBox(string button, string[] text = null)
		{
			WhenShown<Form>(d =>
			{
				if (text != null)
					text[0] = (string)d.GetType().GetField("msgbox_text", All).GetValue(d);
				// Buttons are matched by their shown caption, so callers pass it exactly, as
				// "Yes", "No", "OK" or "Cancel".
				d.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
			}, "MessageBoxForm");
		}

		internal static void WaitFor(Func<bool> cond)
		{
			// Pumps messages up to 150 times with 20 ms sleeps, about three seconds, so timers and
			// queued UI work can run; the final check makes a timeout fail the test.
			for (int i = 0; (i < 150) && !cond(); i++)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			Assert.True(cond());
		}

		/// <summary>Connect chooses entry index of the dialog (6: ES-15 without a project).</summary>
		internal static void Connect(Form1 f, int index)
		{
			// Queued before pressing StartComm, because the press opens ConnectDevDlg modally and
			// returns only after it closes.
			WhenShown<ConnectDevDlg>(d =>
			{
				// Only the dialog's first combo box is set; tests with a project open pass index
				// 0.
				d.Controls.OfType<ComboBox>().First().SelectedIndex = index;
				d.AcceptButton.PerformClick();
			});
			Button(f, "StartComm");
		}

		/// <summary>Shown, with the key level 5 found by the key poll unless keyless; closed by Dispose.</summary>
		Form1 NewForm(bool keyless = false)
		{
			form = new Form1("");
			form.Show();
			// The level is set after Show, and Timer1Function is then called by hand so the key
			// poll sees it at once instead of waiting for the form's timer.
			Module1.TestSetKeyLevel(keyless ? (byte)0 : (byte)5);
			Module1.cbj = 0;
			form.Timer1Function(null, EventArgs.Empty);
			return form;
		}

		/// <summary>A project whose active configuration is an ES-15 on port.</summary>
		string Project(string port)
		{
			string file = Path.Combine(dir, "P.esproj");
			// An empty lastport ends with the connection made on COM1, as
			// ConnectThroughTheProjectWritesThePortBack checks; a named port such as COM5 is tried
			// as written.
			File.WriteAllText(file, "<?xml version=\"1.0\"?><Project name=\"P\"><Device name=\"Dev1\" type=\"6\" protocol=\"0\" netaddr=\"1\" params=\"\" lastport=\"" + port + "\">"
				+ "<Configuration type=\"1\" active=\"True\" newproc=\"True\"/></Device></Project>");
			return file;
		}

		string Bin(string name)
		{
			string file = Path.Combine(dir, name);
			// A header line followed by 3000 filler bytes; the send test compares the progress bar
			// maximum with this file's length.
			File.WriteAllText(file, "ESPRG A1 B2\n" + new string('x', 3000));
			return file;
		}

		[Fact]
		public void ConnectWithoutAKeyIsRefusedWithTheMessage()
		{
			Form1 f = NewForm(true);
			Connect(f, 6);
			// The refusal is the last line of the output box, hence EndsWith with the trailing
			// newline.
			Assert.EndsWith("The key does not permit work with ES-15." + Environment.NewLine, Get<TextBox>(f, "output").Text);
			Assert.Null(Get<CommunicForm>(f, "Com"));
			Assert.True(On(f, "StartComm") && !On(f, "StopComm"));
		}

		[Fact]
		public void ConnectToAControllerShowsItInTheStatusBar()
		{
			Form1 f = NewForm();
			Connect(f, 6);
			Assert.True(Get<CommunicForm>(f, "Com").IsProperlyConnected());
			Assert.Equal("ES-15", Text(f, "systemName"));
			// Assert.Same compares objects, so the status item must hold the form's own iconTrOK
			// instance.
			Assert.Same(Get<Icon>(f, "iconTrOK"), TrIcon(f));
			Assert.True(!On(f, "StartComm") && On(f, "StopComm") && On(f, "SendPrgFile"));
		}

		[Fact]
		public void ConnectThroughTheProjectWritesThePortBack()
		{
			Form1 f = NewForm();
			CPrjTree pt = Get<CPrjTree>(f, "pt");
			Assert.True(pt.OpenProject(Project("")));
			Connect(f, 0);
			// The project's empty lastport is filled with the port actually used, and the property
			// grid is marked changed.
			Assert.Equal("COM1", pt.GetActiveCfgDevProp().pszLastCommPort);
			Assert.True(Get<bool>(f, "bPropertyGridChanged"));
			Assert.Equal("ES-15", Text(f, "systemName"));
		}

		[Fact]
		public void APortThatDoesNotExistGivesAnErrorAndNoConnection()
		{
			Form1 f = NewForm();
			Assert.True(Get<CPrjTree>(f, "pt").OpenProject(Project("COM5")));
			Connect(f, 0);
			Assert.EndsWith("Port COM5 cannot be opened." + Environment.NewLine, Get<TextBox>(f, "output").Text);
			Assert.Null(Get<CommunicForm>(f, "Com"));
			Assert.True(On(f, "StartComm"));
			// iconTrNone marks no connection at all, unlike iconTrBad, which the lost-connection
			// test expects.
			Assert.Same(Get<Icon>(f, "iconTrNone"), TrIcon(f));
		}

		[Fact]
		public void NetworkNumberIsSetAndReadBack()
		{
			Form1 f = NewForm();
			string shown = null;
			Connect(f, 6);
			// Set and read both run inside the answer, since the modal dialog's controls can be
			// used only while it is shown.
			WhenShown<NetNoDlg>(d =>
			{
				Find(d, "tbNewNo").Text = "7";
				Click(d, "SetButton");
				Click(d, "GetButton");
				shown = Find(d, "labelCurNo").Text;
				d.Close();
			});
			Button(f, "menuAdresSieciowy");
			// 7 read back is shown in decimal and then in hex.
			Assert.Equal("7 (7h)", shown);
		}

		[Fact]
		public void ClockIsSetAndReadBack()
		{
			Form1 f = NewForm();
			DateTime read = DateTime.MinValue, now = DateTime.MinValue;
			Connect(f, 6);
			// The first set sends an entered local time and the second sends the current time;
			// each is read back from the controller.
			WhenShown<DateTimeDlg>(d =>
			{
				((CheckBox)Find(d, "cbUTC")).Checked = false;
				((RadioButton)Find(d, "rbEnterTime")).Checked = true;
				((DateTimePicker)Find(d, "setDate")).Value = new DateTime(2031, 5, 17);
				((DateTimePicker)Find(d, "setTime")).Value = new DateTime(2031, 5, 17, 13, 45, 9);
				Click(d, "SetButton");
				Click(d, "GetButton");
				read = ((DateTimePicker)Find(d, "plcTime")).Value;
				((RadioButton)Find(d, "rbCurTime")).Checked = true;
				Click(d, "SetButton");
				Click(d, "GetButton");
				now = ((DateTimePicker)Find(d, "plcTime")).Value;
				d.Close();
			});
			Button(f, "menuCzasSterownika");
			// A three-second window allows for time passing between the set and the get.
			Assert.InRange(read, new DateTime(2031, 5, 17, 13, 45, 9), new DateTime(2031, 5, 17, 13, 45, 12));
			Assert.InRange((DateTime.Now - now).TotalSeconds, -1, 3);
		}

		/// <summary>With UTC checked in UTC+2, 00:30 entered on a day reads back as 00:30 on that day.</summary>
		[Fact]
		public void ClockSetInUtcJustAfterMidnightKeepsItsDay()
		{
			Form1 f = NewForm();
			DateTime read = DateTime.MinValue;
			// TZ is saved for the finally block; ClearCachedData after each change makes
			// TimeZoneInfo.Local read it again.
			string tz = Environment.GetEnvironmentVariable("TZ");
			Connect(f, 6);
			Environment.SetEnvironmentVariable("TZ", "Europe/Warsaw");
			TimeZoneInfo.ClearCachedData();
			try
			{
				WhenShown<DateTimeDlg>(d =>
				{
					((CheckBox)Find(d, "cbUTC")).Checked = true;
					((RadioButton)Find(d, "rbEnterTime")).Checked = true;
					((DateTimePicker)Find(d, "setDate")).Value = new DateTime(2031, 5, 17, 12, 0, 0);
					((DateTimePicker)Find(d, "setTime")).Value = new DateTime(2031, 5, 17, 0, 30, 0);
					Click(d, "SetButton");
					Click(d, "GetButton");
					read = ((DateTimePicker)Find(d, "plcDate")).Value;
					((CheckBox)Find(d, "cbUTC")).Checked = false;
					d.Close();
				});
				Button(f, "menuCzasSterownika");
			}
			finally
			{
				Environment.SetEnvironmentVariable("TZ", tz);
				TimeZoneInfo.ClearCachedData();
			}
			// Converting 00:30 between UTC and UTC+2 in one direction lands on 22:30 of the
			// previous day, so a conversion that shifts the date part would fall outside this
			// range.
			Assert.InRange(read, new DateTime(2031, 5, 17, 0, 30, 0), new DateTime(2031, 5, 17, 0, 30, 3));
		}

		[Fact]
		public void BadClockDigitsMakeNoDate()
		{
			ValueType t = null;
			// Rejection is reported by the false return; t is only the by-ref slot for a converted
			// date.
			Assert.False(DateTimeDlg.ConvertPLCDateTime(new byte[] { 9, 0, 5, 4, 3, 1, 7, 1, 3, 1, 1, 3, 0x55 }, ref t, false));
			Assert.False(DateTimeDlg.ConvertPLCDateTime(new byte[] { 10, 0, 5, 4, 3, 1, 7, 1, 5, 0, 1, 3, 0x55 }, ref t, false));
		}

		/// <summary>
		/// The file goes with the progress bar; the run dialog's RAM choice resets, then the same
		/// file again (asked about, as it runs) started from flash.
		/// </summary>
		[Fact]
		public void SendAProgramFileAndRunItFromRamOrFlash()
		{
			Form1 f = NewForm();
			string bin = Bin("p.bin");
			string[] box = new string[1];
			Connect(f, 6);
			AnswerFile(bin);
			// button2 chooses RAM and button1 chooses flash, as the prgSource asserts that follow
			// show.
			WhenShown<RunActionDlg>(d => Click(d, "button2"));
			Button(f, "SendPrgFile");
			// The maximum is the file's byte length, set when the send begins.
			Assert.Equal((int)new FileInfo(bin).Length, Get<ProgressBarItem>(f, "progressBarItem1").Maximum);
			// The run name is the file name, two spaces and the file's last write time as
			// DateTime.ToString formats it.
			WaitFor(() => (Text(f, "prgSource") == "RAM") && (Text(f, "runprgName") == "p.bin  " + File.GetLastWriteTime(bin)));

			AnswerFile(bin);
			// Sending the same file again asks first; Yes lets it go on, and the question must
			// name the file.
			AnswerBox("Yes", box);
			WhenShown<RunActionDlg>(d => Click(d, "button1"));
			Button(f, "SendPrgFile");
			WaitFor(() => Text(f, "prgSource") == "FLASH");
			Assert.Contains("p.bin", box[0]);
		}

		[Fact]
		public void ResetAsksAndStartsTheProgramFromRam()
		{
			Form1 f = NewForm();
			string[] box = new string[1];
			Connect(f, 6);
			// DoAction 3 is called directly with a program file, returns 1, and the controller
			// then reports STOP.
			Assert.Equal(1, Get<CommunicForm>(f, "Com").DoAction(3, Bin("r.bin"), null));
			WaitFor(() => Text(f, "prgSource") == "STOP");
			AnswerBox("Yes", box);
			Button(f, "menuResetSterownika");
			Assert.Equal("Reset the PLC?", box[0]);
			// Once the reset is confirmed, the program runs from RAM again.
			WaitFor(() => Text(f, "prgSource") == "RAM");
		}

		[Fact]
		public void DisconnectClearsTheStatusAndRefusesControllerCalls()
		{
			Form1 f = NewForm();
			Connect(f, 6);
			Button(f, "StopComm");
			Assert.Null(Get<CommunicForm>(f, "Com"));
			Assert.Same(Get<Icon>(f, "iconTrNone"), TrIcon(f));
			Assert.Equal("", Text(f, "systemName"));
			Assert.True(On(f, "StartComm") && !On(f, "StopComm") && !On(f, "SendPrgFile"));
			// After disconnect, actions 19 and 21 return false, each given its own parameter type.
			Assert.False(f.ReceiveAction(19, (byte)0, null));
			Assert.False(f.ReceiveAction(21, new MEM_PARAMS(), null));
		}

		[Fact]
		public void ALostConnectionShowsAndComesBack()
		{
			Form1 f = NewForm();
			Connect(f, 6);
			// With power off, the form's polling marks the link bad; the CommunicForm stays, but
			// it no longer reports a proper connection.
			PlcDevice.Open("COM1").PowerOn = false;
			WaitFor(() => TrIcon(f) == Get<Icon>(f, "iconTrBad"));
			Assert.False(Get<CommunicForm>(f, "Com").IsProperlyConnected());
			Assert.Equal("", Text(f, "systemName"));
			// Power back on, the link returns without a new Connect.
			PlcDevice.Open("COM1").PowerOn = true;
			WaitFor(() => TrIcon(f) == Get<Icon>(f, "iconTrOK"));
		}
	}
}
