/*
 * Description attribute that resolves its key against this assembly's ESTool.Resource resources
 * each time Description is read.
 */
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

namespace ESTool
{
	/// <summary>
	/// Summary description for MyDescriptionAttribute.
	/// </summary>
	public class MyDescriptionAttribute : DescriptionAttribute
	{
		private string descstr;

		public MyDescriptionAttribute(string descriptionstr)
		{
			this.descstr = descriptionstr;
		}

		public override string Description
		{
			get
			{
				ResourceManager rm = null;
				Assembly myAssembly = null;

				rm = null;
				myAssembly = Assembly.GetExecutingAssembly();
				// A new ResourceManager is built on each read, and GetString follows the current
				// UI culture; a missing key yields null.
				rm = new ResourceManager("ESTool.Resource", myAssembly);

				string localizedName = rm.GetString(this.descstr);

				return localizedName;
			}
		}
	}
}
