using QUAREVIA.Framework.Core.ComponentsContract;
using System;
using System.Diagnostics.CodeAnalysis;

namespace QUAREVIA.Framework.Test.Mocks.MockDataAccess
{
    /// <summary>
    /// Mock configuration with a settable system id.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ConfigurationMockImpl : IConfiguration
    {
        /// <summary>
        /// Zero until SetSystemId is called.
        /// </summary>
        private int _systemID;

        #region IConfiguration Members

        /// <summary>
        /// Gets the configuration XML.
        /// </summary>
        public String GetConfigurationXML()
        {
            // Empty, so anything that parses this XML gets no settings from this mock.
            return String.Empty;
        }

        /// <summary>
        /// Gets the system id.
        /// </summary>
        public int GetSystemId()
        {
            return _systemID;
        }

        /// <summary>
        /// Sets new SystemId.
        /// </summary>
        /// <param name="newSystemId">New SystemId.</param>
        public void SetSystemId(int newSystemId)
        {
            _systemID = newSystemId;
        }

        /// <summary>
        /// Gets the system type.
        /// </summary>
        public SystemTypeCode GetSystemType()
        {
            return SystemTypeCode.OTHER;
        }

        /// <summary>
        /// Gets the system version.
        /// </summary>
        public String GetSystemVersion()
        {
            return "1.0.0";
        }

        #endregion
    }
}
