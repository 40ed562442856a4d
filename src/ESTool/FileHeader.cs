namespace ESTool
{
	/// <summary>
	/// Header of a recording (.rgs): mark, name, signal counts, first and last packet time.
	/// </summary>
	public class FileHeader
	{
		public string mark;
		public string name;
		public uint anCnt;
		public uint dwCnt;
		public long bTime;
		public ushort bMsec;
		public long eTime;
		public ushort eMsec;
	}
}
