namespace ESTool
{
	/// <summary>
	/// A block of PLC memory to read or write: segment, offset, byte count and the bytes.
	/// </summary>
	public class MEM_PARAMS
	{
		public int segment;
		public int offset;
		public int nCount;
		public byte[] buff;
	}
}
