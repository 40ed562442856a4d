/*
 * Configuration directory record whose directory and default flag appear read-only in a property
 * grid under localized category, description and name keys.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;

namespace ESTool
{
	public class CFG_PROP_ES03CONFIG
	{
		/// <summary>
		/// The caller fills these public fields, and the grid sees them only through the two
		/// getters.
		/// </summary>
		public string	pszCfgDir;
		public bool		bActiveCfg;

		[MyCategory("CPrjTree1_CategoryLocalization")]// Lokalizacja
		[MyDescription("CPrjTree1_DescConfDir")]// Kartoteka konfiguracji w projekcie
		[MyDisplayName("CPrjTree1_Kartoteka")]// Kartoteka
		[ReadOnly(true)]
		public string Kartoteka	{get{return this.pszCfgDir;}}
	
		[MyCategory("CPrjTree1_CategoryConfiguration")]// Konfiguracja
		[MyDescription("CPrjTree1_DescIsConfDefault")]// Czy wyróżniona
		[MyDisplayName("CPrjTree1_Domyslna")]// Domyślna
		[ReadOnly(true)]
		public bool Domyslna	{get{return this.bActiveCfg;}}
	}
}
