/*
 * Scan mode choices. Only OnStartup carries spaced display text.
 */
using System.ComponentModel;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.CustomerExperience.Plugins.CrashDumpCollector
{
	[TypeConverter(typeof(NamedEnumConverter))]
	public enum CrashDumpScanMode
	{
		[Description("On Startup")]OnStartup,
		Periodically
	}
}
