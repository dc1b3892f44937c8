#region using

using System.Diagnostics.CodeAnalysis;

#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract.Column
{
	#region TradingEntityType

	// Do not change any existing values of this enum in order to support backward compatibility of the test framework.
	// Feel free to append new values if necessary.
	public enum TradingEntityType
	{
		/// <summary>
		/// Stored in archives as Int32. Numbering starts at 1, so the default value 0 is not a
		/// named member.
		/// </summary>
		OTE = 1,
		Position = 2,
		TradingBid = 3,
		TradingAsk = 4,
		BidVolume = 5,
		BidVolume5 = 6,
		BidVolume10 = 7,
		AskVolume = 8,
		AskVolume5 = 9,
		AskVolume10 = 10,
		BuySize = 11,
		SellSize = 12,
		WorkingBuy = 13,
		WorkingSell = 14,
		FilledBuy = 15,
		FilledSell = 16,
		Buy = 17,
		Sell = 18,
		ProfitLoss = 19,
		OteProfitLoss = 20,
		AskCumulativeVolume = 21,
		BidCumulativeVolume = 22,
		WorkingWithFilledBuy = 23,
		WorkingWithFilledSell = 24,
		BuyMarket = 25,
		SellMarket = 26,
		Rfq = 27,

		/// <summary>
		/// Append new members after the highest value. Reusing or inserting a number makes stored
		/// columns read as a different entity.
		/// </summary>
		OrderSpeculationType = 28,
		
		LongOTE = 29,
		ShortOTE = 30,
		TodayLongOTE = 31,
		TodayShortOTE = 32,
		YesterdayLongOTE = 33,
		YesterdayShortOTE = 34,
		LongPosition = 35,
		ShortPosition = 36,
		TodayLongPosition = 37,
		TodayShortPosition = 38,
		YesterdayLongPosition = 39,
		YesterdayShortPosition = 40,
		LongOteProfitLoss = 41,
		ShortOteProfitLoss = 42,
		TodayLongOteProfitLoss = 43,
		TodayShortOteProfitLoss = 44,
		YesterdayLongOteProfitLoss = 45,
		YesterdayShortOteProfitLoss = 46,
		
		OrderFillEffect = 47,
		OrderPlaceInQueueBuy = 48,
		OrderPlaceInQueueSell = 49
	}

	#endregion
}
