using System;
using System.IO;
using TD.SandDock;

/// <summary>
/// The program's own module: global flags, the functionality level and small helpers.
/// The Windows API imports and the hardware key reader are in the native part.
/// </summary>
public static unsafe partial class Module1
{
	public static bool g_CompTypeChanged;
	/// <summary>True while the error and warning icons show gray (nothing to redraw).</summary>
	public static bool cbi;
	/// <summary>Time of the last failed key poll.</summary>
	public static long cbj;
	/// <summary>True while a key is present.</summary>
	public static bool cbk;
	public static int g_token;

	private static byte currentFunctionality;

	/// <summary>
	/// Last write time of the file as a FILETIME count, 0 when the file is missing.
	/// </summary>
	public static long GetFileModifyTime(sbyte* fileName)
	{
		string name = new string(fileName);
		if (!File.Exists(name))
			return 0;
		return File.GetLastWriteTimeUtc(name).ToFileTimeUtc();
	}

	/// <summary>
	/// Sorts the documents by the position of their tabs.
	/// </summary>
	public static void RetrieveTabDocsOrder(DockControl[] docs)
	{
		Array.Sort(docs, new TabDocsComparer1());
	}

	/// <summary>
	/// A device may be used only with a key level 1..13.
	/// </summary>
	public static bool DevicePermitted(int devType, int functionality)
	{
		return functionality >= 1 && functionality <= 13;
	}

	public static byte GetCurrentFunctionality()
	{
		return currentFunctionality;
	}

	public static void SetCurrentFunctionality(byte functionality)
	{
		currentFunctionality = functionality;
	}

	/// <summary>Now, in ticks.</summary>
	public static long eqv(CPerfCounter* pc)
	{
		return DateTime.UtcNow.Ticks;
	}

	/// <summary>Nonzero once <paramref name="seconds"/> passed since <paramref name="start"/>.</summary>
	public static int eqw(CPerfCounter* pc, long start, int seconds)
	{
		return (DateTime.UtcNow.Ticks - start >= seconds * TimeSpan.TicksPerSecond) ? 1 : 0;
	}

	/// <summary>Nonzero once <paramref name="seconds"/> passed since the last <c>fbi</c>.</summary>
	public static int eqw(CPerfCounter* pc, int seconds)
	{
		return eqw(pc, pc->lastMark, seconds);
	}

	/// <summary>Marks now on the counter.</summary>
	public static void fbi(CPerfCounter* pc)
	{
		pc->lastMark = DateTime.UtcNow.Ticks;
	}
}
