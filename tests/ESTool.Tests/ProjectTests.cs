/*
 * Builds a project on disk in a temporary folder, opens it in Form1 and drives the menus, the
 * project tree and its context menu through reflection, checking the tree, the property grid, the
 * files and the recent-project labels. Open must run before Select or Popup, since they use the
 * form f and its tree pt that Open fills. Dialogs and message boxes are answered by
 * CommunicationTests helpers (WhenShown, AnswerFile, AnswerBox), each set up before the action
 * that shows the dialog. Dispose removes the form, the temporary folder and the layout files the
 * program wrote under the project's name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ESTool;
using TD.SandBar;
using Xunit;

namespace ESTool.Tests
{
	/// <summary>
	/// Issue "Project": Form1 and its project tree making, opening, editing, saving and closing a
	/// project of two devices with each configuration kind, with the dialogs answered by a timer.
	/// </summary>
	public class ProjectTests : IDisposable
	{
		internal const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		/// <summary>
		/// A fresh folder for each test, since xUnit builds a new instance of the class for every
		/// test.
		/// </summary>
		internal readonly string dir = Path.Combine(Path.GetTempPath(), "prj" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// "P" and eight hex digits, unique so that Dispose can find this run's layout files by the
		/// name prefix.
		/// </summary>
		internal readonly string name = "P" + Guid.NewGuid().ToString("N").Substring(0, 8);
		/// <summary>
		/// Set by Open, or directly by a test that starts without a project; null if the test
		/// failed before that.
		/// </summary>
		internal Form1 f;
		internal CPrjTree pt;

		public ProjectTests() { Directory.CreateDirectory(dir); }

		public void Dispose()
		{
			// Skipped when no form was created.
			if (f != null)
				f.Dispose();
			// An IOException is swallowed so that cleanup never fails the test; the folder may
			// then be left behind.
			try { Directory.Delete(dir, true); } catch (IOException) { }
			// Layout files are kept in the parent of CommonAppDataPath and start with the project
			// name and an underscore, as the layout test shows with name + "_layout.xml".
			string layouts = new DirectoryInfo(Application.CommonAppDataPath).Parent.FullName;
			foreach (string s in Directory.GetFiles(layouts, name + "_*"))
				File.Delete(s);
		}

		internal static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, All).GetValue(o); }
		/// <summary>
		/// An exception thrown by the invoked method comes back wrapped in a
		/// TargetInvocationException.
		/// </summary>
		internal static object Call(object o, string method, params object[] args) { return o.GetType().GetMethod(method, All).Invoke(o, args); }
		internal void Menu(string item) { Get<ToolbarItemBase>(f, item).RaiseActivate(); }
		internal TD.SandDock.SandDockManager Docks() { return Get<TD.SandDock.SandDockManager>(f, "sandDockManager1"); }

		/// <summary>
		/// Paths below the project folder dir/name, where the project file itself also lives.
		/// </summary>
		internal string Path2(string rel) { return Path.Combine(dir, name, rel); }

		/// <summary>
		/// Writes the project: Dev1 an ES-12 with a Program (default; main.sch, the error list
		/// Dev1.err) and Inputs (in.es, gone.es which is missing), Dev2 an ES-03 with its
		/// Configuration (cfg.ini).
		/// </summary>
		internal string Project()
		{
			// The folders use the names the XML paths give them; the tree shows the configurations
			// as Program, Inputs and Configuration.
			Directory.CreateDirectory(Path2("Dev1/Program"));
			Directory.CreateDirectory(Path2("Dev1/Wejscia"));
			Directory.CreateDirectory(Path2("Dev2/Konfiguracja"));
			// Fixed bytes used as the contents of main.sch.
			File.WriteAllBytes(Path2("Dev1/Program/main.sch"), new byte[] { 0, 2, 1, 0, 11, 83, 67, 72, 69, 77, 65, 84, 73, 67, 0, 0 });
			// An output named after Dev1; the rename test expects it dropped when the device
			// becomes Pump.
			File.WriteAllText(Path2("Dev1/Program/Dev1.err"), "E1 main.sch\nE2 main.sch\n");
			File.WriteAllText(Path2("Dev1/Wejscia/in.es"), "X0=START\nX1=STOP\n");
			File.WriteAllText(Path2("Dev2/Konfiguracja/cfg.ini"), "[General]\nName=Pump\n");
			string file = Path2(name + ".esproj");
			// Program is the only configuration with active="True", so it is the one highlighted
			// at start; gone.es is listed but never written, for the missing-file tests.
			File.WriteAllText(file, "<?xml version=\"1.0\"?><Project name=\"" + name + "\">"
				+ "<Device name=\"Dev1\" type=\"8\" protocol=\"0\" netaddr=\"1\" params=\"\" lastport=\"COM1\">"
				+ "<Configuration type=\"1\" active=\"True\" newproc=\"True\"><File type=\"1\" path=\"Dev1/Program/main.sch\"/><File type=\"3\" path=\"Dev1/Program/Dev1.err\"/></Configuration>"
				+ "<Configuration type=\"2\" active=\"False\"><File type=\"7\" path=\"Dev1/Wejscia/in.es\"/><File type=\"7\" path=\"Dev1/Wejscia/gone.es\"/></Configuration></Device>"
				+ "<Device name=\"Dev2\" type=\"10\" protocol=\"0\" netaddr=\"2\" params=\"\" lastport=\"COM1\">"
				+ "<Configuration type=\"3\" active=\"False\"><File type=\"8\" path=\"Dev2/Konfiguracja/cfg.ini\"/></Configuration></Device></Project>");
			return file;
		}

		/// <summary>The main window started with the project file, as from the command line.</summary>
		internal void Open()
		{
			// The path is passed to the constructor as if given on the command line.
			f = new Form1(Project());
			f.Show();
			pt = Get<CPrjTree>(f, "pt");
			// The tree may fill after Show, so this waits until the project is loaded.
			CommunicationTests.WaitFor(() => !pt.IsEmpty());
		}

		/// <summary>The node reached by the texts from the project down, selected.</summary>
		internal TreeNode Select(params string[] path)
		{
			// Starts at the project node; with no texts the project node itself is selected. First
			// throws if no child has the given text.
			TreeNode n = pt.Nodes[0];
			foreach (string s in path)
				n = n.Nodes.Cast<TreeNode>().First(c => c.Text == s);
			// Selecting the node is what the property grid and the context menu follow.
			pt.SelectedNode = n;
			return n;
		}

		ToolbarItemBase[] Popup()
		{
			ContextMenuBarItem menu = Get<ContextMenuBarItem>(pt, "contextMenu");
			// Raising BeforePopup lets the tree set each item's text, visibility and enabled state
			// for the selected node, so the node must be selected first.
			menu.RaiseBeforePopup();
			return menu.Items.ToArray();
		}

		[Fact]
		public void NewProjectIsCreatedAndSaveAllWritesIt()
		{
			f = new Form1("");
			f.Show();
			pt = Get<CPrjTree>(f, "pt");
			// Starts true so that the assertion also fails if the handler never ran.
			bool okWithoutName = true;
			CommunicationTests.WhenShown<NewPrjDlg>(d =>
			{
				Button ok = (Button)d.Controls.Find("okButton", true)[0];
				d.Controls.Find("prjDir", true)[0].Text = dir;
				// Read after only the folder is filled in, to check that OK stays disabled without
				// a name.
				okWithoutName = ok.Enabled;
				d.Controls.Find("prjName", true)[0].Text = name;
				ok.PerformClick();
			});
			Menu("menuNewProject");
			Assert.False(okWithoutName);
			Assert.Equal(name, pt.Nodes[0].Text);
			Assert.True(Directory.Exists(Path.Combine(dir, name)));
			Assert.True(pt.MustSave());

			Menu("menuSaveAll");
			Assert.Contains("<Project name=\"" + name + "\"", File.ReadAllText(Path2(name + ".esproj")));
			Assert.False(pt.MustSave());
			Assert.Equal(name, Get<LinkLabel>(f, "recentLabel1").Text);

			// Opened again by File > Open, whose path has the other separator, it keeps one slot.
			Menu("menuButtonItem1");
			// Queued before the menu item that opens the file dialog; menuButtonItem1 just above
			// closes the project.
			CommunicationTests.AnswerFile(Path2(name + ".esproj"));
			Menu("menuOpenProject");
			Assert.Equal(name, pt.GetPrjProp().pszPrjName);
			// Exactly one of the six recent labels may hold the project.
			Assert.Single(Enumerable.Range(1, 6), i => Get<LinkLabel>(f, "recentLabel" + i).Text == name);
		}

		[Fact]
		public void OpenedProjectShowsItsTreeAndClosingEmptiesIt()
		{
			Open();
			Assert.Equal(new[] { "Dev1", "Dev2" }, pt.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
			// gone.es comes before in.es although the XML lists in.es first.
			Assert.Equal(new[] { "gone.es", "in.es" }, Select("Dev1", "Inputs").Nodes.Cast<TreeNode>().Select(n => n.Text));
			Assert.Equal(Color.LightBlue, Select("Dev1", "Program").BackColor);
			Assert.Equal("cfg.ini", Select("Dev2", "Configuration").Nodes[0].Text);

			// menuButtonItem1 closes the project, which clears the tree, the properties and the
			// active configuration.
			Menu("menuButtonItem1");
			Assert.True(pt.IsEmpty());
			Assert.Null(pt.GetPrjProp());
			Assert.False(pt.HaveActiveCfg());
			Assert.Null(Get<PropertyGrid>(f, "propertyGrid1").SelectedObject);
		}

		[Fact]
		public void ContextMenuFitsTheNodeAndAddsDevicesAndConfigurations()
		{
			Open();
			Select();
			ToolbarItemBase[] items = Popup();
			Assert.Equal("Add device", items[0].Text);
			// Six items for the project node; only the first, third and fourth are visible and the
			// third is disabled.
			Assert.Equal(new[] { true, false, true, true, false, false }, items.Select(i => i.Visible));
			Assert.False(items[2].Enabled);
			CommunicationTests.WhenShown<AddDevDlg>(d =>
			{
				d.Controls.OfType<TextBox>().First().Text = "Dev3";
				// Index 8 picks the controller kind the next step treats as an ES-12.
				d.Controls.OfType<ComboBox>().First().SelectedIndex = 8;
				((Button)d.AcceptButton).PerformClick();
			});
			// The root's items are still valid here, because no other node was popped up in
			// between.
			items[0].RaiseActivate();
			Assert.True(Directory.Exists(Path2("Dev3")));

			// An ES-12 without configurations offers a program and its inputs.
			Select("Dev3");
			items = Popup();
			Assert.Equal(new[] { "Add program configuration", "Add ES-12 inputs configuration" }, items.Take(2).Select(i => i.Text));
			Assert.Equal(new[] { true, true, true, true, false, false }, items.Select(i => i.Visible));
			items[1].RaiseActivate();
			Assert.True(Directory.Exists(Path2("Dev3/Wejscia")));
			Select("Dev3");
			// Once the inputs configuration exists the same item is disabled.
			Assert.False(Popup()[1].Enabled);

			// An ES-03 offers its functions configuration only.
			Select("Dev2");
			items = Popup();
			Assert.False(items[0].Visible);
			Assert.Equal("Add ES-03 functions configuration", items[1].Text);

			Select("Dev1", "Program");
			items = Popup();
			Assert.Equal(new[] { "Add new file", "Add existing file" }, items.Take(2).Select(i => i.Text));
			Assert.Equal(new[] { true, true, true, false, true, true }, items.Select(i => i.Visible));
			// The fifth item sets the default configuration; Program already is the default, so it
			// is disabled.
			Assert.False(items[4].Enabled);
		}

		[Fact]
		public void ContextMenuSetsTheDefaultOpensAllAndDeletes()
		{
			Open();
			TreeNode inputs = Select("Dev1", "Inputs");
			// The fifth item makes Inputs the default; its type 2 comes from the XML, as the next
			// assertion checks.
			Popup()[4].RaiseActivate();
			Assert.Equal(Color.LightBlue, inputs.BackColor);
			Assert.NotEqual(Color.LightBlue, Select("Dev1", "Program").BackColor);
			Assert.Equal(2, pt.GetActiveCfgType());

			Select("Dev1", "Program");
			// The sixth item opens every file of the configuration; main.sch, its only existing
			// file, becomes the active tab.
			Popup()[5].RaiseActivate();
			Assert.Equal("main.sch", Docks().ActiveTabbedDocument.TabText);

			Select("Dev1", "Inputs");
			// The Yes is queued before the delete item raises its confirmation box.
			CommunicationTests.AnswerBox("Yes");
			Popup()[2].RaiseActivate();
			Assert.Single(Select("Dev1").Nodes);
			// The deleted configuration was the default, so none is active afterwards.
			Assert.False(pt.HaveActiveCfg());
			Assert.True(pt.MustSave());
		}

		[Fact]
		public void RenamingADeviceOfANestedProjectMovesItsFolderBeside()
		{
			Open();
			TreeNode dev = Select("Dev1");
			// Starts a label edit, whose TextBox is a child control of the tree.
			Assert.True(pt.EditNodeAction());
			pt.Controls.OfType<TextBox>().First().Text = "Pump";
			// false commits the typed text instead of cancelling it.
			dev.EndEdit(false);
			Assert.Equal("Pump", dev.Text);
			Assert.True(Directory.Exists(Path2("Pump/Wejscia")));
			Assert.False(Directory.Exists(Path2("Dev1")));
			DEV_PROP dp = (DEV_PROP)Get<PropertyGrid>(f, "propertyGrid1").SelectedObject;
			// The device folder is stored as the project folder joined with a backslash.
			Assert.Equal(pt.GetPrjProp().pszPrjDir + "\\Pump", dp.Kartoteka);
			// FileInfo.FullName turns the stored path into the same form as Path2 for comparison.
			Assert.Equal(Path2("Pump/Wejscia/in.es"), new FileInfo(pt.GetCfgItemProp(Select("Pump", "Inputs", "in.es")).pszFileName).FullName);
			// The compiler's outputs, named after the old device, are dropped.
			Assert.Single(Select("Pump", "Program").Nodes);
			Assert.False(File.Exists(Path2("Pump/Program/Dev1.err")));
		}

		[Fact]
		public void PropertiesFollowTheNodeAndTheControllerLocksTheFields()
		{
			Open();
			Select("Dev1");
			DEV_PROP dp = (DEV_PROP)Get<PropertyGrid>(f, "propertyGrid1").SelectedObject;
			Assert.Equal("Device Dev1", Get<TextBox>(f, "propTitle").Text);
			// Controller 8, from the XML, locks the protocol; controller 9 unlocks it and protocol
			// 1 unlocks the address, while controller 6 resets the protocol to 0 and locks the
			// address again.
			Assert.True(dp.GetReadOnlyAttribute("Protokol"));
			dp.Sterownik = 9;
			Assert.False(dp.GetReadOnlyAttribute("Protokol"));
			dp.Protokol = 1;
			Assert.False(dp.GetReadOnlyAttribute("Adres"));
			dp.Sterownik = 6;
			Assert.Equal(0, dp.Protokol);
			Assert.True(dp.GetReadOnlyAttribute("Adres"));
			// Without a key the converter offers no controller.
			pt.Update_DEV_PROP_TypeConverter();
			Assert.Empty(TypeDescriptor.GetProperties(dp)["Sterownik"].Converter.GetStandardValues());

			Select("Dev2", "Configuration", "cfg.ini");
			Assert.IsType<CFG_ITEM_PROP>(Get<PropertyGrid>(f, "propertyGrid1").SelectedObject);
			Assert.Equal("File cfg.ini", Get<TextBox>(f, "propTitle").Text);

		}

		[Fact]
		public void MissingFileIsCreatedWhenChosen()
		{
			Open();
			TreeNode gone = Select("Dev1", "Inputs", "gone.es");
			CommunicationTests.WhenShown<FileNotFoundActionDlg>(d =>
			{
				// An input file offers all three choices; the default choice accepted here creates
				// the file.
				Assert.Equal(new[] { true, true, true }, d.Controls.OfType<RadioButton>().Select(r => r.Enabled));
				((Button)d.AcceptButton).PerformClick();
			});
			// The handler is called directly instead of simulating a double-click.
			pt.TreeView_DoubleClick(pt, EventArgs.Empty);
			Assert.True(File.Exists(Path2("Dev1/Wejscia/gone.es")));
			Assert.Equal("gone.es", Docks().ActiveTabbedDocument.TabText);
		}

		[Fact]
		public void MissingOutputCanOnlyBeRemoved()
		{
			Open();
			File.Delete(Path2("Dev1/Program/Dev1.err"));
			Select("Dev1", "Program", "Dev1.err");
			CommunicationTests.WhenShown<FileNotFoundActionDlg>(d =>
			{
				// For the deleted compiler output only the third choice, removal, is offered; its
				// confirmation box is answered Yes.
				Assert.Equal(new[] { false, false, true }, d.Controls.OfType<RadioButton>().Select(r => r.Enabled));
				CommunicationTests.AnswerBox("Yes");
				((Button)d.AcceptButton).PerformClick();
			});
			pt.TreeView_DoubleClick(pt, EventArgs.Empty);
			Assert.Equal(new[] { "main.sch" }, Select("Dev1", "Program").Nodes.Cast<TreeNode>().Select(n => n.Text));
		}

		[Fact]
		public void MissingFileCanPointToAnother()
		{
			Open();
			TreeNode gone = Select("Dev1", "Inputs", "gone.es");
			CommunicationTests.WhenShown<FileNotFoundActionDlg>(d =>
			{
				// The second choice points the entry to another file, chosen through the file
				// dialog answered next.
				d.Controls.OfType<RadioButton>().ElementAt(1).Checked = true;
				CommunicationTests.AnswerFile(Path2("Dev1/Wejscia/in.es"));
				((Button)d.AcceptButton).PerformClick();
			});
			pt.TreeView_DoubleClick(pt, EventArgs.Empty);
			Assert.Equal("in.es", gone.Text);
			Assert.EndsWith("in.es", pt.GetCfgItemProp(gone).pszFileName);
			// The entry now names in.es, so the project needs saving.
			Assert.True(pt.MustSave());
		}

		[Fact]
		public void RecentProjectsKeepTheLastFirstAndAMissingOneCanBeRemoved()
		{
			Open();
			Call(f, "UpdatePrjHistory", "A", "/x/A.esproj");
			Call(f, "UpdatePrjHistory", "B", "/x/B.esproj");
			Call(f, "UpdatePrjHistory", name, Path2(name + ".esproj"));
			// Re-adding A moves it to the front without a duplicate: A, then B A, then the project
			// B A, then A, the project, B.
			Call(f, "UpdatePrjHistory", "A", "/x/A.esproj");
			Func<int, string[]> labels = n => Enumerable.Range(1, n).Select(i => Get<LinkLabel>(f, "recentLabel" + i).Text).ToArray();
			Assert.Equal(new[] { "A", name, "B" }, labels(3));

			// No keeps the missing entry and the current project; a box shown after it is closed.
			System.Windows.Forms.Timer later = null;
			// The first box asks about the missing entry and is answered No; just before that, a
			// second handler is set to close whatever box appears next.
			CommunicationTests.WhenShown<Form>(d => { later = CommunicationTests.WhenShown<Form>(e => e.Close(), "MessageBoxForm"); d.Controls.OfType<Button>().First(b => b.Text == "No").PerformClick(); }, "MessageBoxForm");
			Call(f, "RecentLabelClickAction", 1);
			// Disposed in case no second box came, so its timer cannot act on a later test.
			later.Dispose();
			// The ?. keeps the assertion meaningful if the project had been closed.
			Assert.Equal(name, pt.GetPrjProp()?.pszPrjName);
			Assert.Equal(new[] { "A", name, "B" }, labels(3));

			// Yes removes the missing A, so the project moves into the first label.
			CommunicationTests.AnswerBox("Yes");
			Call(f, "RecentLabelClickAction", 1);
			Assert.Equal(new[] { name, "B" }, labels(2));

			Menu("menuButtonItem1");
			// With the project closed, the first label reopens it.
			Call(f, "RecentLabelClickAction", 1);
			Assert.Equal(name, pt.GetPrjProp().pszPrjName);
		}

		[Fact]
		public void LayoutOfTheTreeAndTheDocumentsComesBackOnReopen()
		{
			Open();
			// Dev2 collapsed and in.es opened, so the saved layout differs from the default one.
			Select("Dev2").Collapse();
			Select("Dev1", "Inputs", "in.es");
			pt.TreeView_DoubleClick(pt, EventArgs.Empty);
			Menu("menuSaveAll");
			Menu("menuButtonItem1");
			Menu("menuWindowCloseAll");
			Assert.Empty(Docks().Documents);

			Call(f, "RecentLabelClickAction", 1);
			// Documents come back after the reopen, so this waits for the single one.
			CommunicationTests.WaitFor(() => Docks().Documents.Length == 1);
			Assert.IsType<ES12Form>(Docks().Documents[0].Controls[0]);
			Assert.False(Select("Dev2").IsExpanded);
			Assert.True(Select("Dev1").IsExpanded);
		}

		[Fact]
		public void LayoutWithADocumentTheProjectDoesNotNameOpensWithoutIt()
		{
			Open();
			Menu("menuSaveAll");
			Menu("menuButtonItem1");
			// A document the additional info does not name, as a recording is.
			string layout = Path.Combine(new DirectoryInfo(Application.CommonAppDataPath).Parent.FullName, name + "_layout.xml");
			// A Document element with a fresh Guid is put just before the closing DockLayout tag.
			File.WriteAllText(layout, File.ReadAllText(layout).Replace("</DockLayout>", "<Document Guid=\"" + Guid.NewGuid() + "\" Selected=\"1\" /></DockLayout>"));
			Call(f, "RecentLabelClickAction", 1);
			Assert.False(pt.IsEmpty());
			Assert.Empty(Docks().Documents);
		}

		[Fact]
		public void ClosingAModifiedProjectAsksAndCancelKeepsTheWindow()
		{
			Open();
			pt.SetMustSave();
			int asked = 0;
			System.Windows.Forms.Timer t = null;
			Action cancel = null;
			// The handler sets itself up again before clicking Cancel, so any further box would
			// also be counted and cancelled; asked staying at 1 shows only one question came.
			cancel = () => t = CommunicationTests.WhenShown<Form>(d => { asked++; cancel(); d.Controls.OfType<Button>().First(b => b.Text == "Cancel").PerformClick(); }, "MessageBoxForm");
			cancel();
			Menu("menuExit");
			// Disposes the handler that the last call left pending.
			t.Dispose();
			Assert.Equal(1, asked);
			Assert.True(f.Visible);
			Assert.False(pt.IsEmpty());

			Menu("menuButtonItem1");
			Assert.True(pt.IsEmpty());
		}
	}
}
