using System;

namespace QUAREVIA.Metadata.Domain.Metadata.Instrument
{
    /// <summary>
    /// Contract specification types an exchange supports.
    /// </summary>
    [Flags]
    public enum SupportedCSpecType
    {
        /// <summary>None.</summary>
        None = 0,
        /// <summary>Futures.</summary>
        Futures = 0x1,
        /// <summary>Spreads.</summary>
        Spreads = 0x2,
        /// <summary>Packs.</summary>
        Packs = 0x4,
        /// <summary>Calendar spreads.</summary>
        Calendars = 0x8,
        /// <summary>Options.</summary>
        Options = 0x10,
        /// <summary>Option strategies.</summary>
        OptionStrategies = 0x20,
        /// <summary>Cash.</summary>
        Cash = 0x40,
    }
}
