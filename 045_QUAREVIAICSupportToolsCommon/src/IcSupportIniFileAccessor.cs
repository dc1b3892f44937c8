using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;

namespace QUAREVIA.ICSupportTools.Common
{
	/// <summary>
	/// Provides access to the IC Support Tools configuration INI file (the QUAREVIA.INI file).
	/// </summary>
	public sealed class IcSupportIniFileAccessor: IIniFileAccessor
	{
		/// <summary>
		/// Reads a string value from the IC Support Tools configuration INI file (the QUAREVIA.INI file) that corresponds to the specified INI file section and key.
		/// </summary>
		/// <param name="iniSection">The section in the INI file containing the key to read.</param>
		/// <param name="iniKey">The key in the INI file whose value is to be read.</param>
		/// <param name="defaultValue">The value to return if the specified key is not found in the specified section of the INI file.</param>
		/// <returns>The value that corresponds to the specified key in the specified section of the INI file, 
		/// or <paramref name="defaultValue"/> if the specified key is not found in the specified section of the INI file.</returns>
		public string ReadString(string iniSection, string iniKey, string defaultValue) {
			// The call is passed straight through, so the default value applies exactly as ICUtil
			// applies it.
			return ICUtil.GetQuareviaIniValue(iniSection, iniKey, defaultValue);
		}
	}
}
