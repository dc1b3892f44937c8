using System;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    /// <summary>
    /// Values overlap in their low bits, so compare them with equality rather than HasFlag.
    /// Future, Option (and FutureOption) name the legs' and outrights' Electronic and Pit. A spread
    /// of electronic legs (DataBcMeSpread) is Electronic, of pit legs (EurodollarMyleSpread) only is
    /// PitSpread (SyntheticSpread), of both is Mixed (LocalSpreadFromMarket). Native and MixedSpread,
    /// the types that trade, name Electronic.
    /// </summary>
    [Flags]
    public enum InstrumentTypes : byte
    {
        Electronic = 0x1F,
        Pit = 0x2F,
        PitSpread = 0x4F,
        Mixed = 0x3F,
        Native = Electronic,
        Commodity = 0x02,
        CommoditySpread = 0x03,
        Carry = 0x04,
        FuturesCarry = 0x05,
        DataBcMeSpread = Electronic,
        EurodollarMyleSpread = Pit,
        LocalSpreadFromMarket = Mixed,
        SyntheticSpread = PitSpread,
        AllDualLegs = 0x0A,
        Future = Electronic,
        Option = Pit,
        FutureOption = Pit,
        MixedSpread = Electronic
    }
}
