/*
 * Immutable set of already formatted strings: ask, bid, last trade and settlement prices, and the
 * last ask, bid and trade volumes. The constructor stores each argument as given, with no null
 * checks, and private setters keep the values fixed afterwards.
 */
namespace QUAREVIA.Monitor.Domain.Data.CellsData
{
	public sealed class FormattedPriceData
	{
		public FormattedPriceData(string askPrice,
			string bidPrice, string lastTrade, string settlement, string lastAskVolume, string lastBidVolume, string lastTradeVolume)
		{
			AskPrice = askPrice;
			BidPrice = bidPrice;
			LastTrade = lastTrade;
			Settlement = settlement;
			LastAskVolume = lastAskVolume;
			LastBidVolume = lastBidVolume;
			LastTradeVolume = lastTradeVolume;
		}

		public string AskPrice { get; private set; }
		public string BidPrice { get; private set; }
		public string LastTrade { get; private set; }
		public string Settlement { get; private set; }
		public string LastAskVolume { get; private set; }
		public string LastBidVolume { get; private set; }
		public string LastTradeVolume { get; private set; }
	}
}
