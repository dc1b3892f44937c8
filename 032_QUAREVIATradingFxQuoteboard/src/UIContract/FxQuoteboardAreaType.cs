/*
 * Names quoteboard areas: default, blank grid space, card symbol, card.
 */
namespace QUAREVIA.Trading.FxQuoteboard.UIContract
{
	public enum FxQuoteboardAreaType
	{
		Default,
		GridBlankArea,
		CardSymbolArea,
		Card,
	}
}
