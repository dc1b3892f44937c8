using System;

namespace QUAREVIA.CustomerExperience.Plugins.ZALLABEXPreferencesCollector
{
	/// <summary>
	/// Settings of one data request of the preferences collector.
	/// </summary>
	[Serializable]
	public class ZALLABEXPreferencesCollectorDataRequestConfiguration : ZALLABEXPreferencesCollectorConfigurationBase
	{
	}
}
