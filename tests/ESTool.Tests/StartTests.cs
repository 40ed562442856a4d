using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using ESTool;
using Xunit;

namespace ESTool.Tests
{
	/// <summary>
	/// The start: Form1 built as Main builds it, and the key poll of Timer1Function.
	/// </summary>
	public class StartTests
	{
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		static T Get<T>(object o, string name) { return (T)o.GetType().GetField(name, All).GetValue(o); }

		/// <summary>The device types the project grid offers (DevTypesConverter, gated by the key level).</summary>
		static int OfferedDevTypes()
		{
			TypeConverter c = TypeDescriptor.GetProperties(typeof(DEV_PROP)).Find("Sterownik", false).Converter;
			return c.GetStandardValues(null).Count;
		}

		[Fact]
		public void MainStartPutsTreeWatchAndRecordingListInTheirPanes()
		{
			using (Form1 f = new Form1(""))
			{
				CPrjTree pt = Get<CPrjTree>(f, "pt");
				Watch w = Get<Watch>(f, "ListWatch");
				RecListView rlv = Get<RecListView>(f, "rlv");

				Assert.Same(pt, Get<Control>(f, "dockControl1").Controls[0]);
				Assert.Same(w, Get<Panel>(f, "panelInspector").Controls[0]);
				Assert.Same(rlv, Get<Panel>(f, "panel2").Controls[0]);
				Assert.NotNull(pt.pNotify);
				Assert.NotNull(w.pNotify);
				Assert.NotNull(rlv.pNotify);
				Assert.Equal(FormWindowState.Maximized, f.WindowState);
			}
		}

		[Fact]
		public void KeyPollUnlocksOnlyWithAKey()
		{
			using (Form1 f = new Form1(""))
			{
				// Start locked, as the program does (other tests may have set a level).
				Module1.SetCurrentFunctionality(0);
				Module1.cbk = false;
				Get<CPrjTree>(f, "pt").Update_DEV_PROP_TypeConverter();
				try
				{
					// No key: it stays locked.
					Module1.TestSetKeyLevel(0);
					Module1.cbj = 0;
					f.Timer1Function(null, EventArgs.Empty);
					Assert.False(Module1.cbk);
					Assert.Equal(0, Module1.GetCurrentFunctionality());
					Assert.Equal(0, OfferedDevTypes());

					Module1.TestSetKeyLevel(5);
					Module1.cbj = 0;
					f.Timer1Function(null, EventArgs.Empty);
					Assert.True(Module1.cbk);
					Assert.Equal(5, Module1.GetCurrentFunctionality());
					Assert.Equal(11, OfferedDevTypes());
				}
				finally
				{
					CommunicationTests.Lock();
					Get<CPrjTree>(f, "pt").Update_DEV_PROP_TypeConverter();
				}
			}
		}
	}
}
