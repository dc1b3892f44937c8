/*
 * Predefined sets of column types that callers test a single column type against with Match. Each
 * static filter is built once from a list of ColumnType values, except TradingValueColumnFilter,
 * which is built by merging other filters. A filter's list is private and is only read after
 * construction, by Match and by the merging constructor, so its contents never change. Matching is
 * a linear scan over that list.
 */
using System.Collections.Generic;
using QUAREVIA.Monitor.Domain.Data;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    /// <summary>
    /// Stores column types filter.
    /// </summary>
    public sealed class ColumnTypeFilter
    {
        /// <summary>
        /// Matches both plain and condition indicator columns; ConditionColumnFilter and
        /// OutputColumnFilter below each match only one of the two.
        /// </summary>
        public static readonly ColumnTypeFilter IndicatorColumnFilter = new ColumnTypeFilter(
            ColumnType.Indicator,
            ColumnType.ConditionIndicator);

        public static readonly ColumnTypeFilter ConditionColumnFilter = new ColumnTypeFilter(
            ColumnType.ConditionIndicator);

        public static readonly ColumnTypeFilter OutputColumnFilter = new ColumnTypeFilter(
            ColumnType.Indicator);

        public static readonly ColumnTypeFilter LabelColumnFilter = new ColumnTypeFilter(
            ColumnType.Label);

        public static readonly ColumnTypeFilter SymbolColumnFilter = new ColumnTypeFilter(
             ColumnType.Symbol,
             ColumnType.LoadStatus
             );

        public static readonly ColumnTypeFilter UserValueColumnFilter = new ColumnTypeFilter(
            ColumnType.UserValue);

        /// <summary>
        /// Covers the symbol, load status, indicator, condition indicator, label and row types, so
        /// it matches anything SymbolColumnFilter, IndicatorColumnFilter or LabelColumnFilter
        /// matches.
        /// </summary>
        public static readonly ColumnTypeFilter MandatoryColumnFilter = new ColumnTypeFilter(
            ColumnType.Symbol,
            ColumnType.LoadStatus,
            ColumnType.Indicator,
            ColumnType.ConditionIndicator,
            ColumnType.Label,
            ColumnType.Row);

        /// <summary>
        /// The ColumnType[] constructor keeps values as given, so SettlementPrice stays in the list
        /// twice; Match returns on the first equal entry, so a repeat does not change its result.
        /// </summary>
        public static readonly ColumnTypeFilter TradingColumnFilter = new ColumnTypeFilter(
            ColumnType.SettlementPrice,
            ColumnType.LastPrice,
            ColumnType.LotDescription,
            ColumnType.NetPosition,
            ColumnType.RealizedPnL,
            ColumnType.SettlementPrice,
            ColumnType.TradingBidAsk,
            ColumnType.TradingDecimal,
            ColumnType.TradingVolume,
            ColumnType.TradingDecimalColumn,
            ColumnType.TradingQuantity,
            ColumnType.TradingAveragePositionStopPercent,
            ColumnType.TradingAveragePositionStopTicks,
            ColumnType.TradingAveragePositionProfitPercent,
            ColumnType.TradingAveragePositionProfitTicks,
            ColumnType.TradingFlattenPosition,
            ColumnType.TradingWorkingEntryBuyOrders,
            ColumnType.TradingWorkingEntrySellOrders,
            ColumnType.TradingPositionsCount,
            ColumnType.TradingCancelAllOrders,
            ColumnType.TradingReversePosition,
            ColumnType.TradingSpin,
            ColumnType.BuyButton,
            ColumnType.SellButton,
            ColumnType.WorkingBelowMarketOrders,
            ColumnType.WorkingAboveMarketOrders,
            ColumnType.Ask,
            ColumnType.AskSize);

        /// <summary>
        /// Static fields initialize in textual order, so TradingColumnFilter must stay declared
        /// above this one, or the merging constructor would read _columnTypes from a null filter
        /// and throw. BuyButton and SellButton are already in TradingColumnFilter, so the merge
        /// skips them and the result matches the same types, with SettlementPrice kept once.
        /// </summary>
        public static readonly ColumnTypeFilter TradingValueColumnFilter = new ColumnTypeFilter(
            TradingColumnFilter,
            new ColumnTypeFilter(ColumnType.BuyButton, ColumnType.SellButton));

        public static readonly ColumnTypeFilter PriceColumnFilter = new ColumnTypeFilter(
            ColumnType.Bid,
            ColumnType.Ask);

        public static readonly ColumnTypeFilter VolumeColumnFilter = new ColumnTypeFilter(
            ColumnType.BidSize,
            ColumnType.AskSize);

        public static readonly ColumnTypeFilter OrderPlaceInQueueColumnFilter = new ColumnTypeFilter(
            ColumnType.BidOrderPlaceInQueue,
            ColumnType.AskOrderPlaceInQueue);

        /// <summary>
        /// This filter and the two below hold only TradingControl, so all three match exactly the
        /// same column type while being separate instances.
        /// </summary>
        public static readonly ColumnTypeFilter TradingControlColumnFilter = new ColumnTypeFilter(
            ColumnType.TradingControl);

        public static readonly ColumnTypeFilter TradingDefaultOrderButtonColumnFilter = new ColumnTypeFilter(
            ColumnType.TradingControl);

        public static readonly ColumnTypeFilter TradingMarketOrderButtonColumnFilter = new ColumnTypeFilter(
            ColumnType.TradingControl);

        public static readonly ColumnTypeFilter RfqButtonColumnFilter = new ColumnTypeFilter(
            ColumnType.TradingSide);

        /// <summary>
        /// Holds the same two types as TradingButtonColumnFilter; BuyButtonColumnFilter and
        /// SellButtonColumnFilter each match one side.
        /// </summary>
        public static readonly ColumnTypeFilter BuySellButtonColumnFilter = new ColumnTypeFilter(
            ColumnType.BuyButton,
            ColumnType.SellButton);

        public static readonly ColumnTypeFilter TradingButtonColumnFilter = new ColumnTypeFilter(
            ColumnType.BuyButton,
            ColumnType.SellButton);

        public static readonly ColumnTypeFilter BuyButtonColumnFilter = new ColumnTypeFilter(
            ColumnType.BuyButton);

        public static readonly ColumnTypeFilter SellButtonColumnFilter = new ColumnTypeFilter(
            ColumnType.SellButton);

        /// <summary>
        /// Also includes TradingControl, so a TradingControl column passes this filter as well as
        /// the three TradingControl-only filters.
        /// </summary>
        public static readonly ColumnTypeFilter TradingSpinColumnFilter = new ColumnTypeFilter(
            ColumnType.BuySpin,
            ColumnType.SellSpin,
            ColumnType.TradingControl);

        public static readonly ColumnTypeFilter OrderSpeculationButtonColumnFilter = new ColumnTypeFilter(
            ColumnType.OrderSpeculationButton);

        public static readonly ColumnTypeFilter OrderFillEffectColumnFilter = new ColumnTypeFilter(
            ColumnType.BuyFill,
            ColumnType.SellFill);

        public static readonly ColumnTypeFilter WorkingOrdersColumnFilter = new ColumnTypeFilter(
            ColumnType.WorkingBuyOrder,
            ColumnType.WorkingSellOrder,
            ColumnType.WorkingOrder);

        public static readonly ColumnTypeFilter WorkingBelowMarketOrdersColumnFilter = new ColumnTypeFilter(
            ColumnType.WorkingBuyBelowMarketOrder,
            ColumnType.WorkingSellBelowMarketOrder,
            ColumnType.WorkingBelowMarketOrder);

        public static readonly ColumnTypeFilter WorkingAboveMarketOrdersColumnFilter = new ColumnTypeFilter(
            ColumnType.WorkingBuyAboveMarketOrder,
            ColumnType.WorkingSellAboveMarketOrder,
            ColumnType.WorkingAboveMarketOrder);

        /// <summary>
        /// Combines long, short and net position, Pending, and every type listed in the three
        /// working-order filters above, plus their matching order-size types.
        /// </summary>
        public static readonly ColumnTypeFilter PositionColumnFilter = new ColumnTypeFilter(
            ColumnType.LongPosition,
            ColumnType.ShortPosition,
            ColumnType.NetPosition,
            ColumnType.Pending,
            ColumnType.WorkingBuyOrder,
            ColumnType.WorkingSellOrder,
            ColumnType.WorkingOrder,
            ColumnType.WorkingBuyBelowMarketOrder,
            ColumnType.WorkingSellBelowMarketOrder,
            ColumnType.WorkingBelowMarketOrder,
            ColumnType.WorkingBuyAboveMarketOrder,
            ColumnType.WorkingSellAboveMarketOrder,
            ColumnType.WorkingAboveMarketOrder,
            ColumnType.WorkingBuyOrderSize,
            ColumnType.WorkingSellOrderSize,
            ColumnType.WorkingOrderSize,
            ColumnType.WorkingBuyBelowMarketOrderSize,
            ColumnType.WorkingSellBelowMarketOrderSize,
            ColumnType.WorkingBelowMarketOrderSize,
            ColumnType.WorkingBuyAboveMarketOrderSize,
            ColumnType.WorkingSellAboveMarketOrderSize,
            ColumnType.WorkingAboveMarketOrderSize);

        /// <summary>
        /// Always a List&lt;ColumnType&gt; built by one of the constructors.
        /// </summary>
        private readonly IEnumerable<ColumnType> _columnTypes;

        /// <summary>
        /// Copies the values into a new list in the given order, keeping repeats; an empty array
        /// gives a filter that matches nothing.
        /// </summary>
        public ColumnTypeFilter(params ColumnType[] columnTypes)
        {
            _columnTypes = new List<ColumnType>(columnTypes);
        }

        /// <summary>
        /// Merges the types of every given filter in first-seen order, skipping types already
        /// added; merging {Bid, Ask} with {Ask, AskSize} gives {Bid, Ask, AskSize}.
        /// </summary>
        public ColumnTypeFilter(params ColumnTypeFilter[] columnTypeFilters)
        {
            var columnTypesList = new List<ColumnType>();
            foreach (var columnTypeFilter in columnTypeFilters)
            {
                foreach (var columnType in columnTypeFilter._columnTypes)
                {
                    if (!columnTypesList.Contains(columnType))
                        columnTypesList.Add(columnType);
                }
            }
            _columnTypes = columnTypesList;
        }

        /// <summary>
        /// Returns true on the first entry equal to columnType, and false after scanning the whole
        /// list without a match.
        /// </summary>
        public bool Match(ColumnType columnType)
        {
            foreach (var ct in _columnTypes)
            {
                if (ct == columnType)
                    return true;
            }
            return false;
        }
    }
}
