namespace ESTool
{
	/// <summary>
	/// A two-state signal of a recording.
	/// </summary>
	public class RgsDwDesc
	{
		public string name;
		public byte saNr;
		public byte ognNr;
		public string adr;
	}
}
