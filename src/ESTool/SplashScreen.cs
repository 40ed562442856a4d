using System.Drawing;
using System.Windows.Forms;

namespace SplashScreen
{
	/// <summary>
	/// A small window shown while the main window starts; <c>Form1_Shown</c> closes it.
	/// </summary>
	public class SplashScreen : Form
	{
		private static SplashScreen splash;

		public SplashScreen()
		{
			Label l = new Label();
			l.Text = "ESTool";
			l.Font = new Font("Arial", 24F, FontStyle.Bold);
			l.TextAlign = ContentAlignment.MiddleCenter;
			l.Dock = DockStyle.Fill;
			Controls.Add(l);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(360, 160);
		}

		/// <summary>
		/// Shows the splash window.
		/// </summary>
		public static void ShowSplashScreen()
		{
			splash = new SplashScreen();
			splash.Show();
			Application.DoEvents();
		}

		/// <summary>
		/// Closes the splash window if it is shown.
		/// </summary>
		public static void CloseForm()
		{
			if (splash != null)
			{
				splash.Close();
				splash.Dispose();
				splash = null;
			}
		}
	}
}
