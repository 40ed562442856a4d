/*
 * Plain record of a file's type code, name and modification time.
 */
using System.Drawing.Design;

namespace ESTool
{
	public class CTRL_PROP
	{
		public int		filetype;
		public string	filename;
		public long		shFileModifyTime;//FILETIME
	}
}
