/*
 * Defines the configuration for the trader feedback reporter external component and the component
 * class that registers it. The configuration exposes element name constants and e-mail and Slack
 * notification settings with defaults, and compares, hashes and prints itself through ObjectUtil.
 * The empty component class carries only a description attribute that ties the component ID and
 * display name to this configuration type.
 */
using System;
using System.ComponentModel;

using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.ScheduledTransaction;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.CustomerExperience.Plugins.XLSTraderIssueReporter
{
	#region XLSTraderFeedbackReporterConfiguration class

	[Serializable]
	public sealed class XLSTraderFeedbackReporterConfiguration : ExternalComponentConfiguration
	{
		#region [Binary Data] element name constant

		/// <summary>
		/// Data element names kept as public constants so other code can refer to these elements by
		/// a shared value.
		/// </summary>
		public const string BINARY_DATA_ELEMENT_NAME = "[Binary Data]";

		#endregion
		
		#region ICVersion element name constant

		public const string ICVERSION_ELEMENT_NAME = "ICVersion";

		#endregion

		#region GWLogon element name constant

		public const string GWLOGIN_ELEMENT_NAME = "GWLogon";

		#endregion

		#region Message element name constant

		public const string CUSTOMER_MESSAGE_ELEMENT_NAME = "Message";

		#endregion

		#region Public implementation

		[DisplayName( "EMail Notification Enabled" )]
		[Description( "Indicates whether notifications by e-mail are enabled." )]
		[Category( "Notification" )]
		public bool EMailNotificationEnabled { get; set; } = true;

		[DisplayName( "EMail Notification Recipients" )]
		[Description( "The list of notification e-mail recipients." )]
		[Category( "Notification" )]
		public string EMailNotificationRecipients { get; set; } = String.Empty;

		[DisplayName( "Slack Notification Enabled" )]
		[Description( "Indicates whether notifications to Slack channel are enabled." )]
		[Category( "Notification" )]
		public bool SlackNotificationEnabled { get; set; } = true;

		[DisplayName( "Slack Channel URL" )]
		[Description( "URL of Slack channel to send notifications" )]
		[Category( "Notification" )]
		public string SlackNotificationURL { get; set; } = "https://hooks.slack.com/services/WORKSPACE_ID/CHANNEL_ID/WEBHOOK_TOKEN";

		/// <summary>
		/// Compares field by field using the simple comparison mode; a null or differently typed
		/// argument becomes null through the as cast.
		/// </summary>
		public override bool Equals( object obj )
		{
			return ObjectUtil.AreEqual( this, obj as XLSTraderFeedbackReporterConfiguration, ObjectEqualityMode.SimpleComparison );
		}

		/// <summary>
		/// Returns a constant, so any two instances that Equals treats as equal always share a hash
		/// code.
		/// </summary>
		public override int GetHashCode( )
		{
			return 0;
		}

		public override string ToString( )
		{
			return ObjectUtil.ToString( this );
		}
		
		#endregion
	}

	#endregion



	#region XLSTraderFeedbackReporterImpl class and metadata descriptor attribute

	/// <summary>
	/// All behaviour comes from BaseExternalComponent; the attribute is what links the ID, display
	/// name and common configuration type.
	/// </summary>
	[ComponentDescriptionAttribute( (int)ExternalComponentID.XLSTraderFeedbackReporter, "XLSTrader Feedback Reporter",
	                       CommonConfigurationType = typeof( XLSTraderFeedbackReporterConfiguration ) )]
	public sealed class XLSTraderFeedbackReporterImpl : BaseExternalComponent
	{
	}

	#endregion
}
