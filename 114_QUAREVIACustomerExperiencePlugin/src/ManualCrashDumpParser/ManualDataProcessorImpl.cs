/*
 * Declares an external component with no members of its own, registered by attribute under the
 * manual crash dump parser ID with the common external configuration type.
 */
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;

namespace QUAREVIA.CustomerExperience.Plugins.ManualCrashDumpParser
{
	[ComponentDescription((int)ExternalComponentID.ManualCrashDumpParser,
		"Manual Crash Dump Parser", CommonConfigurationType = typeof(ExternalComponentConfiguration))]
	public sealed class ManualDataProcessorImpl : BaseExternalComponent
	{
	}
}
