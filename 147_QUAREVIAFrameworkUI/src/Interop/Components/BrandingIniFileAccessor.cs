using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;

namespace QUAREVIA.Framework.Interop.Components
{
    /// <summary>
    /// Reads the brand overrides from the client's settings file (quarevia.ini).
    /// </summary>
    public sealed class BrandingIniFileAccessor : IIniFileAccessor
    {
        /// <inheritdoc />
        public string ReadString(string iniSection, string iniKey, string defaultValue)
        {
            IniFile iniFile = ZallabexConfigurationManager.GetQuareviaIniFile();
            return iniFile == null ? defaultValue : iniFile.ReadValue(iniSection, iniKey, defaultValue);
        }
    }
}
