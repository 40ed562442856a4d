using System;
using System.IO;
using System.Resources;
using System.Threading;

namespace ESTool
{
	/// <summary>
	/// The program's own communication task: one link to a controller on a port. While the link is
	/// open a thread polls the controller's status and reports it through pNotify.
	/// </summary>
	public class CommunicForm : IDisposable
	{
		public NotifyMethods pNotify;
		private ResourceManager mres;
		private PlcDevice dev;
		private int devType, protocol, address;
		private string port, parameters;
		private bool bAnswered;
		private ManualResetEvent stopEvent;

		public CommunicForm(ResourceManager rm)
		{
			mres = rm;
			pNotify = null;
			dev = null;
			stopEvent = new ManualResetEvent(false);
		}

		/// <summary>
		/// Opens the link; an empty port takes the first of COM1..COM16 the controller answers on.
		/// Returns 0, with the error in Messages, when the port does not open or nothing answers.
		/// </summary>
		public int SetCT(int devType, int protocol, int address, string port, string parameters)
		{
			this.devType = devType;
			this.protocol = protocol;
			this.address = address;
			this.parameters = parameters;
			this.port = (port == null) ? string.Empty : port;
			bool bSearch = (this.port.Length == 0);
			for (int i = 1; (this.port.Length == 0) && (i <= 16); i++)
			{
				PlcDevice d = PlcDevice.Open("COM" + i);
				if ((d != null) && d.Answers(protocol, address)) this.port = "COM" + i;
			}
			dev = PlcDevice.Open(this.port);
			if (dev == null)
			{
				Notify((int)ESUtility.MsgType.WINMSG_COMM_STATUS_ERROR, null);
				Notify((int)ESUtility.MsgType.WINMSG_APPEND_LOG, String.Format(mres.GetString(bSearch ? "CommunicForm_NoAnswer" : "CommunicForm_PortErr"), bSearch ? "COM1 - COM16" : port));
				return 0;
			}
			if (!Poll())
			{
				Notify((int)ESUtility.MsgType.WINMSG_APPEND_LOG, String.Format(mres.GetString("CommunicForm_NoAnswer"), this.port));
				dev = null;
				return 0;
			}
			Thread t = new Thread(new ThreadStart(PollThread));
			t.IsBackground = true;
			t.Start();
			return 1;
		}

		public string GetCommName()
		{
			return port;
		}

		public string GetShortControlString()
		{
			return parameters;
		}

		public int GetCT()
		{
			return devType;
		}

		/// <summary>
		/// True while the link is open and the controller answered the last poll.
		/// </summary>
		public bool IsProperlyConnected()
		{
			return (dev != null) && bAnswered;
		}

		/// <summary>
		/// 3 sends the program file p1, 6 starts it from flash, 7 resets (starts from RAM), 19 puts
		/// the network number into the _ObjectWrapper p2, 20 sets it to p1, 21 / 22 read / write the
		/// controller memory of the MEM_PARAMS p1, Actions.GETVAR fills the gc_shortVar p1 (value
		/// "?" when nothing answers). Returns 1 on success, 0 otherwise.
		/// </summary>
		public int DoAction(int iAction, object p1, object p2)
		{
			bool bOK = false;
			MEM_PARAMS mp = p1 as MEM_PARAMS;
			gc_shortVar g = p1 as gc_shortVar;
			string val = "?";
			int fmt = 0, status = 0;

			if (3 == iAction)
				return SendFile(p1 as string);
			lock (this)
			{
				if ((dev == null) || !dev.Answers(protocol, address))
				{
				}
				else if (6 == iAction || 7 == iAction)
					bOK = dev.Run(6 == iAction);
				else if (19 == iAction)
				{
					(p2 as _ObjectWrapper).o = dev.NetNo;
					bOK = true;
				}
				else if (20 == iAction)
				{
					bOK = dev.SetNetNo(Convert.ToByte(p1));
					if (bOK && (1 == protocol)) address = dev.NetNo;
				}
				else if (21 == iAction)
					bOK = dev.ReadMem((int)mp.segment, (int)mp.offset, (int)mp.nCount, mp.buff);
				else if (22 == iAction)
					bOK = dev.WriteMem((int)mp.segment, (int)mp.offset, (int)mp.nCount, mp.buff);
				else if ((int)Actions.GETVAR == iAction)
					bOK = dev.GetVar(g.varName, out val, out fmt, out status);
			}
			if ((int)Actions.GETVAR == iAction)
			{
				g.varValue = val;
				g.varFormat = fmt;
				g.varStatus = status;
			}
			return bOK ? 1 : 0;
		}

