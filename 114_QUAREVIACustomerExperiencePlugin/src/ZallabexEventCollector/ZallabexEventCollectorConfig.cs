/*
 * Per-agent settings for the event collector: how often to scan, and which semicolon-separated
 * paths and masks to pick up.
 */
using System;
using System.ComponentModel;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.CustomerExperience.Plugins.ZallabexEventCollector
{
	[Serializable]
	public class ZallabexEventCollectorConfig : AgentPluginConfigurationBase
	{
		public ZallabexEventCollectorConfig()
		{
		}

		/// <summary>
		/// Sets the defaults: stored data elements, a four-minute scan period and an .etl mask
		/// under a macro path. The parameterless constructor leaves these unset.
		/// </summary>
		public ZallabexEventCollectorConfig(int id, int configurationSetID, int pluginID)
			: base(id, configurationSetID, pluginID)
		{
			Attributes = DataElementAttributes.Store;
			ScanPeriod = TimeSpan.FromMinutes(4);
			TargetFilesPathAndMask = @"$(ZALLABEXPathFinder.appdata)\etl\*.etl";
		}

		[DisplayName("Scan period")]
		[Description("How often monitored directories are scanned for new log files. Not less than 1 sec.")]
		[CategoryAttribute("File Collection")]
		public SerializableTimeSpan ScanPeriod { get; set; }

		[DisplayName("Target files paths & masks")]
		[Description("Files locations and masks. Use semicolon as separator. Example: '$(ZALLABEXPathFinder.log)\\*.etl'")]
		[CategoryAttribute("File Collection")]
		public string TargetFilesPathAndMask { get; set; }
	}
}
