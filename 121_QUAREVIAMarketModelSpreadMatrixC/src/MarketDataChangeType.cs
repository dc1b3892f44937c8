using System;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    /// <summary>
    /// Bit values, so one change can combine several kinds, for example BothPrices | TradedVolume =
    /// 19.
    /// </summary>
    [Flags]
    public enum MarketDataChangeType
    {
        None = 0,
        BestBid = 1,
        BestAsk = 2,
        /// <summary>
        /// Equals 3.
        /// </summary>
        BothPrices = BestBid | BestAsk,

        BestBidVolume = 4,
        BestAskVolume = 8,
        /// <summary>
        /// Equals 12.
        /// </summary>
        BothVolumes = BestBidVolume | BestAskVolume,

        TradedVolume = 16,

        OrdersPosition = 32,

        WorkingOrdersState = 64,
    }
}
