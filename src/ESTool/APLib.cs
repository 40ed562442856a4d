using System.Globalization;

namespace ESTool
{
	/// <summary>
	/// Project item types and small path and number helpers.
	/// </summary>
	public class APLib
	{
		public const int ES_ITEM_Protel98PCB = 1;
		public const int ES_ITEM_ES12TYPE = 7;
		public const int ES_ITEM_ES03CONFIG = 8;

		/// <summary>
		/// The file name without its folder.
		/// </summary>
		public static string GetShortFileName(string path)
		{
			return path.Substring(path.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
		}

		/// <summary>
		/// The folder of the file, without a trailing separator ("" when there is none).
		/// </summary>
		public static string GetFilePath(string file)
		{
			int i = file.LastIndexOfAny(new char[] { '\\', '/' });
			return (i < 0) ? "" : file.Substring(0, i);
		}

		/// <summary>
		/// Puts the current culture's decimal separator in place of '.' or ','.
		/// </summary>
		public static string FixDecimalSeparator(string s)
		{
			string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			return s.Replace(".", sep).Replace(",", sep);
		}
	}
}
