namespace QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums
{
    /// <summary>
    /// Contract specification type of an instrument: what kind of contract it is.
    /// </summary>
    public enum CSpecType
    {
        /// <summary>Not known; in a request, any type.</summary>
        Undefined = 0,
        /// <summary>Futures.</summary>
        Futures,
        /// <summary>Options.</summary>
        Option,
        /// <summary>Cash.</summary>
        Cash,
        /// <summary>Currencies.</summary>
        Currency,
        /// <summary>Indices.</summary>
        Index,
        /// <summary>Stocks.</summary>
        Stock,
        /// <summary>Fixed income.</summary>
        FixedIncome,
        /// <summary>Reports.</summary>
        Report,

        /// <summary>Same as <see cref="Undefined"/>: any instrument type.</summary>
        CST_ANY_INSTRUMENT = Undefined,
    }
}
