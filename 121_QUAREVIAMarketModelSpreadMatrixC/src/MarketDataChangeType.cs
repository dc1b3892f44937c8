/*
 * Holds bit flags naming which parts of market data changed, so one value can report several
 * changes at once.
 */
using System;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    [Flags]
    public enum MarketDataChangeType
    {
        /// <summary>
        /// Zero means nothing changed.
        /// </summary>
        None = 0,
        BestBid = 1,
        BestAsk = 2,
        /// <summary>
        /// BothPrices is 1 | 2 = 3. HasFlag(BothPrices) therefore needs both prices to have
        /// changed, while (value &amp; BothPrices) != 0 catches either one.
        /// </summary>
        BothPrices = BestBid | BestAsk,

        BestBidVolume = 4,
        BestAskVolume = 8,
        BothVolumes = BestBidVolume | BestAskVolume,

        TradedVolume = 16,

        OrdersPosition = 32,

        WorkingOrdersState = 64,

        #region Other names of the same bits

        /// <summary>
        /// These names reuse existing bits and add none, so ToString may print either name for a
        /// value.
        /// </summary>
        BidPrice = BestBid,
        BidPriceChanged = BestBid,
        AskPrice = BestAsk,
        AskPriceChanged = BestAsk,
        BidAskPrice = BothPrices,
        PriceChanged = BothPrices,
        BidVolume = BestBidVolume,
        BidVolumeChanged = BestBidVolume,
        AskVolume = BestAskVolume,
        AskVolumeChanged = BestAskVolume,
        TradedVolumeChanged = TradedVolume,
        OrdersPositionChanged = OrdersPosition,
        WorkingOrderChanged = WorkingOrdersState,
        WorkingOrderStates = WorkingOrdersState,

        #endregion
    }
}
