/*
 * Names the buy, sell, bid, ask and text color slots shared over COM; None is the zero default
 * value.
 */
using System.Runtime.InteropServices;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract
{
	[ComVisible(true)]
	public enum GlobalTradingColorAx
	{
		None,
		BackgroundBuy,
		BackgroundSell,
		BackgroundBid,
		BackgroundAsk,
		BackgroundBestBid,
		BackgroundBestAsk,
		BackgroundWorkingBuyAtBestBid,
		BackgroundWorkingSellAtBestAsk,
		TextBuy,
		TextSell,
	}
}
