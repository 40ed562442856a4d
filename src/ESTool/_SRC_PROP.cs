namespace ESTool
{
	/// <summary>
	/// Source of a recorded signal: the object and address it comes from (1 watch, 2 picture).
	/// </summary>
	public class _SRC_PROP
	{
		public object oSourceClass;
		public string sAddr;
		public string sSourceName;
		public int iSourceType;
		public int xPos;
		public int yPos;
		public int iOriginalIndex;
	}
}
