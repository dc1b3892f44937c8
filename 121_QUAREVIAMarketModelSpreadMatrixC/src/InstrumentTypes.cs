using System;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    /// <summary>
    /// Values overlap in their low bits, so compare them with equality rather than HasFlag.
    /// </summary>
    [Flags]
    public enum InstrumentTypes : byte
    {
        Electronic = 0x1F,
        Pit = 0x2F,
        PitSpread = 0x4F,
        Mixed = 0x3F
    }
}
