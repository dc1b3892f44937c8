/*
 * Registers the usage reporter as component 7 with its common configuration type; all behaviour
 * comes from the base class.
 */
using QUAREVIA.CustomerExperience.Common;

namespace QUAREVIA.CustomerExperience.Plugins.ZallabexEnablementUsageReporter
{
	[ComponentDescription(7, "Zallabex Enablement Usage Reporter", CommonConfigurationType = typeof(ZallabexEnablementUsageReporterCommonConfiguration))]
	public sealed class ZallabexEnablementUsageReporterImpl : BaseExternalComponent
	{
	}
}
