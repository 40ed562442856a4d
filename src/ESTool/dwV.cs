namespace ESTool
{
	/// <summary>
	/// A two-state value as flag bits (1 value 0, 2 value 1, 4 questionable, ...).
	/// </summary>
	public class dwV
	{
		public byte wiar;
	}
}
