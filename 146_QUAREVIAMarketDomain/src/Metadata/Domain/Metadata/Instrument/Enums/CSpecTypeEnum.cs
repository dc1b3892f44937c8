using System;

namespace QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums
{
    /// <summary>
    /// Bits of the contract specification types an exchange supports, as the native client reads
    /// them from an exchange's type mask.
    /// </summary>
    [Flags]
    public enum CSpecTypeEnum
    {
        /// <summary>Futures.</summary>
        CST_FUTURE = 0x1,
        /// <summary>Spreads.</summary>
        CST_SPREAD = 0x2,
        /// <summary>Packs.</summary>
        CST_PACK = 0x4,
        /// <summary>Calendar spreads.</summary>
        CST_CALENDAR = 0x8,
        /// <summary>Options.</summary>
        CST_OPTION = 0x10,
        /// <summary>Option strategies.</summary>
        CST_OPTION_STRATEGY = 0x20,
        /// <summary>Cash.</summary>
        CST_CASH = 0x40,
    }
}
