namespace QUAREVIA.Market.Domain.Metadata.Instrument
{
    /// <summary>
    /// Kind of an instrument in the instrument tree.
    /// </summary>
    public enum InstrumentType : byte
    {
        /// <summary>Any other instrument (cash, stock, index, ...).</summary>
        Other = 0,
        /// <summary>A futures contract.</summary>
        Futures,
        /// <summary>An option.</summary>
        Options,
        /// <summary>A futures strategy (spread).</summary>
        Strategy,
        /// <summary>A continuous contract.</summary>
        CONTINUOUS,
        /// <summary>An option strategy.</summary>
        OPTION_SPREAD,

        /// <summary>Same as <see cref="Futures"/>.</summary>
        FUTURE = Futures,
        /// <summary>Same as <see cref="Options"/>.</summary>
        OPTIONS = Options,
        /// <summary>Same as <see cref="Strategy"/>.</summary>
        SPREAD = Strategy,
    }
}
