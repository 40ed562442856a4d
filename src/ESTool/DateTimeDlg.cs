/*
 * Dialog that reads a date and time through pNotify (request 21) into m_mp.buff as twelve decimal
 * digits, shows it in the plc pickers, and writes back either the entered or the current time with
 * request 22. m_mp.buff is shared by reads, writes and the UTC toggle, so it always holds whatever
 * the last Get or Set put there. The UTC choice lives in the static m_bUTC, so it carries over to
 * later instances of the dialog.
 */
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;

namespace ESTool
{
    public partial class DateTimeDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// Static so that the UTC choice outlives the dialog; the constructor copies it into cbUTC.
        /// </summary>
        public static bool m_bUTC = false;
        /// <summary>
        /// Null after construction; the owner must assign it before Get or Set is clicked, because
        /// both handlers call it without a null check and use its bool result as success.
        /// </summary>
        public NotifyMethods pNotify;

        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button GetButton;
        private System.Windows.Forms.Button SetButton;
        private System.Windows.Forms.DateTimePicker plcDate;
        private System.Windows.Forms.DateTimePicker plcTime;
        private System.Windows.Forms.DateTimePicker setTime;
        private System.Windows.Forms.DateTimePicker setDate;
        private System.Windows.Forms.CheckBox cbUTC;
        /// <summary>
        /// Only the first 13 bytes of its 20-byte buffer are used: twelve digits and one trailing
        /// marker byte.
        /// </summary>
        private MEM_PARAMS m_mp;
        private RadioButton rbEnterTime;
        private RadioButton rbCurTime;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private System.Resources.ResourceManager mres;

        private System.ComponentModel.Container components = null;

