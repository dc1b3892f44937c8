using System;

namespace QUAREVIA.Market.Domain.Metadata.Protocol.Enums
{
    /// <summary>
    /// The kinds of metadata a response is to carry besides the requested items.
    /// </summary>
    [Flags]
    public enum ReturnMetadataFor
    {
        /// <summary>No metadata besides the requested items.</summary>
        None = 0,
        /// <summary>Instruments.</summary>
        Instrument = 0x1,
        /// <summary>Commodities.</summary>
        Commodity = 0x2,
        /// <summary>Symbol prefixes.</summary>
        Prefix = 0x4,
        /// <summary>Currencies.</summary>
        Currency = 0x8,
        /// <summary>Exchanges.</summary>
        Exchange = 0x10,
        /// <summary>Countries.</summary>
        Country = 0x20,
        /// <summary>Gateways.</summary>
        Gateway = 0x40,
        /// <summary>Calendars.</summary>
        Calendar = 0x80,
        /// <summary>Pits.</summary>
        Pit = 0x100,
        /// <summary>Cabinets.</summary>
        Cabinet = 0x200,
        /// <summary>Liquidity bands.</summary>
        LiquidityBand = 0x400,
        /// <summary>References to exchanges.</summary>
        EchangeReferences = 0x800,
        /// <summary>The data types each exchange supports.</summary>
        SupportedData = 0x1000,
        /// <summary>References to instrument categories.</summary>
        InstrumentCategoryReferences = 0x2000,
        /// <summary>References to sessions.</summary>
        SessionReferences = 0x4000,
        /// <summary>Display symbols of underlying instruments.</summary>
        UnderlyingDisplaySymbol = 0x8000,
        /// <summary>Last markets.</summary>
        LAST_MARKET = 0x10000,
        /// <summary>Expirations.</summary>
        EXPIRATIONS = 0x20000,

        /// <summary>Same as <see cref="Instrument"/>.</summary>
        SYMBOL = Instrument,
        /// <summary>Same as <see cref="Prefix"/>.</summary>
        SymbolPrefix = Prefix,
        /// <summary>Same as <see cref="Prefix"/>.</summary>
        SYMBOL_PREFIX = Prefix,
    }
}
