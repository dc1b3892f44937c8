using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// Metadata sent in answer to a metadata request; one of <see cref="ChunkCount"/> chunks
    /// (chunk numbers start at 1; 0 of 0 is an empty answer).
    /// </summary>
    public sealed class MetadataResponse : MetadataMessage
    {
        /// <summary>
        /// Creates an empty response, to be read from an archive.
        /// </summary>
        public MetadataResponse()
        {
        }

        /// <summary>
        /// Creates the response.
        /// </summary>
        public MetadataResponse(MetadataContainer metadata, int chunkNumber, int chunkCount, MetadataRequestProcessingResult processingResult)
        {
            Metadata = metadata;
            ChunkNumber = chunkNumber;
            ChunkCount = chunkCount;
            ProcessingResult = processingResult;
        }

        /// <summary>Gets the metadata; null when there is none.</summary>
        public MetadataContainer Metadata { get; private set; }

        /// <summary>Gets the number of this chunk.</summary>
        public int ChunkNumber { get; private set; }

        /// <summary>Gets the number of chunks of the answer.</summary>
        public int ChunkCount { get; private set; }

        /// <summary>Gets how the request was processed.</summary>
        public MetadataRequestProcessingResult ProcessingResult { get; private set; }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteMetadataContainer(Metadata, version);
            archive.WriteInt32(ChunkNumber);
            archive.WriteInt32(ChunkCount);
            MetadataRequestProcessingResult.Write(archive, ProcessingResult);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            Metadata = archive.ReadMetadataContainer(version);
            ChunkNumber = archive.ReadInt32();
            ChunkCount = archive.ReadInt32();
            ProcessingResult = MetadataRequestProcessingResult.Read(archive);
        }
    }
}
