/*
 * Plain record pairing a configuration type code with its untyped data.
 */
using System.Drawing.Design;

namespace ESTool
{
	public class CFG_PROP
	{
		public int		iCfgType;
		public object	pCfgData;
	}
}
