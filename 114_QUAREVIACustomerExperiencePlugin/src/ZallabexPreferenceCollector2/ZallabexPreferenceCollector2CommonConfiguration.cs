/*
 * Shared settings for the preference collector: which ini entries to collect, which entry holds
 * the application version, and how long analytical property records are kept. The constructor
 * fills in defaults. Equality and the text form are delegated to ObjectUtil helpers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.ComponentModel;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.CustomerExperience.Plugins.ZallabexPreferenceCollector2
{
	[Serializable]
	public sealed class ZallabexPreferenceCollector2CommonConfiguration : BaseComponentConfiguration
	{
		/// <summary>
		/// The defaults are a single ini entry each for the preference list and for the version,
		/// written as three bracketed parts, plus a 90-day expiry.
		/// </summary>
		public ZallabexPreferenceCollector2CommonConfiguration()
		{
			PreferenceListInIniFileToCollect = @"[quarevia.ini][OrderTicketTradingPreferences][COLOR_SCHEME_0]";
			ZallabexVersionEntryInIniFile = @"[quarevia.ini][QUAREVIAInfo][CurrentQUAREVIAVersion]";
			AnalyticalPropertyRecordExpirationAge = TimeSpan.FromDays(90);
		}

		[DisplayName("Preference list in ini file to collect")]
		[Description("List of the preference values in ini files that should be collected and stored in database.\r\nThe form of the ini key names is the following: [file name].[section name].[parameter name]. For example, [quarevia.ini].[LoginServer].[HostName].\r\nEach key must go on a separate line.")]
		[CategoryAttribute("Collected Data")]
		[EditorAppearance(TextMode = TextBoxMode.MultiLine, Height = 60)]
		public string PreferenceListInIniFileToCollect { get; set; }

		[DisplayName("Zallabex version entry in ini file")]
		[Description("The ini file entry key name to extract zallabex version.\r\nThe form of the ini key name is the following: [file name].[section name].[parameter name].\r\nFor example, [quarevia.ini].[QUAREVIAInfo].[CurrentQUAREVIAVersion].")]
		[CategoryAttribute("Collected Data")]
		public string ZallabexVersionEntryInIniFile { get; set; }

		[DisplayName("Analytical Property Record Expiration Age")]
		[Description("The period for how long the analytical property should be stored in CE database.")]
		[CategoryAttribute("Storage")]
		public SerializableTimeSpan AnalyticalPropertyRecordExpirationAge { get; set; }

		public override bool Equals(object obj)
		{
			// The 'as' cast turns an object of another type into null before the helper compares
			// it.
			return ObjectUtil.AreEqual(this, obj as ZallabexPreferenceCollector2CommonConfiguration);
		}

		public override int GetHashCode()
		{
			// A constant hash is consistent with Equals whatever fields it compares, but every
			// instance falls into the same hash bucket.
			return 0;
		}

		public override string ToString()
		{
			return ObjectUtil.ToString(this);
		}
	}
}
