/*
 * Per-agent settings for the preference collector: the scan period, the target file masks, and the
 * data item name that the collector reads.
 */
using System;
using System.ComponentModel;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.CustomerExperience.Plugins.ZallabexPreferenceCollector2
{
	[Serializable]
	public class ZallabexPreferenceCollector2Configuration : AgentPluginConfigurationBase
	{
		/// <summary>
		/// Name passed to GetDataItems to take the collected files out of the file collector's
		/// result.
		/// </summary>
		public const string BINARY_DATA_ELEMENT_NAME = "[Binary Data]";
		public ZallabexPreferenceCollector2Configuration()
		{
		}

		/// <summary>
		/// Sets the defaults: stored data elements, a once-a-day scan and one macro-based ini path.
		/// The parameterless constructor leaves these unset.
		/// </summary>
		public ZallabexPreferenceCollector2Configuration(int id, int configurationSetId, int pluginId)
			: base(id, configurationSetId, pluginId)
		{
			Attributes = DataElementAttributes.Store;
			ScanPeriod = TimeSpan.FromDays(1);
			TargetFiles = @"$(ZALLABEXPathFinder.private)\cqg.ini";
		}

		[DisplayName("Scan period")]
		[Description("How often monitored directories are scanned for target files. Not less than 1 sec.")]
		[CategoryAttribute("File Collection")]
		public SerializableTimeSpan ScanPeriod { get; set; }

		[DisplayName("Target files")]
		[Description("Files locations and masks to collect. Use semicolon as separator. Example: '$(ZALLABEXPathFinder.private)\\quarevia.ini'")]
		[CategoryAttribute("File Collection")]
		public string TargetFiles { get; set; }
	}
}
