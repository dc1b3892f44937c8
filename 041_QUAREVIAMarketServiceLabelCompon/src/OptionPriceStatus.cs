/*
 * Bit flags for option price status; each member is a distinct single bit, so the values combine
 * with bitwise OR.
 */
using System;

namespace QUAREVIA.Market.Service.LabelComponents
{
    [Flags]
    internal enum OptionPriceStatus
    {
        Old = 0x200,
        Stale = 0x400,
        Yesterday = 0x1000,
        NetUp = 0x2000,
        NetDown = 0x4000,
        NetEven = 0x8000,
        FastMarket = 0x10000
    }
}
