namespace ESTool
{
	/// <summary>
	/// Sort order of a list column.
	/// </summary>
	public class COL_INFO
	{
		public int iSortOrder;
	}
}
