using System;
using System.ComponentModel;

namespace QUAREVIA.CustomerExperience.Plugins.ZALLABEXPreferencesCollector
{
	/// <summary>
	/// Per-agent settings of the preferences collector.
	/// </summary>
	[Serializable]
	public class ZALLABEXPreferencesCollectorPluginConfiguration : ZALLABEXPreferencesCollectorConfigurationBase
	{
		public ZALLABEXPreferencesCollectorPluginConfiguration()
		{
		}

		public ZALLABEXPreferencesCollectorPluginConfiguration(int id, int configurationSetID, int pluginID)
			: base(id, configurationSetID, pluginID)
		{
		}

		/// <summary>
		/// Gets or sets whether data is collected when the watched application shuts down.
		/// </summary>
		[DisplayName("Collect data on ZALLABEX shutdown")]
		[Category("Collection")]
		public bool CollectDataOnZALLABEXShutdown { get; set; }
	}
}
