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
        OrderPlaceInQueue = 0x80000
    }
}
