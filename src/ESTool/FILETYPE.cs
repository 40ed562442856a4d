namespace ESTool
{
	/// <summary>
	/// Document file types, as in <c>CTRL_PROP.filetype</c>.
	/// </summary>
	public class FILETYPE
	{
		public const int ES_FILETYPE_SCH = 1;
	}
}
