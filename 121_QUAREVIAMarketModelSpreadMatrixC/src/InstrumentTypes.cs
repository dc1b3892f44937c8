using System;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    /// <summary>
    /// Values overlap in their low bits, so compare them with equality rather than HasFlag.
    /// Future, Option (and FutureOption) and MixedSpread name the same values as Electronic, Pit
    /// and Mixed.
    /// </summary>
    [Flags]
    public enum InstrumentTypes : byte
    {
        Electronic = 0x1F,
        Pit = 0x2F,
        PitSpread = 0x4F,
        Mixed = 0x3F,
        Native = 0x01,
        Commodity = 0x02,
        CommoditySpread = 0x03,
        Carry = 0x04,
        FuturesCarry = 0x05,
        DataBcMeSpread = 0x06,
        EurodollarMyleSpread = 0x07,
        LocalSpreadFromMarket = 0x08,
        SyntheticSpread = 0x09,
        AllDualLegs = 0x0A,
        Future = Electronic,
        Option = Pit,
        FutureOption = Pit,
        MixedSpread = Mixed
    }
}
