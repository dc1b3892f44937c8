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
		OrderPlaceInQueueSell = 49,

		/// <summary>Same column as TradingBid; named so by 072's DomManager.</summary>
		BidPrice = TradingBid,
		/// <summary>Same column as TradingAsk; named so by 072's DomManager.</summary>
		AskPrice = TradingAsk,
		/// <summary>Same column as BidCumulativeVolume; named so by 072's DomManager.</summary>
		CumulativeBidVolume = BidCumulativeVolume,
		/// <summary>Same column as AskCumulativeVolume; named so by 072's DomManager.</summary>
		CumulativeAskVolume = AskCumulativeVolume,
		/// <summary>Same column as ProfitLoss; named so by 072's PositionManager.</summary>
		ProfitLost = ProfitLoss,
		/// <summary>Same column as Buy; named so by 072's TradingControlManager.</summary>
		BuyButton = Buy,
		/// <summary>Same column as Sell; named so by 072's TradingControlManager.</summary>
		SellButton = Sell,
		/// <summary>Same column as BuyMarket; named so by 072's TradingControlManager.</summary>
		BuyMarketOrderButton = BuyMarket,
		/// <summary>Same column as SellMarket; named so by 072's TradingControlManager.</summary>
		SellMarketOrderButton = SellMarket,
		/// <summary>Market buy column; 072's TradingSupervisor places market buys from it and hands it to the TradingControlManager, whose market order outputs are BuyMarketOrderButton.</summary>
		BuyMarketLabel = BuyMarket,
		/// <summary>Market sell column; 072's TradingSupervisor places market sells from it and hands it to the TradingControlManager, whose market order outputs are SellMarketOrderButton.</summary>
		SellMarketLabel = SellMarket,
		/// <summary>Same column as Rfq; named so by 072's TradingControlManager.</summary>
		RequestForQuoteButton = Rfq,
		/// <summary>Same column as OrderSpeculationType; named so by 072's TradingControlManager.</summary>
		OrderSpeculationTypeButton = OrderSpeculationType,
		/// <summary>Same column as OrderFillEffect; named so by 072's TradingControlManager.</summary>
		OrderFillEffectButton = OrderFillEffect,
		/// <summary>Same column as BuySize; named so by 072's TradingControlManager.</summary>
		ManualBuySize = BuySize,
		/// <summary>Same column as SellSize; named so by 072's TradingControlManager.</summary>
		ManualSellSize = SellSize,
		/// <summary>Buy order size; 072's OrderSizeManager keeps the buy size under this name.</summary>
		Bid = BuySize,
		/// <summary>Sell order size; 072's OrderSizeManager keeps the sell size under this name.</summary>
		Ask = SellSize,
		/// <summary>Buy order size label; 072's TradingSupervisor reads the buy size under this name.</summary>
		BaseOrderSizeLabel = BuySize,
		/// <summary>Sell order size label; 072's TradingSupervisor reads the sell size under this name.</summary>
		QuoteOrderSizeLabel = SellSize,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		BestAskImpliedVolumeLabel = 50,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		BestAskPriceLabel = 51,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		BestAskVolumeLabel = 52,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		BestBidImpliedVolumeLabel = 53,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		BestBidPriceLabel = 54,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		BestBidVolumeLabel = 55,
		/// <summary>Used by 072's TradingControlManager.</summary>
		BuyCell = 56,
		/// <summary>Used by 072's TradingControlManager.</summary>
		BuyDefaultOrderButton = 57,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		BuyMarketSingleClickLabel = 59,
		/// <summary>Used by 072's PositionManager.</summary>
		ConsolidatedInstrProfitLost = 60,
		/// <summary>Used by 072's OrderPlaceInQueueManager.</summary>
		DomAsk = 61,
		/// <summary>Used by 072's OrderPlaceInQueueManager.</summary>
		DomBid = 62,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrLongOpenPosition = 63,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrLongOpenPositionAvgPrice = 64,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrLongOpenProfitLost = 65,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrLongReducingIocOnlyPosition = 66,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrLongReducingIocOnlyPositionAvgPrice = 67,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrLongReducingIocOnlyProfitLost = 68,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrLongTradablePosition = 69,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrLongTradablePositionAvgPrice = 70,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrLongTradableProfitLost = 71,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrPosition = 72,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrPositionAvgPrice = 73,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrShortOpenPosition = 74,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrShortOpenPositionAvgPrice = 75,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrShortOpenProfitLost = 76,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrShortReducingIocOnlyPosition = 77,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrShortReducingIocOnlyPositionAvgPrice = 78,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrShortReducingIocOnlyProfitLost = 79,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrShortTradablePosition = 80,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrShortTradablePositionAvgPrice = 81,
		/// <summary>Used by 072's PositionManager.</summary>
		InstrShortTradableProfitLost = 82,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		InvertedLabel = 83,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		LastBuy = 84,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		LastSell = 85,
		/// <summary>Used by 072's TradingControlManager.</summary>
		NA = 86,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionBoughtAmountText = 87,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionBoughtAveragePrice = 88,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionBoughtLargeOrderText = 89,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionComparedToPrevDayClosePnL = 90,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionLabel = 91,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionLiquidationFlattenString = 92,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionNetAmountText = 93,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionNetAveragePrice = 94,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionNetPositionText = 95,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionOpenPnlText = 96,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionPnlAsPercentageText = 97,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionPnlLabel = 98,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionRealizedPnlText = 99,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionRiskMarginText = 100,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionSignedTickText = 101,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionSoldAmountText = 102,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionSoldAveragePrice = 103,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionSoldLargeOrderText = 104,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionTickValueText = 105,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PositionUnrealizedPnlText = 106,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		PostOnlyImpactedOrdersText = 107,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		ReversePositionLabel = 108,
		/// <summary>Used by 072's TradingControlManager.</summary>
		SellCell = 109,
		/// <summary>Used by 072's TradingControlManager.</summary>
		SellDefaultOrderButton = 110,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		SellMarketSingleClickLabel = 112,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		WorkingBuyEstFillPosition = 113,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		WorkingBuyOrdersQtyText = 114,
		/// <summary>Used by 072's OrderNotificationManager.</summary>
		WorkingOrderDomAskPrice = 115,
		/// <summary>Used by 072's OrderNotificationManager.</summary>
		WorkingOrderDomBidPrice = 116,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		WorkingSellEstFillPosition = 117,
		/// <summary>Used by 072's TradingSupervisor.</summary>
		WorkingSellOrdersQtyText = 118,
		/// <summary>Used by 072's OrderNotificationManager.</summary>
		WorkingWithFilledDomAskPrice = 119,
		/// <summary>Used by 072's OrderNotificationManager.</summary>
		WorkingWithFilledDomBidPrice = 120
	}

	#endregion
}
