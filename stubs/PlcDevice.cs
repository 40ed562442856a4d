// Stand-in for the programmable controller, a device on a serial line (the hardware the
// communication task talks to). Only one process runs, so the "port" is an in-process object:
// the controller is wired to "COM1"; another port name does not open.
//
// Program file (<device>.bin) as this controller takes it: a first text line in ASCII, ended by
// LF, holding the word ESPRG and then the program's variable names separated by single spaces
// (the sheets' net labels: A<n> analog, B<n> binary), e.g. "ESPRG A1 A2 B1\n"; the program code
// follows as any bytes. A file not starting with "ESPRG" is refused. The sender gives the
// program's name and date (the file name and its last write time).
using System;
using System.Globalization;
using System.Text;

namespace ESTool
{
	public class PlcDevice
	{
		private static PlcDevice com1 = new PlcDevice();

		/// <summary>
		/// A switched-off controller answers nothing.
		/// </summary>
		public bool PowerOn = true;
		private byte netNo = 1;
		private byte[] mem = new byte[0x10000];
		private TimeSpan clockOffset = TimeSpan.Zero;
		private string prgName = string.Empty;
		private DateTime prgDate;
		private byte[] prgBytes = new byte[0];
		private string[] vars = new string[0];
		// 0 stopped, 1 running from RAM, 2 running from flash.
		private int runState;
		private double runSeconds;
		private DateTime runSince;

		/// <summary>
		/// The controller wired to the named port, or null when nothing is there.
		/// </summary>
		public static PlcDevice Open(string port)
		{
			return (0 == String.Compare(port, "COM1")) ? com1 : null;
		}

		/// <summary>
		/// Protocol 1 (Modbus) frames carry the network number, so only a matching address is
		/// answered; the standard protocol is point to point.
		/// </summary>
		public bool Answers(int protocol, int address)
		{
			return PowerOn && ((1 != protocol) || (address == netNo));
		}

		public byte NetNo { get { return netNo; } }

		public bool SetNetNo(byte n)
		{
			if (n > 31) return false;
			netNo = n;
			return true;
		}

		public string PrgName { get { return prgName; } }
		public DateTime PrgDate { get { return prgDate; } }
		public int RunState { get { return runState; } }

		/// <summary>
		/// Cycle time in ms: grows with the code size, 0 while stopped.
		/// </summary>
		public int Cycle { get { return (0 == runState) ? 0 : 2 + prgBytes.Length / 512; } }

		/// <summary>
		/// Nothing forces a variable through this link, so the forced table stays empty.
		/// </summary>
		public int Forced { get { return 0; } }

		public bool ReadMem(int segment, int offset, int count, byte[] buff)
		{
			if ((segment != 0) || (offset < 0) || (offset + count > mem.Length) || (count > buff.Length)) return false;
			DateTime t = DateTime.Now + clockOffset;
			int[] f = { t.Second, t.Minute, t.Hour, t.Day, t.Month, t.Year % 100 };
			for (int i = 0; i < 6; i++)
			{
				mem[0xFF00 + 2 * i] = (byte)(f[i] % 10);
				mem[0xFF01 + 2 * i] = (byte)(f[i] / 10);
			}
			Array.Copy(mem, offset, buff, 0, count);
			return true;
		}

		/// <summary>
		/// A write whose 13th clock byte (0xFF0C) is 0x55 sets the clock from the 12 digits before
		/// it; digits that make no date refuse the write.
		/// </summary>
		public bool WriteMem(int segment, int offset, int count, byte[] buff)
		{
			if ((segment != 0) || (offset < 0) || (offset + count > mem.Length) || (count > buff.Length)) return false;
			if ((offset <= 0xFF0C) && (offset + count > 0xFF0C) && (buff[0xFF0C - offset] == 0x55))
			{
				byte[] d = new byte[12];
				Array.Copy(mem, 0xFF00, d, 0, 12);
				for (int i = 0; i < count; i++)
					if ((offset + i >= 0xFF00) && (offset + i < 0xFF0C)) d[offset + i - 0xFF00] = buff[i];
				DateTime t;
				string s = String.Format("{11}{10}{9}{8}{7}{6}{5}{4}{3}{2}{1}{0}", d[0], d[1], d[2], d[3], d[4], d[5], d[6], d[7], d[8], d[9], d[10], d[11]);
				if (!DateTime.TryParseExact("20" + s, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out t))
					return false;
				clockOffset = t - DateTime.Now;
			}
			Array.Copy(buff, 0, mem, offset, count);
			return true;
		}

		/// <summary>
		/// Takes a program and stops the one running.
		/// </summary>
		public bool Load(string name, DateTime date, byte[] bytes)
		{
			int end = Array.IndexOf(bytes, (byte)10);
			string[] w = Encoding.ASCII.GetString(bytes, 0, (end < 0) ? bytes.Length : end).Split(' ');
			if (0 != String.Compare(w[0], "ESPRG")) return false;
			runState = 0;
			prgName = name;
			prgDate = date;
			prgBytes = bytes;
			vars = new string[w.Length - 1];
			Array.Copy(w, 1, vars, 0, vars.Length);
			runSeconds = 0;
			return true;
		}

		/// <summary>
		/// Starts the program (written into flash first, or from RAM: a reset); false with no
		/// program.
		/// </summary>
		public bool Run(bool fromFlash)
		{
			if (0 == prgBytes.Length) return false;
			runState = fromFlash ? 2 : 1;
			runSeconds = 0;
			runSince = DateTime.Now;
			return true;
		}

		/// <summary>
		/// Value of a program variable as the running program computes it: A&lt;n&gt; a sine of period
		/// 4+n s around 10*n, B&lt;n&gt; toggling every n s. Values hold while stopped (status 2|4);
		/// a name the program lacks is not present (status 0).
		/// </summary>
		public bool GetVar(string name, out string value, out int format, out int status)
		{
			int n = 0;
			value = "?";
			format = ((name.Length > 0) && (name[0] == 'A')) ? 1 : 2;
			status = 0;
			if (Array.IndexOf(vars, name) < 0) return true;
			for (int i = 1; (i < name.Length) && Char.IsDigit(name[i]) && (n < 1000); i++) n = 10 * n + (name[i] - '0');
			if (0 != runState)
			{
				runSeconds += (DateTime.Now - runSince).TotalSeconds;
				runSince = DateTime.Now;
			}
			if (1 == format)
				value = (10.0 * n + 50.0 * Math.Sin(2 * Math.PI * runSeconds / (4 + n))).ToString("F2", CultureInfo.InvariantCulture);
			else
				value = (((int)(runSeconds / Math.Max(n, 1))) % 2).ToString();
			status = (0 == runState) ? 6 : 2;
			return true;
		}
	}
}
