namespace ESTool
{
	/// <summary>
	/// One packet of a recording: its time and the value of each signal.
	/// </summary>
	public class SingleImg
	{
		public long sec;
		public ushort msec;
		public floatV[] analogs;
		public DigitalValue[] dwustans;
	}
}
