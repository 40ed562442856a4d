namespace ESTool
{
	/// <summary>
	/// Message numbers passed to <c>Form1.ReceiveAction</c> and to the communication window.
	/// </summary>
	public class ESUtility
	{
		/// <summary>
		/// Actions of <c>Form1.ReceiveAction</c>. 19/20 (get/set net number), 21/22 (read/write PLC
		/// memory) and 26 (go to a recorded signal's source) are sent as literals.
		/// </summary>
		public enum MsgType
		{
			WINMSG_OPEN_ITEM_FILE = 1,
			WINMSG_APPEND_LOG = 2,
			WINMSG_ERROR = 3,
			WINMSG_GET_COMMUNIC_TASK_PTR = 4,
			WINMSG_SET_TYPE_TITLE = 5,
			WINMSG_BIND_GRID_OBJ = 6,
			WINMSG_PROGRESS_BAR_SET_MIN_VAL = 7,
			WINMSG_PROGRESS_BAR_SET_MAX_VAL = 8,
			WINMSG_PROGRESS_BAR_SET_CUR_VAL = 9,
			WINMSG_COMM_STATUS_CONNECT = 10,
			WINMSG_COMM_STATUS_CONNECTING = 11,
			WINMSG_COMM_STATUS_DISCONNECT = 12,
			WINMSG_COMM_STATUS_DISCONNECTING = 13,
			WINMSG_COMM_STATUS_TYPEKOMBI = 14,
			WINMSG_COMM_STATUS_ERROR = 15,
			WINMSG_COMM_STATUS_UNDEFINED = 16,
			WINMSG_COMM_INIT = 17,
			WINMSG_RECORD_AND_RT_STATUS_NOTIFYED = 18,
			WINMSG_CMD_TO_COM_THREAD = 23,
			WINMSG_RES_FROM_COM_THREAD = 24,
			WINMSG_INVOKE_STATIC_CMD = 25,
			WINMSG_INVOKE_STATIC_DEBUG = 27,
			WINMSG_EXEC_LOCAL_HISTORY = 28,
			WINMSG_ADD_TO_RECORD = 29,
			WINMSG_DEL_FROM_RECORD = 30,
			WINMSG_EXEC_APPLY_LAYOUT = 31,
			WINMSG_EXEC_APPLY_LAYOUT2 = 32
		}

		/// <summary>
		/// Actions of the communication window's <c>DoAction</c>; the progress values equal the
		/// <see cref="MsgType"/> ones, so <c>ProgressAction</c> gets them unchanged.
		/// </summary>
		public enum COMMUNIC_MSG
		{
			COM_TASK_TAKE_CMD_PROC = 1,
			COM_TASK_TAKE_RES_PROC = 2,
			COM_TASK_TAKE_STATIC_CMD = 3,
			COM_TASK_TAKE_STATIC_DEBUG = 4,
			PROGRESS_BAR_SET_MIN_VAL = 7,
			PROGRESS_BAR_SET_MAX_VAL = 8,
			PROGRESS_BAR_SET_CUR_VAL = 9
		}
	}
}
