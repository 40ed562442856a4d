namespace ESTool
{
	/// <summary>
	/// An analog value and its flag bits.
	/// </summary>
	public class floatV
	{
		public float val;
		public byte wiar;
	}
}
