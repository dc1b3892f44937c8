/*
 * Builds the agent's settings from instance arguments, parsing each key from text with a fallback
 * value and checking the result. Centrally delivered settings can then replace the adjustable
 * intervals. The constructor fills every field once. Apply can then take an AgentConfiguration and
 * a ConfigurationSet, overwrite the renewal, data request polling, processing and message polling
 * intervals, and build the upload configuration. The read-only port, center address, start
 * attempts interval, process monitor interval and account system keep their constructor values for
 * the life of the object.
 */
using System;
using System.ComponentModel;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.CustomerExperience.Common.Upload;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Agent
{
	public class AgentLocalConfiguration
	{
		/// <summary>
		/// These intervals are plain fields rather than auto-properties because the constructor
		/// passes them as out arguments to TimeSpan.TryParse, and C# does not allow that for
		/// properties. Apply also writes them directly.
		/// </summary>
		private TimeSpan _processingInterval;
		private TimeSpan _dataRequestPollingInterval;
		private TimeSpan _configurationRenewalInterval;

		#region Configuration attributes

		/// <summary>
		/// TCP port to use for connection to QUAREVIA CE center
		/// </summary>
		[Description("TCP port to use for connection to CE center.")]
		[DefaultValue(2823)]
        public readonly int TcpPort;

		/// <summary>
		/// QUAREVIA CE center address on network
		/// </summary>
		[Description("Customer Experience center address.")]
		[DefaultValue("localhost")]
		public readonly string CECenterAddress;

		/// <summary>
		/// Data collection restart attempts interval
		/// </summary>
		[DefaultValue("00:15:00")]
		[Description("Interval between connection attempts (If previous connection attempt failed in this interval another connection attempt will be taken).")]
        public readonly TimeSpan DataCollectionStartAttemptsInterval;

		[DefaultValue(AccountSystem.ZALLABEX)]
		[Description("Accounting system.")]
        public readonly AccountSystem AccountSystem;

        /// <summary>
		/// Interval between data processings
		/// </summary>
		[DefaultValue("00:00:10")]
		[Description("Interval between analyzing  of processes (for detecting are the target applications are running or not).")]
		public readonly TimeSpan ProcessMonitorInterval;

		/// <summary>
		/// Interval between data processing cycles on one session.
		/// </summary>
		[DefaultValue("00:00:10")]
		[Description("Interval between data collections.")]
		public TimeSpan ProcessingInterval
		{
			get => _processingInterval;
            set => _processingInterval = value;
        }

		/// <summary>
		/// Interval between data requests pollings.
		/// </summary>
		[DefaultValue("00:02:00")]
		[Description("Interval between data request pollings.")]
		public TimeSpan DataRequestPollingInterval
		{
			get => _dataRequestPollingInterval;
			set => _dataRequestPollingInterval = value;
		}

        /// <summary>
        /// Interval between user message pollings.
        /// </summary>
        public TimeSpan ZallabexUserMessagePollingInterval { get; private set; }

        /// <summary>
		/// Interval between configuration retrieval attempt
		/// </summary>
		[DefaultValue("00:15:00")]
		[Description("Within this timespan Agent will try to connect to CE Center and obtain new configuration set. If configuration set differs current one data collection will be restarted with new parameters. Otherwise will not.")]
		public TimeSpan ConfigurationRenewalInterval
		{
			get => _configurationRenewalInterval;
			set => _configurationRenewalInterval = value;
		}

        /// <summary>
        /// This is null after construction and is set only by Apply, so callers have no upload
        /// configuration before Apply has run.
        /// </summary>
        public AgentFtsConfiguration AgentFtsConfiguration { get; private set; }

        /// <summary>
		/// Reads settings from configuration.
		/// </summary>
		/// <param name="configuration">Configuratin to parse values from. Can not be <c>null</c>.</param>
		/// <exception cref="VerifyException">Thrown if configuration has wrong or absent values.</exception>
		public AgentLocalConfiguration(IInstanceConfiguration configuration)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(configuration, "configuration");
            // TryParse writes straight into the read-only TcpPort field, which C# allows only
            // inside a constructor. A missing argument falls back to the text "2823", so only a
            // value that is present but not numeric, such as "abc", fails the check.
            QUAREVIAUtils.Verify(int.TryParse(configuration.GetOptionalArgument("ce-center-port", "2823"), out TcpPort),
                                   "Failed to read target port settings (ce-center-port)."); 
			CECenterAddress = configuration.GetOptionalArgument("ce-center-address", "localhost");
            QUAREVIAUtils.Verify(!string.IsNullOrEmpty(CECenterAddress), 
                "Customer experience center address must be specified (ce-center-address).");
            // Trimming happens after the emptiness check, so spaces around the argument are
            // dropped from the stored address; for example " host " becomes "host".
            CECenterAddress = CECenterAddress.Trim();

            // Each interval uses the standard TimeSpan text form, so "00:00:10" means ten seconds
            // and "00:15:00" means fifteen minutes. Text that TimeSpan cannot parse makes the
            // Verify condition false, with a message naming the argument key.
            QUAREVIAUtils.Verify(TimeSpan.TryParse(configuration.GetOptionalArgument("processing-interval", "00:00:10"), out _processingInterval),
                                    "Failed to read processing interval (processing-interval).");

            QUAREVIAUtils.Verify(TimeSpan.TryParse(configuration.GetOptionalArgument("start-attempts-interval", "00:15:00"), out DataCollectionStartAttemptsInterval),
                                     "Failed to read start attempts interval (start-attempts-interval).");           

			QUAREVIAUtils.Verify(TimeSpan.TryParse(configuration.GetOptionalArgument("configuration-renewal-interval", "00:15:00"), out _configurationRenewalInterval),
                                       "Failed to read configuration renewal interval (configuration-renewal-interval).");

            QUAREVIAUtils.Verify(TimeSpan.TryParse(configuration.GetOptionalArgument("processes-monitor-interval", "00:00:10"), out ProcessMonitorInterval),
									   "Failed to read processes monitor interval (processes-monitor-interval).");

			QUAREVIAUtils.Verify(TimeSpan.TryParse(configuration.GetOptionalArgument("data-request-polling-interval", "00:00:20"), out _dataRequestPollingInterval),
									   "Failed to read data request polling interval (data-request-polling-interval).");

            // No argument key is read for this interval. It starts at fifteen minutes and changes
            // only when Apply copies the value from the agent configuration.
            ZallabexUserMessagePollingInterval = TimeSpan.FromMinutes(15);
            // An unrecognised string falls back to ZALLABEX instead of failing, so the IsDefined check
            // below only rejects values that parse but are not defined, such as a numeric string
            // like "99".
            AccountSystem = EnumUtil.EnumSafeParse(configuration.GetOptionalArgument("account-system",
                AccountSystem.ZALLABEX.ToString()), AccountSystem.ZALLABEX);
            QUAREVIAUtils.Verify(Enum.IsDefined(typeof(AccountSystem), AccountSystem),
                                "Account system type (for Customer Experience Agent) key must be specified (account-system).");
        }
        
        /// <summary>
        /// Copies the centrally supplied intervals over the ones parsed at construction and
        /// rebuilds the upload configuration. The copied values do not go through the parse checks
        /// the constructor makes.
        /// </summary>
        public void Apply(AgentConfiguration agentConfiguration, ConfigurationSet configurationSet)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(agentConfiguration, "agentConfiguration");
            QUAREVIAUtils.VerifyArgumentNotNull(configurationSet, "configurationSet");

            _configurationRenewalInterval = agentConfiguration.AgentConfigurationRenewalInterval;
            _dataRequestPollingInterval = agentConfiguration.AgentDataRequestPollingInterval;
            _processingInterval = agentConfiguration.AgentProcessingInterval;
            ZallabexUserMessagePollingInterval = agentConfiguration.ZallabexUserMessagePollingInterval;
            AgentFtsConfiguration = createAgentFtsConfiguration(agentConfiguration, configurationSet);
        }

        /// <summary>
        /// Chooses the upload configuration from the configuration set. Unless the set insists on
        /// its own mode, FTS plus BITS is chosen whatever the mode value is; for example,
        /// UseSpecifiedUploadModeOnly false with mode BITS still gives FTSAndBITS. Both built
        /// configurations use the shared BITS temporary directory from AgentContext.
        /// </summary>
        private static AgentFtsConfiguration createAgentFtsConfiguration(AgentConfiguration agentConfiguration,
            ConfigurationSetData configurationSet)
        {
            if (!configurationSet.UseSpecifiedUploadModeOnly ||
                configurationSet.BinaryDataUploadMode == BinaryDataUploadMode.FTSAndBITS)
                return new AgentFtsConfiguration(BinaryDataUploadMode.FTSAndBITS,
                    agentConfiguration.BitsUsageThresholdBytes,
                    AgentContext.BitsTemporaryDirectory, agentConfiguration.BitsFilesExpirationPeriod);
            // This is reached only when the set insists on its mode and that mode is not
            // FTSAndBITS. The BITS-only configuration also carries the upload URL and the login
            // and password used for it.
            if (configurationSet.BinaryDataUploadMode == BinaryDataUploadMode.BITS)
                return new AgentBitsConfiguration(agentConfiguration.BitsUsageThresholdBytes,
                    AgentContext.BitsTemporaryDirectory, agentConfiguration.BitsUploadUrl,
                    agentConfiguration.BitsUploadUserLogin, agentConfiguration.BitsUploadUserPassword,
                    agentConfiguration.BitsFilesExpirationPeriod);
            // Any other mode reaches this check with a false condition, and the mode value is
            // placed into the message.
            QUAREVIAUtils.Verify(false, "Unknown binary data upload mode: {0}.",
                configurationSet.BinaryDataUploadMode);
            return null;
        }

        #endregion
    }
}
