/*
 * Serializable common configuration for the usage reporter that adds no settings beyond its base
 * class.
 */
using System;
using QUAREVIA.CustomerExperience.Common.Configuration;

namespace QUAREVIA.CustomerExperience.Plugins.ZallabexEnablementUsageReporter
{
	[Serializable]
	public sealed class ZallabexEnablementUsageReporterCommonConfiguration : ExternalComponentConfiguration
	{
		public ZallabexEnablementUsageReporterCommonConfiguration()
		{
		}
	}
}
