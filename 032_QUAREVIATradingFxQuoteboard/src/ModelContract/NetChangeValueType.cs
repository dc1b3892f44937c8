/*
 * Selects the net change form for UpdateNetChangeValueType: plain or percent.
 */
namespace QUAREVIA.Trading.FxQuoteboard.ModelContract
{
	public enum NetChangeValueType
	{
		NetChange,
		NetChangePercent
	}
}
