/*
 * Bit flags that combine with OR; None is zero and the others are bits 1 and 2.
 */
using System;

namespace QUAREVIA.CustomerExperience.Plugins.CrashDumpCollector
{
	[Flags]
	public enum GetCallstackFunctionSequenceOptions
	{
		None = 0,
		DontAllowInvalidFunctions = 1,
		DontAddMissingFunctionsToCache = 2
	}
}
