namespace ESTool
{
	/// <summary>
	/// Header of a recording (.rgs) as RecToTxt reads it: the same record as RgsHdr.
	/// </summary>
	public class FileHeader : RgsHdr
	{
	}
}
