using System;
using System.Diagnostics.CodeAnalysis;

using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	/// <summary>
	/// Represents settings which each Customer Experience Agent has.
	/// </summary>
	[Serializable()]
	public class AgentConfiguration
	{
		#region Private Fields
		/// <summary>
		/// Field initializers give the default values, and the constructor then overwrites them
		/// from the center configuration.
		/// </summary>
		private readonly TimeSpan _agentConfigurationRenewalInterval = TimeSpan.FromMinutes(5);
		/// <summary>
		/// Always true, so the getters' fallback branches never run for an object built by these
		/// constructors.
		/// </summary>
		private readonly bool _agentConfigurationRenewalIntervalHasValue = true;

		private readonly TimeSpan _agentDataRequestPollingInterval = TimeSpan.FromMinutes(5);
		private readonly bool _agentDataRequestPollingIntervalHasValue = true;

		private readonly TimeSpan _agentProcessingInterval = TimeSpan.FromSeconds(10);
		private readonly bool _agentProcessingIntervalHasValue = true;

		private readonly string _bitsUploadUrl;
		private readonly string _bitsUploadUserLogin;
		private readonly string _bitsUploadUserPassword;
		private readonly long _bitsUsageThresholdBytes;
		private readonly TimeSpan _bitsFilesExpirationPeriod;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="AgentConfiguration" /> class
		/// for external connection (for ACTIVE and PASSIVE agents).
		/// </summary>
		/// <param name="centerConfiguration">The center configuration.</param>
		public AgentConfiguration(CenterConfiguration centerConfiguration)
			: this(centerConfiguration, ConnectionClass.External)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AgentConfiguration" /> class.
		/// </summary>
		/// <param name="centerConfiguration">The center configuration.</param>
		/// <param name="connectionClass">The connection class.</param>
		public AgentConfiguration(CenterConfiguration centerConfiguration, ConnectionClass connectionClass)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(centerConfiguration, "centerConfiguration");

			// Picks which upload address the agent uses; only External and Internal are handled.
			switch (connectionClass)
			{
				case ConnectionClass.External:
					_bitsUploadUrl = centerConfiguration.BitsExternalUploadUrl;
					break;
				case ConnectionClass.Internal:
					_bitsUploadUrl = centerConfiguration.BitsInternalUploadUrl;
					break;

				default:
					// Any other value fails verification here, before the remaining settings are
					// copied.
					QUAREVIAUtils.Verify(false, "Unknown connection class '{0}' specified.", connectionClass);
					break;
			}

			_bitsUploadUserLogin = centerConfiguration.BitsUploadUserLogin;
			_bitsUploadUserPassword = centerConfiguration.BitsUploadUserPassword;
			_bitsUsageThresholdBytes = centerConfiguration.BitsUsageThresholdBytes;
			_bitsFilesExpirationPeriod = centerConfiguration.BitsFilesExpirationPeriod;

			// These copies go from SerializableTimeSpan into TimeSpan fields, so the agent object
			// holds plain values detached from later center edits.
			_agentProcessingInterval = centerConfiguration.AgentProcessingInterval;
			_agentDataRequestPollingInterval = centerConfiguration.AgentDataRequestPollingInterval;
			_agentConfigurationRenewalInterval = centerConfiguration.AgentConfigurationRenewalInterval;
			ZallabexUserMessagePollingInterval = centerConfiguration.ZallabexUserMessagePollingInterval;
		}

		/// <summary>
		/// <see cref="AgentConfigurationRenewalInterval"/>
		/// </summary>
		public TimeSpan AgentConfigurationRenewalInterval
		{
			get
			{
				if( _agentConfigurationRenewalIntervalHasValue )
				{
					return _agentConfigurationRenewalInterval;
				}
				else
				{
					// Same 5-minute fallback as CenterConfiguration's default.
					return TimeSpan.FromMinutes(5);
				}
			}
		}

		/// <summary>
		/// <see cref="AgentDataRequestPollingInterval"/>
		/// </summary>
		public TimeSpan AgentDataRequestPollingInterval
		{
			get
			{
				if( _agentDataRequestPollingIntervalHasValue )
				{
					return _agentDataRequestPollingInterval;
				}
				else
				{
					return TimeSpan.FromMinutes(5);
				}
			}
		}

		/// <summary>
		/// <see cref="AgentProcessingInterval"/>
		/// </summary>
		public TimeSpan AgentProcessingInterval
		{
			get
			{
				if( _agentProcessingIntervalHasValue )
				{
					return _agentProcessingInterval;
				}
				else
				{
					// Same 10-second fallback as CenterConfiguration's default.
					return TimeSpan.FromSeconds(10);
				}
			}
		}

		/// <summary>
		/// <see cref="ZallabexUserMessagePollingInterval"/>
		/// </summary>
		public TimeSpan ZallabexUserMessagePollingInterval { get; private set; }

		/// <summary>
		/// <see cref="BitsUsageThresholdBytes"/>
		/// </summary>
		public long BitsUsageThresholdBytes
		{
			get
			{
				return _bitsUsageThresholdBytes;
			}
		}

		/// <summary>
		/// <see cref="BitsUploadUrl"/>.
		/// </summary>
		public string BitsUploadUrl
		{
			get
			{
				return _bitsUploadUrl;
			}
		}

		/// <summary>
		/// <see cref="BitsUploadUserLogin"/>
		/// </summary>
		public string BitsUploadUserLogin
		{
			get
			{
				return _bitsUploadUserLogin;
			}
		}

		/// <summary>
		/// <see cref="BitsUploadUserPassword"/>
		/// </summary>
		public string BitsUploadUserPassword
		{
			get
			{
				return _bitsUploadUserPassword;
			}
		}

		/// <summary>
		/// <see cref="BitsFilesExpirationPeriod"/>
		/// </summary>
		public TimeSpan BitsFilesExpirationPeriod
		{
			get
			{
				return _bitsFilesExpirationPeriod;
			}
		}

		/// <summary>
		/// <see cref="object.ToString"/>.
		/// </summary>
		/// <returns>The object's value as a string.</returns>
		public override string ToString()
		{
			// Lists only the three intervals; upload credentials are left out of the text.
			return string.Format("renewal {0}, d-request polling {1}, processing {2}",
				AgentConfigurationRenewalInterval, AgentDataRequestPollingInterval, AgentProcessingInterval);
		}
	}
}
