using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider
{
    /// <summary>
    /// Represents immutable data class holding market data to use in trading components.
    /// </summary>
    public sealed class MarketData
    {
        /// <summary>
        /// The empty instance has every price and volume null and the session marked closed. So
        /// IsBidOrAskAvailable is false, GetOriginPrice and GetBestPrice return null, and
        /// GetMarketPrice returns 0.
        /// </summary>
        private static readonly MarketData _emptyMarketData = new MarketData(null, null, null, null, null, null, null, null, null, null, null, true);

        /// <summary>
        /// Represents created empty MarketData instance.
        /// </summary>
        public static MarketData Empty
        {
            // Always the same shared instance, so AreEqual(Empty, Empty) returns true on the
            // reference check alone.
            get { return _emptyMarketData; }
        }

        /// <summary>
        /// Gets current ask price.
        /// </summary>
        public double? AskPrice { get; private set; }

        /// <summary>
        /// Gets current bid price.
        /// </summary>
        public double? BidPrice { get; private set; }

        /// <summary>
        /// Gets current last trade price.
        /// </summary>
        public double? LastTrade { get; private set; }

        /// <summary>
        /// Gets current settlement value.
        /// </summary>
        public double? Settlement { get; private set; }

        /// <summary>
        /// Gets current last trade or today settlement value.
        /// </summary>
        public double? LastTradeOrTodaySettlement { get; private set; }

        /// <summary>
        /// Gets current yesterday settlement value.
        /// </summary>
        public double? YesterdaySettlement { get; private set; }

        /// <summary>
        /// Gets the estimate price at which the opening trade will execute.
        /// If the value available it means that executions are not yet available
        /// but the DOM will be populated shortly.
        /// </summary>
        public double? IndicativeOpenPrice { get; private set; }

        /// <summary>
        /// Gets the volume of last ask.
        /// </summary>
        public decimal? LastAskVolume { get; private set; }

        /// <summary>
        /// Gets the volume of last bid.
        /// </summary>
        public decimal? LastBidVolume { get; private set; }

        /// <summary>
        /// Gets the volume of last trade.
        /// </summary>
        public decimal? LastTradeVolume { get; private set; }

        /// <summary>
        /// Gets the volume of last trade or olume of settlement.
        /// </summary>
        public decimal? LastTradeOrSettlementVolume { get; private set; }

        /// <summary>
        /// Gets value indicating whether session is closed.
        /// </summary>
        public bool IsSessionClosed { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:MarketData" />.
        /// </summary>
        /// <param name="askPrice">Ask price</param>
        /// <param name="bidPrice">Bid price</param>
        /// <param name="lastTrade">Last trade price</param>
        /// <param name="settlement">Settlement value</param>
        /// <param name="lastTradeOrTodaySettlement">Last trade or today settlement value</param>
        /// <param name="yesterdaySettlement">Yesterday settlement value</param>
        /// <param name="indicativeOpenPrice">Indicative open price value</param>
        /// <param name="lastAskVolume">Last ask volume</param>
        /// <param name="lastBidVolume">Last bid volume</param>
        /// <param name="lastTradeVolume">Last trade volume</param>
        /// <param name="lastTradeOrSettlementVolume">Last trade or settlement volume</param>
        /// <param name="isSessionClosed">Session status</param>
        public MarketData(double? askPrice, double? bidPrice, double? lastTrade = null, double? settlement = null,
            double? lastTradeOrTodaySettlement = null, double? yesterdaySettlement = null, double? indicativeOpenPrice = null,
            decimal? lastAskVolume = null, decimal? lastBidVolume = null, decimal? lastTradeVolume = null, decimal? lastTradeOrSettlementVolume = null,
            bool isSessionClosed = false)
        {
            // Values are stored as given, with no range or NaN checks; a missing price stays null
            // rather than 0.
            AskPrice = askPrice;
            BidPrice = bidPrice;
            LastTrade = lastTrade;
            Settlement = settlement;
            LastTradeOrTodaySettlement = lastTradeOrTodaySettlement;
            YesterdaySettlement = yesterdaySettlement;
            IndicativeOpenPrice = indicativeOpenPrice;
            LastAskVolume = lastAskVolume;
            LastBidVolume = lastBidVolume;
            LastTradeVolume = lastTradeVolume;
            LastTradeOrSettlementVolume = lastTradeOrSettlementVolume;
            IsSessionClosed = isSessionClosed;
        }

        /// <summary>
        /// Indicates if bid or ask prices are available.
        /// </summary>
        public bool IsBidOrAskAvailable
        {
            // A one-sided book counts: a bid alone, or an ask alone, makes this true.
            get { return BidPrice.HasValue || AskPrice.HasValue; }
        }

        /// <summary>
        /// Gets the origin price by price type: bid, ask, last trade or settlement.
        /// </summary>
        /// <param name="priceType">Price type.</param>
        /// <returns>The origin price by price type.</returns>
        public double? GetOriginPrice(PriceType priceType)
        {
            // Fallback order is the requested side, then the opposite side, then last trade or
            // settlement.
            switch (priceType)
            {
                case PriceType.Ask:
                    // The best ask price or best bid price or last trade or settlement.
                    if (AskPrice != null)
                    {
                        return AskPrice;
                    }
                    // With only a bid present, an Ask request gets the bid price, not a trade or
                    // settlement price.
                    if (BidPrice != null)
                    {
                        return BidPrice;
                    }
                    // Leaving the switch by break, not return, sends both known sides on to
                    // GetLastTradeOrSettlement when neither quote exists.
                    break;

                case PriceType.Bid:
                    // The best bid price or best ask price or last trade or settlement.
                    if (BidPrice != null)
                    {
                        return BidPrice;
                    }
                    if (AskPrice != null)
                    {
                        return AskPrice;
                    }
                    break;

                // Unknown and any other value are logged and get null, with no trade or settlement
                // fallback.
                default:
                    Log.Error("[MarketData.GetOriginPrice] Unexpected price type: {0}.", priceType);
                    return null;
            }

            return GetLastTradeOrSettlement();
        }

        /// <summary>
        /// Gets the best price by price type: bid, ask, or null.
        /// </summary>
        /// <param name="priceType">Price type.</param>
        /// <returns>The best price by price type.</returns>
        public double? GetBestPrice(PriceType priceType)
        {
            // Unknown is rejected before the availability check, so it is logged even when there
            // are no quotes.
            if (priceType == PriceType.Unknown)
            {
                Log.Error("[MarketData.GetBestPrice] Unexpected price type: {0}.", priceType);
                return null;
            }

            // Unlike GetOriginPrice, there is no fallback here; without any quote the result is
            // null even if a trade or settlement exists.
            if (!IsBidOrAskAvailable)
            {
                return null;
            }

            switch (priceType)
            {
                case PriceType.Ask:
                    // May still be null when only the bid side is quoted.
                    return AskPrice;

                case PriceType.Bid:
                    return BidPrice;

                default:
                    Log.Error("[MarketData.GetBestPrice] Unexpected price type: {0}.", priceType);
                    return null;
            }
        }

        /// <summary>
        /// Gets the best price volume by price type: bid, ask, or null.
        /// </summary>
        /// <param name="priceType">Price type.</param>
        /// <returns>The best price volume by price type.</returns>
        public decimal? GetBestPriceVolume(PriceType priceType)
        {
            if (priceType == PriceType.Unknown)
            {
                Log.Error("[MarketData.GetBestPriceVolume] Unexpected price type: {0}.", priceType);
                return null;
            }

            // Volumes are hidden whenever neither price side exists, even if a volume value is
            // stored.
            if (!IsBidOrAskAvailable)
            {
                return null;
            }

            switch (priceType)
            {
                case PriceType.Ask:
                    // Returned as stored, even when AskPrice itself is null but a bid is present.
                    return LastAskVolume;

                case PriceType.Bid:
                    return LastBidVolume;

                default:
                    Log.Error("[MarketData.GetBestPriceVolume] Unexpected price type: {0}.", priceType);
                    return null;
            }
        }

        /// <summary>
        /// Gets the market price.
        /// </summary>
        /// <returns>The market price.</returns>
        public double? GetMarketPrice()
        {
            // The indicative open price is used only while the session is closed; during an open
            // session it is ignored.
            if (IndicativeOpenPrice != null && IsSessionClosed)
            {
                return IndicativeOpenPrice.Value;
            }

            // With both sides quoted the mid is used, e.g. bid 99.5 and ask 100.5 give 100.0.
            if (AskPrice != null && BidPrice != null)
            {
                // The average bid and ask prices.
                return (BidPrice.Value + AskPrice.Value)/2.0;
            }

            // With one side quoted, the last trade is averaged with it, e.g. bid 99 and last trade
            // 100 give 99.5.
            if (LastTrade != null)
            {
                if (BidPrice != null)
                {
                    // The average of last trade and bid prices.
                    return (LastTrade.Value + BidPrice.Value)/2.0;
                }

                if (AskPrice != null)
                {
                    // The average of last trade and ask prices.
                    return (LastTrade.Value + AskPrice.Value)/2.0;
                }

                // Last trade value.
                return LastTrade.Value;
            }

            // Reached only when there is no last trade, so a one-sided quote is returned
            // unchanged.
            if (BidPrice != null)
            {
                return BidPrice.Value;
            }

            if (AskPrice != null)
            {
                return AskPrice.Value;
            }

            // LastTrade is null here, so this yields today's settlement or yesterday's settlement;
            // the Settlement property is never consulted.
            double? lastTradeOrSettlement = GetLastTradeOrSettlement();
            if (lastTradeOrSettlement != null)
            {
                // Last trade or settlement value.
                return lastTradeOrSettlement.Value;
            }

            // The return type is nullable, but this method never returns null; with no data at all
            // it returns 0.
            return 0D;
        }

        /// <summary>
        /// Gets the last trade or settlement value.
        /// </summary>
        /// <returns>The last trade or settlement value.</returns>
        public double? GetLastTradeOrSettlement()
        {
            // Priority is last trade, then last trade or today settlement, then yesterday
            // settlement; Settlement takes no part.
            if (LastTrade != null)
            {
                // Last trade value.
                return LastTrade;
            }

            if (LastTradeOrTodaySettlement != null)
            {
                // Last trade or today settlement value.
                return LastTradeOrTodaySettlement;
            }

            if (YesterdaySettlement != null)
            {
                // Yesterday settlement value.
                return YesterdaySettlement;
            }

            return null;
        }

        /// <summary>
        /// Compares two given <see cref="MarketData" /> instances and returns a value indicating whether they are equal.
        /// </summary>
        /// <param name="first">The first instance.</param>
        /// <param name="second">The second instance.</param>
        /// <returns>True if compared instances are equal; otherwise, false.</returns>
        public static bool AreEqual(MarketData first, MarketData second)
        {
            // Also covers both arguments being null, which counts as equal.
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            // A single null argument gives false. Nullable decimals equal when both are null, and
            // differ when only one is null. IsSessionClosed is not compared, so snapshots that
            // differ only in session state are equal.
            return first != null && second != null
                   && DoubleUtility.Compare(first.AskPrice, second.AskPrice) == 0
                   && DoubleUtility.Compare(first.BidPrice, second.BidPrice) == 0
                   && first.LastAskVolume == second.LastAskVolume
                   && first.LastBidVolume == second.LastBidVolume
                   && DoubleUtility.Compare(first.LastTrade, second.LastTrade) == 0
                   && first.LastTradeVolume == second.LastTradeVolume
                   && DoubleUtility.Compare(first.Settlement, second.Settlement) == 0
                   && DoubleUtility.Compare(first.LastTradeOrTodaySettlement, second.LastTradeOrTodaySettlement) == 0
                   && DoubleUtility.Compare(first.YesterdaySettlement, second.YesterdaySettlement) == 0
                   && first.LastTradeOrSettlementVolume == second.LastTradeOrSettlementVolume
                   && DoubleUtility.Compare(first.IndicativeOpenPrice, second.IndicativeOpenPrice) == 0;
        }
    }
}
