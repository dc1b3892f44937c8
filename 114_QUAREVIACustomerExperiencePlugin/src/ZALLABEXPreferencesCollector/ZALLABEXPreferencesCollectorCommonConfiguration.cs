using System;
using QUAREVIA.CustomerExperience.Common.Configuration;

namespace QUAREVIA.CustomerExperience.Plugins.ZALLABEXPreferencesCollector
{
	/// <summary>
	/// Settings shared by every instance of the preferences collector; it has none of its own.
	/// </summary>
	[Serializable]
	public sealed class ZALLABEXPreferencesCollectorCommonConfiguration : BaseComponentConfiguration
	{
	}
}
