using QUAREVIA.Framework.Core.ComponentsContract;

namespace QUAREVIA.News.Service.MessageManager.ConnectionSettingsProvider
{
    /// <summary>
    /// The system configuration a news client runs under when the host hands it only the ROM
    /// number of its news system: the ROM number is the system id, and the components come from
    /// the client's own configuration file, so there is no configuration XML here.
    /// </summary>
    public sealed class ConfigurationImpl : IConfiguration
    {
        private int _systemId;

        /// <summary>
        /// Creates the configuration of the news system <paramref name="romNumber"/>.
        /// </summary>
        public ConfigurationImpl(int romNumber)
        {
            _systemId = romNumber;
        }

        /// <summary>
        /// Returns an empty string: the components are configured by the client's file.
        /// </summary>
        public string GetConfigurationXML()
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns the ROM number of the news system.
        /// </summary>
        public int GetSystemId()
        {
            return _systemId;
        }

        /// <summary>
        /// Sets the system id.
        /// </summary>
        public void SetSystemId(int newSystemId)
        {
            _systemId = newSystemId;
        }

        /// <summary>
        /// Returns <see cref="SystemTypeCode.Unspecified"/>: the host names no system type.
        /// </summary>
        public SystemTypeCode GetSystemType()
        {
            return SystemTypeCode.Unspecified;
        }

        /// <summary>
        /// Returns an empty string: the host names no system version.
        /// </summary>
        public string GetSystemVersion()
        {
            return string.Empty;
        }
    }
}
