/*
 * Per-agent settings for MTF stack collection: how often to scan, which target and satellite file
 * masks to use, and age and size limits. The constructor that takes IDs fills in working defaults,
 * while the parameterless one leaves every property at its type default.
 */
using System;
using System.ComponentModel;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.CustomerExperience.Plugins.MtfStackCollector
{
	[Serializable]
	public class MtfStackCollectorConfig : AgentPluginConfigurationBase
	{
		/// <summary>
		/// Sets none of the defaults that the ID-taking constructor sets.
		/// </summary>
		public MtfStackCollectorConfig()
		{
		}

		public MtfStackCollectorConfig(int id, int configurationSetId, int pluginId)
			: base(id, configurationSetId, pluginId)
		{
			// The collected data is flagged for storage and marked as non-input.
			Attributes = DataElementAttributes.Store | DataElementAttributes.NonInput;

			// The collector's loop scans at most once per this period, counting from the end of
			// the previous scan.
			ScanPeriod = TimeSpan.FromMinutes(4);

			// The $(...) token is kept as literal text here and is not expanded by this class.
			// Several masks can be joined with semicolons.
			TargetFiles = "$(ZALLABEXPathFinder.log)\\mtf_stacktraces_prepared_*.mtflog";
			SatelliteFiles = "$(ZALLABEXPathFinder.log)\\*.log";

			// The collector converts this to whole days by truncation before passing it on.
			MaxFileAge = TimeSpan.FromDays(14);
			// 512*1024*1024 = 536,870,912 bytes, which fits in int (maximum 2,147,483,647).
			MaxFileSize = 512*1024*1024;
		}

		/// <summary>
		/// The one-second minimum in the description is not enforced by this property.
		/// </summary>
		[DisplayName("Scan period")]
		[Description("How often monitored directories are scanned for new log files. Not less than 1 sec.")]
		[Category("File Collection")]
		public SerializableTimeSpan ScanPeriod { get; set; }

		[DisplayName("Target files")]
		[Description("Files locations and masks. Use semicolon as separator. Example: '$(ZALLABEXPathFinder.log)\\mtf_stacktraces_prepared_*.mtflog'")]
		[Category("File Collection")]
		public string TargetFiles { get; set; }

		[DisplayName("Satellite files")]
		[Description("Files locations and masks. Use semicolon as separator. Example: '$(ZALLABEXPathFinder.log)\\*.log'")]
		[Category("File Collection")]
		public string SatelliteFiles { get; set; }

		[DisplayName("Max file age")]
		[Description("Resolution - day. File older that specified age will not be collected.")]
		[Category("File Collection")]
		public SerializableTimeSpan MaxFileAge { get; set; }

		[DisplayName("Max file size")]
		[Description("Size in bytes. File larger that specified size will not be collected.")]
		[Category("File Collection")]
		public int MaxFileSize { get; set; }
	}
}
