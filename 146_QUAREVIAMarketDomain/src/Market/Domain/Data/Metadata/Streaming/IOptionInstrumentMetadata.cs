namespace QUAREVIA.Market.Domain.Data.Metadata.Streaming
{
    /// <summary>
    /// Metadata of an option.
    /// </summary>
    public interface IOptionInstrumentMetadata : IDerivedInstrumentMetadata
    {
        /// <summary>Gets the strike price.</summary>
        double StrikePrice { get; }
    }
}
