using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// The outcome of a batch instrument resolution: one item per requested symbol, and the
    /// metadata of the resolved instruments. A large answer may come in chunks.
    /// </summary>
    public sealed class BatchInstrumentResolutionResponse : MetadataMessage
    {
        /// <summary>
        /// Creates an empty response, to be read from an archive.
        /// </summary>
        public BatchInstrumentResolutionResponse()
        {
            ResponseItems = new List<ResolutionResponseItem>();
        }

        /// <summary>
        /// Creates the response.
        /// </summary>
        public BatchInstrumentResolutionResponse(MetadataContainer metadata, int chunkNumber, int chunkCount,
            IEnumerable<ResolutionResponseItem> responseItems)
        {
            Metadata = metadata;
            ChunkNumber = chunkNumber;
            ChunkCount = chunkCount;
            ResponseItems = responseItems.ToList();
        }

        /// <summary>Gets the metadata; null when there is none.</summary>
        public MetadataContainer Metadata { get; private set; }

        /// <summary>Gets the number of this chunk.</summary>
        public int ChunkNumber { get; private set; }

        /// <summary>Gets the number of chunks of the answer.</summary>
        public int ChunkCount { get; private set; }

        /// <summary>Gets the items.</summary>
        public IList<ResolutionResponseItem> ResponseItems { get; private set; }

        /// <summary>Gets an instrument of the metadata; throws if it is not there.</summary>
        public IInstrumentMetadata GetInstrument(int instrumentId)
        {
            return Metadata.Instruments[instrumentId];
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("BatchInstrumentResolutionResponse(chunk {0} of {1}, {2} items)", ChunkNumber, ChunkCount, ResponseItems.Count);
        }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteMetadataContainer(Metadata, version);
            archive.WriteInt32(ChunkNumber);
            archive.WriteInt32(ChunkCount);
            archive.WriteListOfT((writer, item) => item.Write(writer), ResponseItems);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            Metadata = archive.ReadMetadataContainer(version);
            ChunkNumber = archive.ReadInt32();
            ChunkCount = archive.ReadInt32();
            ResponseItems = archive.ReadListOfT(ResolutionResponseItem.Read);
        }
    }
}
