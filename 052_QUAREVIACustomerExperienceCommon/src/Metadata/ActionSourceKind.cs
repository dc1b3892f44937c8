/*
 * Names six byte-coded action sources, 1 through 6, each with a Description text.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
	public enum ActionSourceKind : byte
	{
		[Description("Capture Element")]
		AgentPluginCaptureElement = 1,
		[Description("Study")]
		AggregationInstruction = 2,
		[Description("Condition")]
		FilterInstruction = 3,
		/// <summary>
		/// Value 4 is absent from DataElementSourceKind; other names and values match.
		/// </summary>
		[Description("Condition Alert")]
		ActionInstruction = 4,
		[Description("Data Request")]
		DataRequest = 5,
		[Description("External Component")]
		ExternalComponent = 6,
	}
}
