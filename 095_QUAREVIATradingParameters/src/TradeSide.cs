/*
 * Selects a trade side; the aggregation code treats anything other than Buys as Sells.
 */
namespace QUAREVIA.Trading.Parameters
{
	public enum TradeSide
	{
		Buys,
		Sells
	}
}