        public DateTimeDlg(System.Resources.ResourceManager rm)
        {
            // If any step throws, the finally block disposes the half-built form before the
            // exception leaves the constructor.
            bool bInitOK = false;
            try
            {
                mres = rm;

                pNotify = null;
                InitializeComponent();
                m_mp = new MEM_PARAMS();
                m_mp.segment = 0;
                m_mp.buff = new byte[20];

                rbCurTime.Checked = true;
                setTime.Enabled = false;
                setDate.Enabled = false;
                plcTime.Enabled = false;
                // plcDate must be disabled before cbUTC is set, because setting it to true raises
                // cbUTC_CheckedChanged, which returns early only while plcDate is disabled.
                plcDate.Enabled = false;
                cbUTC.Checked = m_bUTC ? true : false;
                bInitOK = true;
            }
            finally
            {
                if (!bInitOK)
                    Dispose(true);
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DateTimeDlg));
            this.CloseButton = new System.Windows.Forms.Button();
            this.GetButton = new System.Windows.Forms.Button();
            this.SetButton = new System.Windows.Forms.Button();
            this.plcDate = new System.Windows.Forms.DateTimePicker();
            this.plcTime = new System.Windows.Forms.DateTimePicker();
            this.setTime = new System.Windows.Forms.DateTimePicker();
            this.setDate = new System.Windows.Forms.DateTimePicker();
            this.cbUTC = new System.Windows.Forms.CheckBox();
            this.rbEnterTime = new System.Windows.Forms.RadioButton();
            this.rbCurTime = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.CloseButton.Name = "CloseButton";
            // 
            // GetButton
            // 
            resources.ApplyResources(this.GetButton, "GetButton");
            this.GetButton.Name = "GetButton";
            this.GetButton.Click += new System.EventHandler(this.OnGetButton);
            // 
            // SetButton
            // 
            resources.ApplyResources(this.SetButton, "SetButton");
            this.SetButton.Name = "SetButton";
            this.SetButton.Click += new System.EventHandler(this.OnSetButton);
            // 
            // plcDate
            // 
            resources.ApplyResources(this.plcDate, "plcDate");
            this.plcDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.plcDate.Name = "plcDate";
            // 
            // plcTime
            // 
            resources.ApplyResources(this.plcTime, "plcTime");
            this.plcTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.plcTime.Name = "plcTime";
            this.plcTime.ShowUpDown = true;
            // 
            // setTime
            // 
            resources.ApplyResources(this.setTime, "setTime");
            this.setTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.setTime.Name = "setTime";
            this.setTime.ShowUpDown = true;
            // 
            // setDate
            // 
            resources.ApplyResources(this.setDate, "setDate");
            this.setDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.setDate.Name = "setDate";
            // 
            // cbUTC
            // 
            resources.ApplyResources(this.cbUTC, "cbUTC");
            this.cbUTC.Name = "cbUTC";
            this.cbUTC.UseVisualStyleBackColor = true;
            this.cbUTC.CheckedChanged += new System.EventHandler(this.cbUTC_CheckedChanged);
            // 
            // rbEnterTime
            // 
            resources.ApplyResources(this.rbEnterTime, "rbEnterTime");
            this.rbEnterTime.Name = "rbEnterTime";
            this.rbEnterTime.TabStop = true;
            this.rbEnterTime.UseVisualStyleBackColor = true;
            this.rbEnterTime.CheckedChanged += new System.EventHandler(this.rbEnterTime_CheckedChanged);
            // 
            // rbCurTime
            // 
            resources.ApplyResources(this.rbCurTime, "rbCurTime");
            this.rbCurTime.Name = "rbCurTime";
            this.rbCurTime.TabStop = true;
            this.rbCurTime.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.rbCurTime);
            this.groupBox1.Controls.Add(this.rbEnterTime);
            this.groupBox1.Controls.Add(this.setTime);
            this.groupBox1.Controls.Add(this.setDate);
            this.groupBox1.Controls.Add(this.SetButton);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.GetButton);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // DateTimeDlg
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.cbUTC);
            this.Controls.Add(this.plcTime);
            this.Controls.Add(this.plcDate);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.CloseButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "DateTimeDlg";
            this.ShowInTaskbar = false;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Reads 13 bytes at offset 0xff00 and fills all four pickers, so a later Set starts from
        /// the value that was read.
        /// </summary>
        private void OnGetButton(object sender, System.EventArgs e)
        {
            ValueType plcDateTime = null;
            bool bGetOK, bConvertOK = true;
            bGetOK = true;
            //Get Time and Date     ***********************************
            m_mp.offset = 0xff00;
            m_mp.nCount = 13;
            // The button stays disabled while the call is running, so it cannot be clicked again
            // during that time.
            GetButton.Enabled = false;
            bGetOK = pNotify(21, m_mp, null);
            GetButton.Enabled = true;

            //Set Time and Date value to control 
            plcDateTime = null;
            // The buffer is decoded even if the read failed, but its result is used only when both
            // steps succeed; a read failure is reported before a bad value.
            bConvertOK = ConvertPLCDateTime(m_mp.buff, ref plcDateTime, cbUTC.Checked ? true : false);
            if (bGetOK && bConvertOK)
            {
                // Enabling the plc pickers also tells cbUTC_CheckedChanged that the buffer holds a
                // value it can decode.
                plcTime.Enabled = true;
                plcDate.Enabled = true;
                plcDate.Value = (DateTime)plcDateTime;
                plcTime.Value = (DateTime)plcDateTime;
                setDate.Value = (DateTime)plcDateTime;
                setTime.Value = (DateTime)plcDateTime;
            }
            else if (!bGetOK)
                MessageBox.Show(mres.GetString("DateTimeDlg_TimeObtainingErr"), mres.GetString("Form1_Err"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            else if (!bConvertOK)
                MessageBox.Show(mres.GetString("DateTimeDlg_TimeBadValue"), mres.GetString("Form1_Err"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Encodes the chosen time in the layout that ConvertPLCDateTime decodes.
        /// </summary>
        private void OnSetButton(object sender, System.EventArgs e)
        {
            DateTime setT, setD;
            setD = new DateTime();
            setT = new DateTime();
            if (rbEnterTime.Checked)
            {
                setT = setTime.Value;
                setD = setDate.Value;
            }
            else
            {
                // DateTime.Now is read once, so the date and the time come from the same reading.
                setT = DateTime.Now;
                setD = setT;
            }
            DateTime cT, cD;
            cD = new DateTime();
            cT = new DateTime();
            if (cbUTC.Checked)
            {
                // The date is converted with the time of day of setT, so near midnight it moves
                // to another day together with the time.
                cT = setT.ToUniversalTime();
                cD = setD.Date.Add(setT.TimeOfDay).ToUniversalTime();
            }
            else
            {
                cT = setT;
                cD = setD;
            }
            m_mp.offset = 0xff00;
            m_mp.nCount = 13;
            // Each field is split into its units digit and then its tens digit, so 14:37:05 gives
            // 5,0 for seconds, 7,3 for minutes and 4,1 for hours.
            m_mp.buff[0] = (byte)(cT.Second % (short)10);
            m_mp.buff[1] = (byte)(cT.Second / (short)10);
            m_mp.buff[2] = (byte)(cT.Minute % (short)10);
            m_mp.buff[3] = (byte)(cT.Minute / (short)10);
            m_mp.buff[4] = (byte)(cT.Hour % (short)10);
            m_mp.buff[5] = (byte)(cT.Hour / (short)10);
            m_mp.buff[6] = (byte)(cD.Day % (short)10);
            m_mp.buff[7] = (byte)(cD.Day / (short)10);
            m_mp.buff[8] = (byte)(cD.Month % (short)10);
            m_mp.buff[9] = (byte)(cD.Month / (short)10);
            // Only the last two digits of the year are kept; ConvertPLCDateTime adds 2000 when it
            // reads them back.
            m_mp.buff[10] = (byte)((cD.Year % 100) % (short)10);
            m_mp.buff[11] = (byte)((cD.Year % 100) / (short)10);
            m_mp.buff[12] = 0x55;
            SetButton.Enabled = false;
            bool bOK = pNotify(22, m_mp, null);
            SetButton.Enabled = true;
            if (!bOK)
                MessageBox.Show(mres.GetString("DateTimeDlg_SetTimeErr"), mres.GetString("Form1_Err"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// The inverse of what OnSetButton writes: twelve decimal digits, units first, of
        /// seconds, minutes, hours, day, month and year in this century. With utc the digits are
        /// UTC and the result local time. False on a digit above 9 or digits that make no date.
        /// </summary>
        public static bool ConvertPLCDateTime(byte[] buff, ref ValueType plcDateTime, bool utc)
        {
            // f holds, in order: seconds, minutes, hours, day, month and two-digit year.
            int[] f = new int[6];
            for (int i = 0; i < 6; i++)
            {
                // The bytes are unsigned, so rejecting anything above 9 leaves only 0 to 9; buff
                // needs at least 12 bytes.
                if ((buff[2 * i] > 9) || (buff[2 * i + 1] > 9))
                    return false;
                f[i] = buff[2 * i] + 10 * buff[2 * i + 1];
            }
            try
            {
                DateTime d = new DateTime(2000 + f[5], f[4], f[3], f[2], f[1], f[0], utc ? DateTimeKind.Utc : DateTimeKind.Local);
                plcDateTime = utc ? d.ToLocalTime() : d;
            }
            catch (ArgumentOutOfRangeException)
            {
                // Month 13 or a 30th of February ends up here; plcDateTime then keeps its old
                // value.
                return false;
            }
            return true;
        }

        /// <summary>
        /// The two radio buttons share groupBox1, so unchecking this one when rbCurTime is picked
        /// also raises this handler.
        /// </summary>
        private void rbEnterTime_CheckedChanged(object sender, EventArgs e)
        {
            if (rbEnterTime.Checked)
            {
                setTime.Enabled = true;
                setDate.Enabled = true;
            }
            else
            {
                setTime.Enabled = false;
                setDate.Enabled = false;
            }
        }

        /// <summary>
        /// Re-decodes the buffer in the new mode, so the shown time moves by the UTC offset; before
        /// the first successful read it only records the choice.
        /// </summary>
        private void cbUTC_CheckedChanged(object sender, EventArgs e)
        {
            m_bUTC = cbUTC.Checked ? true : false;
            if (!plcDate.Enabled) 
                return;
            ValueType plcDateTime = null;
            bool bConvertOK;
            bConvertOK = ConvertPLCDateTime(m_mp.buff, ref plcDateTime, cbUTC.Checked ? true : false);
            
            if (bConvertOK)
            {
                plcDate.Value = (DateTime)plcDateTime;
                plcTime.Value = (DateTime)plcDateTime;
                setDate.Value = (DateTime)plcDateTime;
                setTime.Value = (DateTime)plcDateTime;
            }
        }
    }
}
