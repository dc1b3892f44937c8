namespace QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums
{
    /// <summary>
    /// The level of metadata a metadata request lists.
    /// </summary>
    public enum MetadataType : byte
    {
        /// <summary>No items; only the metadata asked for by the request's return flags.</summary>
        NoMetadata = 0,
        /// <summary>Commodities.</summary>
        Commodity,
        /// <summary>Instruments.</summary>
        Instrument,
    }
}
