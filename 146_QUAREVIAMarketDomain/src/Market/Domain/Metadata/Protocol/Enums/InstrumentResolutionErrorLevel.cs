namespace QUAREVIA.Market.Domain.Metadata.Protocol.Enums
{
    /// <summary>
    /// Outcome of the resolution of one symbol.
    /// </summary>
    public enum InstrumentResolutionErrorLevel
    {
        /// <summary>The symbol is resolved.</summary>
        None = 0,
        /// <summary>No instrument has this symbol.</summary>
        InvalidSymbol,
    }
}
