/*
 * Program configuration record for a property grid: the directory and default flag are read-only,
 * while NoweProc can be edited and reports real changes through Module1.g_CompTypeChanged.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;

namespace ESTool
{
	public class CFG_PROP_PROGRAM
	{
		public string	pszCfgDir;
		public bool		bUseNewProc;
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

		[MyCategory("CPrjTree1_CategoryConfiguration")]// Konfiguracja
		[MyDescription("CPrjTree1_DescUseNewComponents")]// Kompilator komponentów sieciowych
		[MyDisplayName("CPrjTree1_NoweProc")]// Nowe procedury
		[ReadOnly(false)]
		public bool NoweProc	{
									get{ return this.bUseNewProc;}
									// The flag is raised only when the value differs, for example
									// going from false to true. Assigning the same value leaves it
									// untouched, and nothing here resets it.
									set{ if(this.bUseNewProc != value)	Module1.g_CompTypeChanged = true;
										 this.bUseNewProc = value;}
								}
	}
}
