using System;

namespace QUAREVIA.Market.Domain.Metadata.Instrument
{
    /// <summary>
    /// The kinds of instruments an instrument list holds, as the native client passes them (a
    /// byte of flags).
    /// </summary>
    [Flags]
    public enum InstrumentListType : byte
    {
        /// <summary>Futures.</summary>
        Futures = 0x1,
        /// <summary>Futures spreads.</summary>
        FutureCombinations = 0x2,
        /// <summary>Continuous contracts.</summary>
        ContinuousContracts = 0x4,
        /// <summary>Options.</summary>
        Options = 0x8,
        /// <summary>Option strategies.</summary>
        OptionCombinations = 0x10,
        /// <summary>Combinations traded on the exchange as such.</summary>
        ExchangeTradedCombinations = 0x20,
    }
}
