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
		WorkingWithFilledDomBidPrice = 120,
		/// <summary>Used by 143's BestBidAskCellColorProvider.</summary>
		BestBidAskBid = 121,
		/// <summary>Used by 143's BestBidAskCellColorProvider.</summary>
		BestBidAskAsk = 122,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		AverageBuyPrice = 123,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		AverageSellPrice = 124,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		BracketOrderPriceDifferensBetweenActiveAndChildSLAndTP = 125,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		BracketOrderPriceDifferensBetweenActiveAndChildSLAndTPInTicks = 126,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		AverageBuyOrderPrice = 127,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		AverageSellOrderPrice = 128,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		CustomerVsBook = 129,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		CustomerVsBookInTicks = 130,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		PriceDifferenceBetweenBestBidAndWorkingEntryBuyLimit = 131,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		PriceDifferenceBetweenBestAskAndWorkingEntrySellLimit = 132,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		PriceDifferenceBetweenBestBidAndWorkingEntryBuyLimitInTicks = 133,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		PriceDifferenceBetweenBestAskAndWorkingEntrySellLimitInTicks = 134,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		PriceDifferenceBetweenBestAskAndWorkingBuyStop = 135,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		PriceDifferenceBetweenBestBidAndWorkingSellStop = 136,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		PriceDifferenceBetweenBestAskAndWorkingBuyStopInTicks = 137,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		WorkingOrdersCount = 138,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		WorkingBuyOrderCount = 139,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		WorkingSellOrderCount = 140,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		WorkingEntryBuyMarketOrdersCount = 141,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		WorkingEntrySellMarketOrdersCount = 142,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		WorkingEntryBuyLimitOrdersCount = 143,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		WorkingEntrySellLimitOrdersCount = 144,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		BidSize = 145,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		AskSize = 146,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		NetDelta = 147,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		Size = 148,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		AccountBalance = 149,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		AccountCashAvailableForWithdrawal = 150,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		WorkingEntryBuyOrders = 151,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		WorkingEntrySellOrders = 152,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		WorkingLongPositionExitOrders = 153,
		/// <summary>Used by 143's DataSourceTradingCellManager.</summary>
		WorkingShortPositionExitOrders = 154,
		/// <summary>Used by 143's DataSourceTradingColumnManager.</summary>
		DefaultOrderQuantity = 155,
		/// <summary>Used by 143's DataSourceTradingColumnManager.</summary>
		DefaultToggleQuantity1 = 156,
		/// <summary>Used by 143's DataSourceTradingColumnManager.</summary>
		AveragePositionDefaultStopOrderPercent = 157,
		/// <summary>Used by 143's DataSourceTradingColumnManager.</summary>
		AveragePositionDefaultStopOrderTicks = 158,
		/// <summary>Used by 143's DataSourceTradingColumnManager.</summary>
		AveragePositionDefaultProfitOrderPercent = 159,
		/// <summary>Used by 143's DataSourceTradingColumnManager.</summary>
		AveragePositionDefaultProfitOrderTicks = 160,
		/// <summary>Used by 143's DataSourceTradingColumnManager.</summary>
		FlattenPosition = 161,
		/// <summary>Used by 143's DataSourceTradingColumnManager.</summary>
		CancelAllOrders = 162,
		/// <summary>Used by 143's DataSourceTradingColumnManager.</summary>
		ReversePosition = 163,
		/// <summary>Used by 143's OrderPriceHighlightingManager.</summary>
		LimitOrder = 164,
		/// <summary>Used by 143's OrderPriceHighlightingManager.</summary>
		StopOrder = 165,
		/// <summary>Used by 143's OrderPriceHighlightingManager.</summary>
		PlaceLimitOrder = 166,
		/// <summary>Used by 143's OrderPriceHighlightingManager.</summary>
		PlaceStopOrder = 167,
		/// <summary>Used by 143's TradingDragDropHandlerBase.</summary>
		WorkingSellLimitOrders = 168,
		/// <summary>Used by 143's TradingDragDropHandlerBase.</summary>
		WorkingBuyLimitOrders = 169,
		/// <summary>Used by 143's TradingDragDropHandlerBase.</summary>
		WorkingSellStopMarketOrders = 170,
		/// <summary>Used by 143's TradingDragDropHandlerBase.</summary>
		WorkingSellStopLimitOrders = 171,
		/// <summary>Used by 143's TradingDragDropHandlerBase.</summary>
		WorkingBuyStopMarketOrders = 172,
		/// <summary>Used by 143's TradingDragDropHandlerBase.</summary>
		WorkingBuyStopLimitOrders = 173,
		/// <summary>Used by 143's TradingDragDropHandlerModifyOrder.</summary>
		BarChartTradeConfirmLineBid = 174,
		/// <summary>Used by 143's TradingDragDropHandlerModifyOrder.</summary>
		ModifyWorkingSellOrderLabel = 175,
		/// <summary>Used by 143's TradingDragDropHandlerModifyOrder.</summary>
		BarChartTradeConfirmLineOffer = 176,
		/// <summary>Used by 143's TradingDragDropHandlerModifyOrder.</summary>
		ModifyWorkingBuyOrderLabel = 177,
		/// <summary>Used by 143's TradingDragDropHandlerPlaceOrder.</summary>
		SweepAsk = 178,
		/// <summary>Used by 143's TradingDragDropHandlerPlaceOrder.</summary>
		SweepBid = 179,
		/// <summary>Used by 143's TradingDragDropHandlerPlaceOrder.</summary>
		BuyWorkingOrders = 180,
		/// <summary>Used by 143's TradingDragDropHandlerPlaceOrder.</summary>
		SweepBuy = 181,
		/// <summary>Used by 143's TradingDragDropHandlerPlaceOrder.</summary>
		SellWorkingOrders = 182,
		/// <summary>Used by 143's TradingDragDropHandlerPlaceOrder.</summary>
		SweepSell = 183,
		/// <summary>Used by 143's HideColumnsDialogController.</summary>
		BuyOrder = 184,
		/// <summary>Used by 143's OrderSizeResetManager.</summary>
		OrderSizeBuy = 185,
		/// <summary>Used by 143's OrderSizeResetManager.</summary>
		OrderSizeSell = 186,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OpenOrders = 187,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		SettledOpenPosition = 188,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		SettledPnL = 189,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		TodayOpenOrders = 190,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		TodayTotalOpenPosition = 191,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		TodayTotalPnL = 192,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		TotalOpenPosition = 193,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		TotalPnL = 194,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OptionProfitCurve = 195,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OptionRiskGroup = 196,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OptionTotalDelta = 197,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OptionTotalDeltaAdjusted = 198,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OptionTotalDeltaAdjustedLeftTicks = 199,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OptionTotalDeltaAdjustedMid = 200,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OptionTotalDeltaAdjustedRightTicks = 201,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OptionTotalDeltaAdjustedWidth = 202,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OptionTotalDeltaLeftTicks = 203,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OptionTotalDeltaMid = 204,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OptionTotalDeltaRightTicks = 205,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OptionTotalDeltaWidth = 206,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OrderPriceOfTriOrder = 207,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OrderStateOfTriOrder = 208,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OrderPrice = 209,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OrderState = 210,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		EntryTime = 211,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		EntryTimeLeftTicks = 212,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		EntryTimeWidth = 213,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		ExitTime = 214,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		ExitTimeLeftTicks = 215,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		ExitTimeWidth = 216,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OrderCompletionTime = 217,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OrderEntryTime = 218,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		Duration = 219,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		WorkingBuyOrders = 220,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		WorkingBidOrders = 221,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		WorkingSellOrders = 222,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		WorkingOffOrders = 223,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		TradingDefaultBuyButton = 224,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		TradingDefaultSellButton = 225,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		TradingDefaultBracketBuyButton = 226,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		TradingDefaultBracketSellButton = 227,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		TradingLeftRightButton = 228,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		LastTradeSide = 229,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		OverlayIndicator = 230,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		PositionOverlay = 231,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		AccountPositionOverlay = 232,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		IceberqOrderOverlay = 233,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		MarketOrderView = 234,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		QuickOrderView = 235,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		DomView = 236,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		DomTickSizeLadder = 237,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		PriceSeparator = 238,
		/// <summary>Used by 143's StackedOrdersController.</summary>
		DetailBid = 239,
		/// <summary>Used by 143's StackedOrdersController.</summary>
		RealTimeDetailBid = 240,
		/// <summary>Used by 143's StackedOrdersController.</summary>
		DetailAsk = 241,
		/// <summary>Used by 143's StackedOrdersController.</summary>
		RealTimeDetailAsk = 242,
		/// <summary>Used by 143's TradingController.</summary>
		DefaultEntity = 243,
		/// <summary>Used by 143's TradingController.</summary>
		AskEntity = 244,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		Quantity = 245,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		NetPL = 246,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		LiveOrderDepthOwnVolumeAtPrice = 247,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		LiveOrderDepthTotalVolumeAtPrice = 248,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		LiveOrderDepthAheadVolumeAtPrice = 249,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		LiveOrderDepthOtherVolumeAtPrice = 250,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		OrderCountWorking = 251,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		OrderCountFill = 252,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		OrderAverageFillPrice = 253,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		PositionProfitAndLoss = 254,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		PositionOverUnderPosition = 255,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		LiveOrderAsk = 256,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		LiveOrderBid = 257,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		OrderTriggeringLevel = 258,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		OrderDevicePrice = 259,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		TradedOpenTradePL = 260,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		TradedOpenTradePLPoints = 261,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		TradedOpenTradePLTicks = 262,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		TradedOpenTradeEquity = 263,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		TradedOpenTradeEquityPoints = 264,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		TradedOpenTradeEquityTicks = 265,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		NetPLPoints = 266,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		NetPLTicks = 267,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		PreviousNetPL = 268,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		RealizedPL = 269,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		RealizedPLPoints = 270,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		RealizedPLTicks = 271,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		HistoricalOpenTradeEquity = 272,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		HistoricalOpenTradePL = 273,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		HistoricalOpenTradePLPoints = 274,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		HistoricalOpenTradePLTicks = 275,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		TotalLiveOrderRealizedProfitAndLossPointsColumn = 276,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		TotalLiveOrderRealizedProfitAndLossTicksColumn = 277,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		StrategyName = 278,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		SpecifiableStrategyType = 279,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		OrderCellDropDownList = 280,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		OrderStopPriceType = 281,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		OrderReason = 282,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		SessionOrderReason = 283,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		BssTicketTypeDdl = 284,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		BssFuturesTicketExpDateDdl = 285,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		BssFuturesTicketExecInstructionDdl = 286,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		LiveOrderDepthAheadBidAskVolumeAtPrice = 287,
		/// <summary>Used by 143's VisualParametersProvider.</summary>
		LiveOrderDepthBehindBidAskVolumeAtPrice = 288,
		/// <summary>Used by 054's preview for its working sell orders column.</summary>
		WorkingOrderIcAsk = WorkingSell,
		/// <summary>Used by 054's preview for its working buy orders column.</summary>
		WorkingOrderIcBid = WorkingBuy,
		/// <summary>Used by 060's AxEditableColumnStorage.</summary>
		Strategy = 289,
		/// <summary>Used by 060's AxEditableColumnStorage.</summary>
		StrategyStudy = 290,
		/// <summary>Used by 060's AxEditableColumnStorage.</summary>
		GroupLastOrd = 291,
		/// <summary>Used by 060's AxEditableColumnStorage.</summary>
		GroupLastRol = 292,
		/// <summary>Used by 060's AxEditableColumnStorage.</summary>
		Study = 293,
		/// <summary>Used by 060's AxEditableColumnStorage.</summary>
		StudyValue = 294,
		/// <summary>Used by 060's ColumnEnablementProvider.</summary>
		OrderPlaceInQueue = 295,
		/// <summary>Used by 060's ColumnEnablementProvider.</summary>
		OrderReadyToPlaceInQueue = 296,
		/// <summary>Used by 060's ColumnEnablementProvider (trading action columns).</summary>
		OcoPrimaryLodSlOrdAggOrderVisual = 297,
		/// <summary>Used by 060's ColumnEnablementProvider (trading action columns).</summary>
		OcoPrimaryLodSlOrdAggOrderActions = 298,
		/// <summary>Used by 060's ColumnEnablementProvider (trading action columns).</summary>
		OcoPrimarySlOrdLodAggOrderVisual = 299,
		/// <summary>Used by 060's ColumnEnablementProvider (trading action columns).</summary>
		OcoPrimarySlOrdLodAggOrderActions = 300,
		/// <summary>Used by 060's ColumnEnablementProvider (trading action columns).</summary>
		OcoPrimaryOrdAggOrderVisual = 301,
		/// <summary>Used by 060's ColumnEnablementProvider (trading action columns).</summary>
		OcoPrimaryOrdAggOrderActions = 302,
		/// <summary>Used by 060's ColumnEnablementProvider (trading action columns).</summary>
		OcoPrimaryOrdPlOrdTpOrdAggOrderVisual = 303,
		/// <summary>Used by 060's ColumnEnablementProvider (trading action columns).</summary>
		OcoPrimaryOrdPlOrdTpOrdAggOrderActions = 304,
		/// <summary>Used by 060's ColumnEnablementProvider (trading action columns).</summary>
		OcoPrimaryOrdPlOrdTpOrdSlOrdAggOrderVisual = 305
	}

	#endregion
}
