/*
 * Project record for a property grid: the public fields hold directory, file and name, and only
 * the file and directory are shown, read-only, under localized labels.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;

namespace ESTool
{
	public class PRJ_PROP
	{
		public string pszPrjDir;
		public string pszPrjFile;
		public string pszPrjName;

		[MyCategory("CPrjTree1_CategoryLocalization")]
		[MyDescription("CPrjTree1_DescPrjFileLocalization")]
		[ReadOnly(true)]
		[MyDisplayName("CPrjTree1_Plik")]
		public string Plik	{get{return this.pszPrjFile;}}

		[MyCategory("CPrjTree1_CategoryLocalization")]
		[MyDescription("CPrjTree1_DescPrjDirLocalization")]
		[ReadOnly(true)]
		[MyDisplayName("CPrjTree1_Kartoteka")]
		public string Kartoteka {get{return this.pszPrjDir;}}
	}
}
