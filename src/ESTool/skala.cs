namespace ESTool
{
	/// <summary>
	/// Scale of a sheet (no fields are read).
	/// </summary>
	public class skala
	{
	}
}
