/*
 * Checks PLC > Options, Help > About and the settings that carry over between starts, by driving
 * Form1 through reflection on its private fields and menu items. The constructor snapshots every
 * value under the program's HKCU key and pins RendererType to "1", and Dispose puts that snapshot
 * back, so each test starts from the same scheme and leaves the user's settings as they were. Each
 * dialog is answered by a WhenShown handler registered before the menu item that opens it is
 * raised.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using ESTool;
using Microsoft.Win32;
using TD.SandBar;
using Xunit;
using static ESTool.Tests.CommunicationTests;

namespace ESTool.Tests
{
	/// <summary>
	/// Issue "Options": PLC > Options with its scheme preview, Help > About, and the settings kept
	/// in the registry from one start to the next. The registry values are put back afterwards.
	/// </summary>
	public class OptionsTests : IDisposable
	{
		/// <summary>
		/// Lets Get reach private instance fields of the form and dialogs.
		/// </summary>
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		const string KeyPath = "Software\\ES\\ESTool";
		/// <summary>
		/// Value names mapped to their contents as found before the test ran.
		/// </summary>
		readonly Dictionary<string, object> saved = new Dictionary<string, object>();

		public OptionsTests()
		{
			// CreateSubKey opens the key or makes it, so the snapshot also works when the key did
			// not exist yet.
			using (RegistryKey k = Registry.CurrentUser.CreateSubKey(KeyPath))
			{
				foreach (string n in k.GetValueNames())
					saved[n] = k.GetValue(n);
				// Pins the starting scheme: the cancel test expects renderer type 1 and the Office
				// 2003 Default scheme back afterwards.
				k.SetValue("RendererType", "1");
			}
		}

		public void Dispose()
		{
			using (RegistryKey k = Registry.CurrentUser.CreateSubKey(KeyPath))
			{
				// Values the test added are deleted first; the saved ones are then written back
				// over any the test changed.
				foreach (string n in k.GetValueNames())
					if (!saved.ContainsKey(n))
						k.DeleteValue(n);
				foreach (KeyValuePair<string, object> v in saved)
					k.SetValue(v.Key, v.Value);
			}
			// The flag is static and is set when OK is pressed, so it would leak into later tests.
			Module1.g_CompTypeChanged = false;
		}

		/// <summary>
		/// GetField returns null for an unknown name, so a wrong field name ends in a
		/// NullReferenceException here.
		/// </summary>
		static T Get<T>(object o, string name) { return (T)o.GetType().GetField(name, All).GetValue(o); }
		static void Menu(Form1 f, string item) { Get<ToolbarItemBase>(f, item).RaiseActivate(); }
		/// <summary>
		/// The status bar's renderer reflects the scheme in use, so it shows whether a preview or a
		/// cancel took effect.
		/// </summary>
		static RendererBase BarRenderer(Form1 f) { return Get<TD.SandBar.StatusBar>(f, "statusBar1").Renderer; }


		[Fact]
		public void OptionsPreviewTheSchemeAndCancelRestoresIt()
		{
			using (Form1 f = new Form1(""))
			{
				// Captured inside the handler while the dialog is still open, because Cancel
				// replaces it.
				RendererBase preview = null;
				WhenShown<OptionsDlg>(d =>
				{
					d.cbScheme.SelectedIndex = 10;
					preview = BarRenderer(f);
					// A library name typed before Cancel; it must not reach the form.
					d.tbNewLib.Text = "other.Lib";
					d.btnCancel.PerformClick();
				});
				Menu(f, "menuOpcje");

				Assert.Equal(Office2007ColorScheme.Black, ((Office2007Renderer)preview).ColorScheme);
				Assert.Equal(Office2003Renderer.Office2003ColorScheme.Default, ((Office2003Renderer)BarRenderer(f)).ColorScheme);
				Assert.Equal(1, Get<int>(f, "iCurrentRendererType"));
				Assert.NotEqual("other.Lib", Get<string>(f, "szNewLibFileName"));
				Assert.False(Module1.g_CompTypeChanged);
			}
		}

		[Fact]
		public void AboutShowsTheProgramVersion()
		{
			Version v = typeof(Form1).Assembly.GetName().Version;
			string shown = null;
			using (Form1 f = new Form1(""))
			{
				WhenShown<AboutDlg>(d => { shown = d.lblVersion.Text; d.Close(); });
				Menu(f, "menuHelpAbout");
			}
			Assert.EndsWith(String.Format(" {0}.{1}.{2}", v.Major, v.Minor, v.Build), shown);
		}

		[Fact]
		public void OptionsTakenWithOkAreKeptAtExitAndUsedAtTheNextStart()
		{
			bool newProc;
			using (Form1 f = new Form1(""))
			{
				f.Show();
				// Read first so that the checkbox can be flipped whichever way it starts.
				newProc = Get<bool>(f, "bUseNewProc");
				WhenShown<OptionsDlg>(d =>
				{
					// Scheme index 5 is expected to come back as renderer type 6 and a
					// WhidbeyRenderer at the next start.
					d.cbScheme.SelectedIndex = 5;
					d.tbOldLib.Text = "/tmp/old.Lib";
					d.tbNewLib.Text = "/tmp/new.Lib";
					d.chkNewProc.Checked = !newProc;
					d.cbLanguage.SelectedIndex = 1;
					d.btnOK.PerformClick();
				});
				Menu(f, "menuOpcje");
				Assert.True(Module1.g_CompTypeChanged);
				// The settings are expected in the registry after the window closes, which the
				// second Form1 then reads.
				f.Close();
			}

			// Constructed without Show, so the asserted fields are expected to be set from the
			// registry at construction.
			using (Form1 f = new Form1(""))
			{
				Assert.Equal(6, Get<int>(f, "iCurrentRendererType"));
				Assert.Equal(Office2003Renderer.Office2003ColorScheme.Blue, ((WhidbeyRenderer)BarRenderer(f)).ColorScheme);
				Assert.Equal("/tmp/old.Lib", Get<string>(f, "szOldLibFileName"));
				Assert.Equal("/tmp/new.Lib", Get<string>(f, "szNewLibFileName"));
				Assert.Equal(!newProc, Get<bool>(f, "bUseNewProc"));
				Assert.Equal("en-US", Get<string>(f, "szUILanguage"));
			}
		}
	}
}
