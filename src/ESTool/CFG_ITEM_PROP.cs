/*
 * Configuration item record: the type code is a plain field, and the file name is shown read-only
 * in the grid under localized labels.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;

namespace ESTool
{
	public class CFG_ITEM_PROP
	{
		public int		iItemType;
		public string	pszFileName;

		[MyCategory("CPrjTree1_CategoryLocalization")]// Lokalizacja
		[MyDescription("CPrjTree1_DescConfContainedFile")]// Plik źródłowy zawarty w podkatalogu konfiguracji
		[MyDisplayName("CPrjTree1_Plik")]// Plik
		[ReadOnly(true)]
		public string Plik	{get{return this.pszFileName;}}
	}
}
