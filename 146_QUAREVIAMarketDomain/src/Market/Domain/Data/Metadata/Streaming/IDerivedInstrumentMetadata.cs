using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;

namespace QUAREVIA.Market.Domain.Data.Metadata.Streaming
{
    /// <summary>
    /// Metadata of an instrument derived from an underlying instrument.
    /// </summary>
    public interface IDerivedInstrumentMetadata : IInstrumentMetadata
    {
        /// <summary>Gets the id of the underlying instrument.</summary>
        int UnderlyingInstrumentId { get; }
    }
}
