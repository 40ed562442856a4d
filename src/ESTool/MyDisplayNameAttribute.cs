/*
 * Display-name attribute that looks up its key in this assembly's ESTool.Resource resources each
 * time DisplayName is read, so the grid shows localized text.
 */
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

namespace ESTool
{
	/// <summary>
	/// Summary description for MyDisplayNameAttribute.
	/// </summary>
	public class MyDisplayNameAttribute : DisplayNameAttribute
	{
		private string namestr;
		public MyDisplayNameAttribute(string displaynamestr)
		{
			this.namestr = displaynamestr;
		}

		public override string DisplayName
		{
			get
			{
				ResourceManager rm = null;
				Assembly myAssembly = null;

				rm = null;
				myAssembly = Assembly.GetExecutingAssembly();
				rm = new ResourceManager("ESTool.Resource", myAssembly);
				// An absent key gives null rather than the key itself.
				string localizedName = rm.GetString(this.namestr);

				return localizedName;
			}
		}
	}
}
