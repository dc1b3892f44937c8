/*
 * Connects the process to the Customer Experience center once and keeps the handler, the customer
 * record and the upload settings in static fields. Initialize registers a TCP remoting channel and
 * reads the center's address and port from the agent's component configuration file. It then looks
 * the customer up by serial number under the ZALLABEX account system and fetches that account's
 * agent configuration to build the FTS settings. The three public properties refuse access until
 * Initialize has completed.
 */
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.CustomerExperience.Common.Upload;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.CustomerExperience.Common
{
    /// <summary>
    /// Represents main Customer Experience environment.
    /// </summary>
    public static class CEEnvironment
    {
        /// <summary>
        /// Initializes environment.
        /// </summary>
        /// <param name="serialNumber">Customer serial number.</param>
        /// <param name="tempPath">Path to directory to store temporary files.</param>
        public static void Initialize(string serialNumber, string tempPath)
        {
            // Later calls are ignored, even with a different serial number or temp path, so the
            // first caller's values stay in effect.
            if (!_isInitialized)
            {
                AgentRemoting.RegisterTcpChannel();

                _agentLaunchInfo = getAgentLaunchInfo();
                _centerActionHandler = AgentRemoting.GetRemoteActionHandler(_agentLaunchInfo.CenterAddress, _agentLaunchInfo.CenterPort);
                // An empty serial number stops initialization here, before any call to the center.
                QUAREVIAUtils.Verify(!string.IsNullOrEmpty(serialNumber), "Serial number is not initialized yet.");
                _customerData = _centerActionHandler.FindCustomer(serialNumber, AccountSystem.ZALLABEX);
                QUAREVIAUtils.VerifyNotNull(_customerData, "Customer {0} not found in Customer Experience.", serialNumber);
                var agentConfiguration = _centerActionHandler.GetAgentConfiguration(_customerData.AccountID);
                QUAREVIAUtils.VerifyNotNull(agentConfiguration, "Failed to retrieve agent configuration from CE center.");

                // Temporary FTS files go in a FtsJobsFiles subfolder of tempPath, so a tempPath of
                // C:\Temp gives C:\Temp\FtsJobsFiles. The size threshold and the expiry period
                // come from the center's BITS settings.
                _ftsConfiguration = new AgentFtsConfiguration(
                    BinaryDataUploadMode.CeFTS,
                    agentConfiguration.BitsUsageThresholdBytes,
                    Path.Combine(tempPath, "FtsJobsFiles"),
                    agentConfiguration.BitsFilesExpirationPeriod);

                // Set only after every lookup has succeeded. If any step throws, the flag stays
                // false and the next Initialize call runs the whole sequence again.
                _isInitialized = true;
            }
        }

        private static void verifyInitialized()
        {
            QUAREVIAUtils.Verify(_isInitialized, "CE environment is not initialized.");
        }

        private static CeAgentLaunchInfo getAgentLaunchInfo()
        {
            // A null result means no launch info was read, and Verify turns this into an exception
            // that aborts Initialize.
            var launchInfo = ICUtil.GetCeAgentLaunchInfo(AgentConfigFilePath);
            QUAREVIAUtils.VerifyNotNull(launchInfo, "Agent launch info not found.");

            return launchInfo;
        }

        /// <summary>
        /// Gets remote action handler.
        /// </summary>
        public static ICenterActionHandler CenterActionHandler 
        {
            get
            {
                verifyInitialized();
                return _centerActionHandler;
            }
        }

        /// <summary>
        /// Gets customer data.
        /// </summary>
        public static CustomerData CustomerData
        {
            get
            {
                verifyInitialized();
                return _customerData;
            }
        }

        /// <summary>
        /// Gets FTS configuration.
        /// </summary>
        public static AgentFtsConfiguration FtsConfiguration
        {
            get
            {
                verifyInitialized();
                return _ftsConfiguration;
            }
        }

        private const string AgentConfigFilePath = "$(ZALLABEXPathFinder.public)\\CustomerExperienceAgent\\ComponentConfiguration.xml";

        private static bool _isInitialized;
        private static ICenterActionHandler _centerActionHandler;
        private static CustomerData _customerData;
        private static AgentFtsConfiguration _ftsConfiguration;
        /// <summary>
        /// Kept after Initialize, although only its center address and port are read in this class.
        /// </summary>
        private static CeAgentLaunchInfo _agentLaunchInfo;
    }
}
