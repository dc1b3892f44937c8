using System;

namespace QUAREVIA.Monitor.Domain.Data
{
    /// <summary>
    /// Bit flags, so several column kinds can be combined in one value. Unknown is 0, meaning no
    /// bits are set. The next new kind needs the next free power of two, 0x100000.
    /// </summary>
    [Flags]
    public enum ColumnType
    {
        Unknown = 0,
        Symbol = 0x1,
        Label = 0x2,
        Output = 0x4,
        Condition = 0x8,
        BuyMarketButton = 0x10,
        BuyButton = 0x20,
        SellMarketButton = 0x40,
        SellButton = 0x80,
        RfqButton = 0x100,
        TradingSpin = 0x200,
        TradingValue = 0x400,
        Position = 0x800,
        Price = 0x1000,
        Volume = 0x2000,
        WorkingBelowMarketOrders = 0x4000,
        WorkingAboveMarketOrders = 0x8000,
        OrderSpeculationTypeButton = 0x10000,
        OrderFillEffect = 0x20000,
        UserValue = 0x40000,
        OrderPlaceInQueue = 0x80000,
        // The portfolio monitor's column kinds (082's ColumnTypeFilter) are matched one by one,
        // never combined as bits.
        Group = 0x100000,
        Row = 0x100001,
        Indicator = 0x100002,
        ConditionIndicator = Condition,
        LoadStatus = 0x100004,
        TradingControl = 0x100005,
        BuySpin = 0x100006,
        SellSpin = 0x100007,
        OrderSpeculationButton = 0x100008,
        BuyFill = 0x100009,
        SellFill = 0x10000A,
        WorkingOrder = 0x10000B,
        WorkingBuyOrder = 0x10000C,
        WorkingSellOrder = 0x10000D,
        WorkingBelowMarketOrder = 0x10000E,
        WorkingBuyBelowMarketOrder = 0x10000F,
        WorkingSellBelowMarketOrder = 0x100010,
        WorkingAboveMarketOrder = 0x100011,
        WorkingBuyAboveMarketOrder = 0x100012,
        WorkingSellAboveMarketOrder = 0x100013,
        WorkingOrderSize = 0x100014,
        WorkingBuyOrderSize = 0x100015,
        WorkingSellOrderSize = 0x100016,
        WorkingBelowMarketOrderSize = 0x100017,
        WorkingBuyBelowMarketOrderSize = 0x100018,
        WorkingSellBelowMarketOrderSize = 0x100019,
        WorkingAboveMarketOrderSize = 0x10001A,
        WorkingBuyAboveMarketOrderSize = 0x10001B,
        WorkingSellAboveMarketOrderSize = 0x10001C,
        LongPosition = 0x10001D,
        ShortPosition = 0x10001E,
        NetPosition = 0x10001F,
        Pending = 0x100020,
        RealizedPnL = 0x100021,
        TradingSide = 0x100022,
        LotDescription = 0x100023,
        LastPrice = 0x100024,
        SettlementPrice = 0x100025,
        Bid = 0x100026,
        BidSize = 0x100027,
        Ask = 0x100028,
        AskSize = 0x100029,
        BidOrderPlaceInQueue = 0x10002A,
        AskOrderPlaceInQueue = 0x10002B,
        /// <summary>No column type; named so by 143's DataSourceTradingColumnManager.</summary>
        Undefined = Unknown,
        /// <summary>Indicator column of a boolean/numeric output; used by 143's DataSourceIndicatorColumnManager.</summary>
        BooleanIndicatorColumn = Condition,
        /// <summary>Indicator column of a boolean/numeric output; used by 143's DataSourceIndicatorColumnManager.</summary>
        NumericIndicatorColumn = Indicator,
        /// <summary>Trading column kind; used by 143's DataSourceTradingColumnManager.</summary>
        TradingAveragePositionProfitPercent = 0x10002E,
        /// <summary>Trading column kind; used by 143's DataSourceTradingColumnManager.</summary>
        TradingAveragePositionProfitTicks = 0x10002F,
        /// <summary>Trading column kind; used by 143's DataSourceTradingColumnManager.</summary>
        TradingAveragePositionStopPercent = 0x100030,
        /// <summary>Trading column kind; used by 143's DataSourceTradingColumnManager.</summary>
        TradingAveragePositionStopTicks = 0x100031,
        /// <summary>Trading column kind; used by 143's DataSourceTradingColumnManager.</summary>
        TradingBidAsk = 0x100032,
        /// <summary>Trading column kind; used by 143's DataSourceTradingColumnManager.</summary>
        TradingCancelAllOrders = 0x100033,
        /// <summary>Trading column kind; used by 143's DataSourceTradingColumnManager.</summary>
        TradingDecimal = 0x100034,
        /// <summary>Trading column kind; used by 143's DataSourceTradingColumnManager.</summary>
        TradingDecimalColumn = 0x100035,
        /// <summary>Trading column kind; used by 143's DataSourceTradingColumnManager.</summary>
        TradingFlattenPosition = 0x100036,
        /// <summary>Trading column kind; used by 143's DataSourceTradingColumnManager.</summary>
        TradingPositionsCount = 0x100037,
        /// <summary>Trading column kind; used by 143's DataSourceTradingColumnManager.</summary>
        TradingQuantity = 0x100038,
        /// <summary>Trading column kind; used by 143's DataSourceTradingColumnManager.</summary>
        TradingReversePosition = 0x100039,
        /// <summary>Trading column kind; used by 143's DataSourceTradingColumnManager.</summary>
        TradingVolume = 0x10003A,
        /// <summary>Trading column kind; used by 143's DataSourceTradingColumnManager.</summary>
        TradingWorkingEntryBuyOrders = 0x10003B,
        /// <summary>Trading column kind; used by 143's DataSourceTradingColumnManager.</summary>
        TradingWorkingEntrySellOrders = 0x10003C,
        /// <summary>Used by 054's preview for its Symbol column.</summary>
        SymbolFullNameOrSpecification = Symbol,
        /// <summary>Used by 054's preview for its buy and sell size columns.</summary>
        Size = TradingSpin,
        /// <summary>Used by 054's preview for its Sell button column.</summary>
        Sell = SellButton,
        /// <summary>Used by 054's preview for its Buy button column.</summary>
        Buy = BuyButton,
        /// <summary>Used by 054's preview for its working above market column.</summary>
        WorkingOrders = WorkingAboveMarketOrders,
        /// <summary>Used by 054's preview for its working below market column.</summary>
        WorkingOrdersBid = WorkingBelowMarketOrders
    }
}
