namespace ESTool
{
	/// <summary>
	/// An analog signal of a recording; physical value = val * mul + shift.
	/// </summary>
	public class RgsAnDesc
	{
		public string name;
		public byte saNr;
		public byte ognNr;
		public string adr;
		public double mul;
		public double shift;
		public string phUnit;
	}
}