		/// <summary>
		/// Closes the link; the poll thread ends at its next wait.
		/// </summary>
		public void Dispose()
		{
			stopEvent.Set();
			lock (this)
			{
				dev = null;
				bAnswered = false;
			}
			Notify((int)ESUtility.MsgType.WINMSG_COMM_STATUS_DISCONNECT, null);
		}

		private void Notify(int msg, object o)
		{
			if (pNotify != null) pNotify(msg, o, null);
		}

		/// <summary>
		/// Sends the file in blocks with the progress messages 7, 8, 9; the controller takes it
		/// under the file's name and last write time.
		/// </summary>
		private int SendFile(string file)
		{
			byte[] b = File.ReadAllBytes(file);
			bool bOK;

			Notify((int)ESUtility.MsgType.WINMSG_PROGRESS_BAR_SET_MIN_VAL, 0);
			Notify((int)ESUtility.MsgType.WINMSG_PROGRESS_BAR_SET_MAX_VAL, b.Length);
			for (int i = 0; i < b.Length; i += 1024)
				Notify((int)ESUtility.MsgType.WINMSG_PROGRESS_BAR_SET_CUR_VAL, i);
			lock (this)
			{
				bOK = (dev != null) && dev.Answers(protocol, address) && dev.Load(Path.GetFileName(file), File.GetLastWriteTime(file), b);
			}
			Notify((int)ESUtility.MsgType.WINMSG_PROGRESS_BAR_SET_CUR_VAL, 0);
			if (!bOK)
				Notify((int)ESUtility.MsgType.WINMSG_APPEND_LOG, String.Format(mres.GetString("CommunicForm_SendErr"), file));
			return bOK ? 1 : 0;
		}

		/// <summary>
		/// Asks the controller for its status and tells Form1: WINMSG_COMM_STATUS_CONNECT with
		/// { type, program name, program date or null, run state 0 stop / 1 RAM / 2 flash,
		/// cycle ms, forced count }, or WINMSG_COMM_STATUS_ERROR when nothing answers; nothing once
		/// the link is closed.
		/// </summary>
		private bool Poll()
		{
			object[] st = null;

			lock (this)
			{
				if (dev == null) return false;
				bAnswered = dev.Answers(protocol, address);
				if (bAnswered)
					st = new object[] { devType, dev.PrgName, (dev.PrgName.Length == 0) ? null : (ValueType)dev.PrgDate, dev.RunState, dev.Cycle, dev.Forced };
			}
			Notify(bAnswered ? (int)ESUtility.MsgType.WINMSG_COMM_STATUS_CONNECT : (int)ESUtility.MsgType.WINMSG_COMM_STATUS_ERROR, st);
			return bAnswered;
		}

		private void PollThread()
		{
			while (!stopEvent.WaitOne(500))
			{
				Poll();
				// Recording reads the values and writes its file on the window's thread, where Stop
				// closes that file.
				System.Windows.Forms.Control c = (pNotify == null) ? null : pNotify.Target as System.Windows.Forms.Control;
				if ((c != null) && c.IsHandleCreated)
					c.BeginInvoke(pNotify, (int)ESUtility.MsgType.WINMSG_RECORD_AND_RT_STATUS_NOTIFYED, null, null);
				else
					Notify((int)ESUtility.MsgType.WINMSG_RECORD_AND_RT_STATUS_NOTIFYED, null);
			}
		}
	}
}
