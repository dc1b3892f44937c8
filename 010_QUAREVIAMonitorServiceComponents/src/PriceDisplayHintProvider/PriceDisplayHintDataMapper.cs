/*
 * Turns one row of real-time label data into a PriceDisplayHint and decides which labels that row
 * holds. GetLabels builds the column list from the quote mode, the no-trade-quotes flag, the
 * high/low mode and the aggressor flag, and Create reads the row by fixed positions that assume
 * exactly that list. Both must therefore come from the same constructor settings;
 * PriceDisplayHintObserver ensures this by asking the mapper it subscribes with for its labels.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.Components.PriceDisplayHintProvider
{
    /// <summary>
    /// Settings are fixed at construction, so a change of mode needs a new mapper and a new
    /// subscription.
    /// </summary>
    public sealed class PriceDisplayHintDataMapper : EquatableType, IDataMapper<PriceDisplayHint>
    {
        /// <summary>
        /// Sales condition codes marking the aggressor side. getAggressiveTradeSide matches on them.
        /// </summary>
        private const int SALES_CONDITION_BUY_SIDE_AGGRESSOR = 21;
        private const int SALES_CONDITION_SELL_SIDE_AGGRESSOR = 22;

        /// <summary>
        /// Columns 0 to 3 in quote mode; Create reads them as net change, BATE byte, new-high flag
        /// and new-low flag, so the order must not change.
        /// </summary>
        private static readonly string[] QuoteModeLabels = new string[]
        {
         "NetChange",
         "BATE",
         "RecentHighForDay",
         "RecentLowForDay"
        };

        /// <summary>
        /// Same four positions in trade mode; only column 0 differs, and Create treats it exactly
        /// like the quote-mode net change.
        /// </summary>
        private static readonly string[] TradeModeLabels = new string[]
        {
         "NetLastTradeToday",
         "BATE",
         "RecentHighForDay",
         "RecentLowForDay"
        };

        /// <summary>
        /// Columns 4 and 5, read by Create as High then Low; the session pair below takes the same
        /// positions.
        /// </summary>
        private static readonly string[] DayModeLabels = new string[]
        {
         "HIgh",
         "LOw"
        };

        private static readonly string[] _sessionModeLabels = new string[]
        {
         "T_High",
         "T_Low"
        };

        /// <summary>
        /// Always the last label, so it lands at index 6 after a high/low pair or at index 4
        /// without one.
        /// </summary>
        private static readonly string _lastTradeSalesConditionCode = "LastTradeSalesConditionCode";

        private readonly HighLowMode _highLowMode;
        private readonly QuoteMode _quoteMode;
        private readonly bool _isAggressiveTradeSideRequired;
        /// <summary>
        /// When true, quote labels are used whatever the quote mode is.
        /// </summary>
        private readonly bool _hasNoTradeQuotes;

        public PriceDisplayHintDataMapper(HighLowMode highLowMode, QuoteMode quoteMode, bool isAggressiveTradeSideRequired, bool hasNoTradeQuotes)
        {
            _highLowMode = highLowMode;
            _quoteMode = quoteMode;
            _isAggressiveTradeSideRequired = isAggressiveTradeSideRequired;
            _hasNoTradeQuotes = hasNoTradeQuotes;
        }

        PriceDisplayHint IDataMapper<PriceDisplayHint>.Create(IDataRow dataRow)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(dataRow, "dataRow");
            PriceDisplayHint item = default(PriceDisplayHint);
            item.NetChangeType = PriceDisplayHintDataMapper.calculateNetChangeType(dataRow.AsNullableDouble(0));
            // Column 1 is read as a single byte, and Bate derives both the fast-market flag and
            // the trade change type from it.
            Bate bate = new Bate(dataRow.AsByte(1));
            item.IsFastMarket = bate.IsFastMarket();
            item.TradeChangeType = bate.CalculateTradeChangeType();
            short recentHighForDay = dataRow.AsInt16(2);
            short recentLowForDay = dataRow.AsInt16(3);
            // A non-zero high flag wins over the low flag; if both are zero TickRange keeps its
            // default value.
            if (recentHighForDay != 0)
            {
                item.TickRange = TickRange.NewHigh;
            }
            else if (recentLowForDay != 0)
            {
                item.TickRange = TickRange.NewLow;
            }

            // Columns 4 and 5 exist only when GetLabels added two high/low labels. This check
            // has to agree with None adding none.
            if (this._highLowMode != HighLowMode.None)
            {
                item.High = dataRow.AsNullableDouble(4);
                item.Low = dataRow.AsNullableDouble(5);
            }

            if (this._isAggressiveTradeSideRequired)
            {
                // E.g. Day mode adds HIgh and LOw at 4 and 5, so the sales condition code is at 6;
                // in None mode it moves up to 4.
                int dataIndex = this._highLowMode != HighLowMode.None ? 6 : 4;
                int? lastTradeSalesConditionCode = dataRow.AsNullableInt32(dataIndex);
                item.AggressiveTradeSide = getAggressiveTradeSide(lastTradeSalesConditionCode);
            }
            return item;
        }

        public PriceDisplayHint Empty => PriceDisplayHint.Empty;

        public IList<string> GetLabels()
        {
            List<string> list = new List<string>();
            // For a symbol with no trade quotes the quote labels are used even in trade mode.
            if (_quoteMode == QuoteMode.Quote || _hasNoTradeQuotes)
            {
                list.AddRange(QuoteModeLabels);
            }
            else
            {
                list.AddRange(TradeModeLabels);
            }
            list.AddRange(getHighLowModeLabels());
            if (_isAggressiveTradeSideRequired)
            {
                list.Add(_lastTradeSalesConditionCode);
            }
            return list;
        }

        /// <summary>
        /// None contributes no columns; any mode not listed fails the Verify check.
        /// </summary>
        private IEnumerable<string> getHighLowModeLabels()
        {
            switch (_highLowMode)
            {
                case HighLowMode.None:
                    return new List<string>();
                case HighLowMode.Day:
                    return DayModeLabels;
                case HighLowMode.Session:
                    return _sessionModeLabels;
            }
            QUAREVIAUtils.Verify(false, "Provided high low mode {0} is not supported.", _highLowMode);
            return null;
        }

        private static TradeSide getAggressiveTradeSide(int? lastTradeSalesConditionCode)
        {
            // A null code means no sales condition was received. It maps to Undefined, and so
            // does any code other than 21 or 22.
            if (!lastTradeSalesConditionCode.HasValue)
            {
                return TradeSide.Undefined;
            }
            if (lastTradeSalesConditionCode.HasValue)
            {
                switch (lastTradeSalesConditionCode.GetValueOrDefault())
                {
                    case SALES_CONDITION_BUY_SIDE_AGGRESSOR:
                        return TradeSide.Buy;
                    case SALES_CONDITION_SELL_SIDE_AGGRESSOR:
                        return TradeSide.Sell;
                }
            }
            return TradeSide.Undefined;
        }

        /// <summary>
        /// A null net change gives None; otherwise the sign decides. NaN compares false in
        /// both tests, so it falls through to Flat, like 0.0.
        /// </summary>
        private static NetChangeType calculateNetChangeType(double? netChange)
        {
            if (!netChange.HasValue)
            {
                return NetChangeType.None;
            }
            if (netChange < 0.0)
            {
                return NetChangeType.Negative;
            }
            if (netChange > 0.0)
            {
                return NetChangeType.Positive;
            }
            return NetChangeType.Flat;
        }

    }
}
