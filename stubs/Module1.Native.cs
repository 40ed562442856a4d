// Stand-in for the native part of Module1: the Windows API imports (GetScrollPos, SetScrollPos,
// PostMessageA, SendMessage) and the hardware key reader flk. Scroll positions are kept per window
// handle and bar; messages act on the Windows Forms control behind the handle. The key reader
// always answers "no key" (0); only a test's own call to TestSetKeyLevel gives another level.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

public static partial class Module1
{
	private static readonly Dictionary<long, int> scrollPos = new Dictionary<long, int>();
	private static byte testKeyLevel;

	private static long ScrollKey(IntPtr hWnd, int nBar)
	{
		return hWnd.ToInt64() * 4 + nBar;
	}

	public static int GetScrollPos(IntPtr hWnd, int nBar)
	{
		int pos;
		scrollPos.TryGetValue(ScrollKey(hWnd, nBar), out pos);
		return pos;
	}

	/// <summary>Keeps the position; returns the one before.</summary>
	public static int SetScrollPos(IntPtr hWnd, int nBar, int nPos, int bRedraw)
	{
		int old = GetScrollPos(hWnd, nBar);
		scrollPos[ScrollKey(hWnd, nBar)] = nPos;
		return old;
	}

	/// <summary>
	/// Queues the message to the control behind the handle: WM_SETFOCUS (7) focuses it,
	/// WM_HSCROLL/WM_VSCROLL (276/277) with SB_THUMBPOSITION (4) keep the position in the high word.
	/// </summary>
	public static bool PostMessageA(IntPtr hWnd, uint msg, uint wParam, uint lParam)
	{
		Control c = Control.FromHandle(hWnd);
		if (c == null)
			return false;
		c.BeginInvoke((MethodInvoker)delegate
		{
			if (msg == 7)
				c.Focus();
			else if ((msg == 276 || msg == 277) && (wParam & 0xFFFF) == 4)
				SetScrollPos(hWnd, (int)(msg - 276), (int)(wParam >> 16), 1);
		});
		return true;
	}

	/// <summary>
	/// TVM_GETEDITCONTROL (4367): handle of the label edit box of the tree, 0 if none.
	/// EM_LIMITTEXT (197): sets the text limit of the edit box.
	/// </summary>
	public static int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
	{
		Control c = Control.FromHandle(hWnd);
		if (c == null)
			return 0;
		if (msg == 4367)
		{
			foreach (Control child in c.Controls)
				if (child is TextBoxBase)
					return child.Handle.ToInt32();
		}
		else if (msg == 197 && c is TextBoxBase)
			((TextBoxBase)c).MaxLength = wParam;
		return 0;
	}

	/// <summary>The hardware key reader: the key level, 0 = no key.</summary>
	public static byte flk(int token)
	{
		return testKeyLevel;
	}

	/// <summary>For tests only: the level the key reader answers from now on.</summary>
	internal static void TestSetKeyLevel(byte level)
	{
		testKeyLevel = level;
	}
}
