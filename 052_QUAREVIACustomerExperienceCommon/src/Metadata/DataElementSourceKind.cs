/*
 * Byte values mirror ActionSourceKind except 4; no member carries a Description.
 */
namespace QUAREVIA.CustomerExperience.Common.Metadata
{
	public enum DataElementSourceKind : byte
	{
		AgentPluginCaptureElement = 1,
		AggregationInstruction = 2,
		FilterInstruction = 3,
		DataRequest = 5,
		ExternalComponent = 6,
	}
}
