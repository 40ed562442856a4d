namespace ESTool
{
	/// <summary>
	/// A two-state value of a packet.
	/// </summary>
	public class DigitalValue : dwV
	{
	}
}
