/*
 * Category attribute whose text comes from this assembly's ESTool.Resource resources, looked up by
 * the key given to the constructor.
 */
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

namespace ESTool
{
	/// <summary>
	/// Summary description for MyCategoryAttribute.
	/// </summary>
	public class MyCategoryAttribute : CategoryAttribute
	{
		private string catstr;

		public MyCategoryAttribute(string categorystr)
		{
			this.catstr = categorystr;
		}

		protected override string GetLocalizedString(string arg)
		{
			ResourceManager rm = null;
			Assembly myAssembly = null;

			rm = null;
			myAssembly = Assembly.GetExecutingAssembly();
			rm = new ResourceManager("ESTool.Resource", myAssembly);

			// The arg passed in by the base class is ignored, and a key missing from the resources
			// yields null.
			string localizedName = rm.GetString(this.catstr);

			return localizedName;
		}
	}
}
