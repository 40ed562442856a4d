namespace ESTool
{
	/// <summary>
	/// A variable read from the PLC: name, value text, format (1 analog, 2 binary) and status bits
	/// (1 locked, 2 available, 4 out of service).
	/// </summary>
	public class gc_shortVar
	{
		public string varName;
		public string varValue;
		public int varFormat;
		public int varStatus;
	}
}
