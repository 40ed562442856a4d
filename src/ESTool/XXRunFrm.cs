/*
 * Shows a modal choice dialog for one controller type. The constructor loads three embedded JPEG
 * bitmaps chosen by UI culture. FormatStrings puts those bitmaps on the buttons and fills each
 * button's tooltip title and text from the supplied ResourceManager. FormatTypeString sets the
 * model label. Clicking button1 or button2 stores an action code in iAction, sets DialogResult.OK
 * and closes, while button3 closes with Cancel through its designer-set DialogResult. The caller
 * then reads the choice through GetAction, and a separate comparer orders SandDock tabbed
 * documents by tab position.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Globalization;

namespace ESTool
{
	public class RunActionDlg : System.Windows.Forms.Form
	{
        /// <summary>
        /// Action codes returned by GetAction: this one is set by button1, the next one by button2.
        /// </summary>
        private const int ActionFromFlash = 21;
        private const int ActionFromRam = 20;

        ResourceManager mres;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.ToolTip toolTip1;
		/// <summary>
		/// Tooltip title and body text for each button, filled by FormatStrings; they stay null for
		/// a controller type outside 0 to 10.
		/// </summary>
		private string title1;
		private string title2;
		private string title3;
		private string text1;
		private string text2;
        private string text3;
        /// <summary>
        /// Chosen action code, which stays 0 until an action button is clicked.
        /// </summary>
        int iAction;
        private Label label1;
        private Label typeLabel;
        private GroupBox groupBox1;
		private System.ComponentModel.IContainer components;
        private Bitmap jpgFlashNowy;
        private Bitmap jpgFlashStary;
        private Bitmap jpgRamNowy;

        public RunActionDlg(Int32 controllerType, ResourceManager rm)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            mres = rm;

            Assembly assembly;
            System.IO.Stream stream;
            assembly = Assembly.GetExecutingAssembly();

            stream = null;

            // Only the exact culture name "en-US" selects the _en image set, so en-GB, for
            // example, falls into the else branch.
            CultureInfo info = Thread.CurrentThread.CurrentUICulture;
            if (info.Name == "en-US")
            {
                stream = assembly.GetManifestResourceStream("flash_nowy_en.jpg");
                // The bitmaps stay alive for the form's lifetime because the buttons display them,
                // and fmd disposes them.
                jpgFlashNowy = new Bitmap(stream);
                stream = assembly.GetManifestResourceStream("flash_stary_en.jpg");
                jpgFlashStary = new Bitmap(stream);
                stream = assembly.GetManifestResourceStream("ram_nowy_en.jpg");
                jpgRamNowy = new Bitmap(stream);
            }
            else
            {
                stream = assembly.GetManifestResourceStream("flash_nowy.jpg");
                jpgFlashNowy = new Bitmap(stream);
                stream = assembly.GetManifestResourceStream("flash_stary.jpg");
                jpgFlashStary = new Bitmap(stream);
                stream = assembly.GetManifestResourceStream("ram_nowy.jpg");
                jpgRamNowy = new Bitmap(stream);
            }
        

			// FormatStrings must run after the bitmaps are loaded, because it assigns them to the
			// buttons.
			iAction = 0;
			FormatStrings(controllerType);
            FormatTypeString(controllerType);

            // Tooltip bodies are set once, after FormatStrings has filled the texts. Titles are
            // switched on MouseEnter instead, because a ToolTip has a single shared title.
            toolTip1.SetToolTip(button1,text1);
            toolTip1.SetToolTip(button2, text2);
            toolTip1.SetToolTip(button3, text3);
		}

        /// <summary>
        /// Returns the code stored by Click_button1 or Click_button2, or 0 after a cancel or after
        /// the window is closed.
        /// </summary>
        public int GetAction()
        {
            int i;
            i = 0;
            i = iAction;
            return i;
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Layout and text come from the form's resource file. Only button1 and button2 get Click
        /// handlers, while button3 closes the dialog through DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RunActionDlg));
            this.button1 = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.typeLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.Click_button1);
            this.button1.MouseEnter += new System.EventHandler(this.MouseEnter_button1);
            this.button1.MouseLeave += new System.EventHandler(this.MouseLeave_button1);
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.Click_button2);
            this.button2.MouseEnter += new System.EventHandler(this.MouseEnter_button2);
            this.button2.MouseLeave += new System.EventHandler(this.MouseLeave_button2);
            // 
            // button3
            // 
            resources.ApplyResources(this.button3, "button3");
            this.button3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button3.Name = "button3";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.MouseEnter += new System.EventHandler(this.MouseEnter_button3);
            this.button3.MouseLeave += new System.EventHandler(this.MouseLeave_button3);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // typeLabel
            // 
            resources.ApplyResources(this.typeLabel, "typeLabel");
            this.typeLabel.Name = "typeLabel";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.button3);
            this.groupBox1.Controls.Add(this.button2);
            this.groupBox1.Controls.Add(this.button1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // RunActionDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.typeLabel);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RunActionDlg";
            this.ShowInTaskbar = false;
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

        /// <summary>
        /// When disposing, fmd releases the component container and the three bitmaps, and the
        /// finally block still disposes the base form if that call throws.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                try
                {
                    fmd();
                }
                finally
                {
                    base.Dispose( disposing );
                }
            }
            else
            {
                base.Dispose( disposing );
            }
        }

        /// <summary>
        /// Releases the components container, which owns toolTip1, and the three bitmaps loaded in
        /// the constructor.
        /// </summary>
        void fmd()
        {
            if (components != null)
            {
                IDisposable d = components;
                if (d != null)
                {
                    d.Dispose();
                }
            }
            jpgFlashNowy.Dispose();
            jpgFlashStary.Dispose();
            jpgRamNowy.Dispose();
        }
       



    /// <summary>
    /// Types 0 to 4 pair the flash image with the RAM image and use the
    /// RunActionDlg_LeavePLCUntouched cancel text. Types 5 to 10 pair two flash images and use
    /// RunActionDlg_LeavePLCInStop. Any other type leaves the images and strings unset. GetString
    /// with a null culture looks the key up for the current UI culture.
    /// </summary>
    private void FormatStrings(int controllerType)
    {

            switch (controllerType)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:

                    // Type 0 still shows the flash option but cannot choose it, so only the RAM
                    // action or cancel remain.
                    if (controllerType == 0)
                        this.button1.Enabled = false;
                    this.button1.Image = jpgFlashNowy;

                    this.title1 = mres.GetString("RunActionDlg_FromFlash", null);
                    this.text1 = mres.GetString("RunActionDlg_FromFlashDesc", null);

                    this.button2.Image = jpgRamNowy;
                    this.title2 = mres.GetString("RunActionDlg_FromRam", null);
                    this.text2 = mres.GetString("RunActionDlg_FromRamDesc", null);

                    this.title3 = mres.GetString("RunActionDlg_Cancel", null);
                    this.text3 = mres.GetString("RunActionDlg_LeavePLCUntouched", null);
                    break;
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                    this.button1.Image = jpgFlashNowy;
                    this.title1 = mres.GetString("RunActionDlg_FromFlash", null);
                    this.text1 = mres.GetString("RunActionDlg_FromFlashDesc", null);

                    this.button2.Image = jpgFlashStary;
                    this.title2 = mres.GetString("RunActionDlg_FromFlashOld", null);
                    this.text2 = mres.GetString("RunActionDlg_FromFlashOldDesc", null);

                    this.title3 = mres.GetString("RunActionDlg_Cancel", null);
                    this.text3 = mres.GetString("RunActionDlg_LeavePLCInStop", null);
                    break;
                default:
                    break;
            }
            return;
    }


        /// <summary>
        /// Maps controller types 0 to 10 to fixed model names shown in typeLabel; any other value
        /// keeps the designer text.
        /// </summary>
        private void FormatTypeString(int controllerType)
        {
            switch (controllerType)
            {
                case 0:
                    typeLabel.Text = "EMC-2";
                    break;
                case 1:
                    typeLabel.Text = "SMC-2";
                    break;
                case 2:
                    typeLabel.Text = "SMC-3";
                    break;
                case 3:
                    typeLabel.Text = "DKS-100";
                    break;
                case 4:
                    typeLabel.Text = "DKS-120";
                    break;
                case 5:
                    typeLabel.Text = "ES-10";
                    break;
                case 6:
                    typeLabel.Text = "ES-15";
                    break;
                case 7:
                    typeLabel.Text = "ES-16";
                    break;
                case 8:
                    typeLabel.Text = "ES-12";
                    break;
                case 9:
                    typeLabel.Text = "ESPS-11";
                    break;
                case 10:
                    typeLabel.Text = "ES-03";
                    break;
                default:
                    break;
            }
            return;

        }

        #region Events

        /// <summary>
        /// Each MouseEnter swaps the shared title to the hovered button's title, so the title
        /// matches the body text set for that button in the constructor.
        /// </summary>
        private void MouseEnter_button1(object sender, System.EventArgs e)
		{
			toolTip1.ToolTipTitle = title1;
		}

		private void MouseEnter_button2(object sender, System.EventArgs e)
		{
			toolTip1.ToolTipTitle = title2;
		}

		private void MouseEnter_button3(object sender, System.EventArgs e)
		{
			toolTip1.ToolTipTitle = title3;
		}


		/// <summary>
		/// Both action handlers set DialogResult before Close, so ShowDialog returns OK and
		/// GetAction then reports the stored code.
		/// </summary>
		private void Click_button1(object sender, System.EventArgs e)
		{
            iAction = ActionFromFlash;
            DialogResult = DialogResult.OK;
            Close();
		}

		private void Click_button2(object sender, System.EventArgs e)
		{
            iAction = ActionFromRam;
            DialogResult = DialogResult.OK;
            Close();
		}
		/// <summary>
		/// Hides the tooltip of the button being left so that it does not stay on screen.
		/// </summary>
		private void MouseLeave_button1(object sender, System.EventArgs e)
		{
			toolTip1.Hide(button1);
		}

		private void MouseLeave_button2(object sender, System.EventArgs e)
		{
			toolTip1.Hide(button2);
		}
		private void MouseLeave_button3(object sender, System.EventArgs e)
		{
			toolTip1.Hide(button3);
		}

        #endregion
    }
}


/// <summary>
/// Orders SandDock tabbed documents by where their tabs sit, reading rows top to bottom and then
/// left to right.
/// </summary>
internal class TabDocsComparer1 : System.Collections.IComparer
{
    public TabDocsComparer1()
    {
    }

    public virtual int Compare(object x, object y)
    {
        int i;
        TD.SandDock.TabbedDocument d1;
        TD.SandDock.TabbedDocument d2;

        d1 = null;
        d2 = null;

        d1 = x as TD.SandDock.TabbedDocument;
        d2 = y as TD.SandDock.TabbedDocument;

        // Documents whose parents have different client rectangles compare as equal, so only tabs
        // in the same area get a real order.
        if (d1.Parent.ClientRectangle != d2.Parent.ClientRectangle)
        {
            i = 0;
        }
        else
        {

            int pos1, pos2;
            Rectangle clientRect;
            clientRect = d1.Parent.ClientRectangle;

            // Builds a row-major key by scaling the Y offset by the client width. For example,
            // width 500 with a tab at X 120, Y 20 gives 120 + 20 * 500 = 10120, which sorts after
            // a tab at Y 0 with any X below 500.
            pos1 = d1.TabBounds.X + (int)(d1.TabBounds.Y * clientRect.Width);
            pos2 = d2.TabBounds.X + (int)(d2.TabBounds.Y * clientRect.Width);
            if (pos1 == pos2)
                i = 0;
            else if (pos1 < pos2)
                i = -1;
            else
                i = 1;
        }
        return i;
    }
}
