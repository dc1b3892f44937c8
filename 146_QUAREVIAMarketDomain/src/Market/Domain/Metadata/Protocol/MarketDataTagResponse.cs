using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// The market data tag, in answer to a market data tag request.
    /// </summary>
    public sealed class MarketDataTagResponse : MetadataMessage
    {
        /// <summary>
        /// Creates an empty response, to be read from an archive.
        /// </summary>
        public MarketDataTagResponse()
        {
        }

        /// <summary>
        /// Creates the response.
        /// </summary>
        public MarketDataTagResponse(MarketDataTag marketDataTag, MetadataRequestProcessingResult processingResult)
        {
            MarketDataTag = marketDataTag;
            ProcessingResult = processingResult;
        }

        /// <summary>Gets the tag.</summary>
        public MarketDataTag MarketDataTag { get; private set; }

        /// <summary>Gets how the request was processed.</summary>
        public MetadataRequestProcessingResult ProcessingResult { get; private set; }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteBool(MarketDataTag != null);
            if (MarketDataTag != null)
            {
                archive.WriteNullableString(MarketDataTag.Content);
            }
            MetadataRequestProcessingResult.Write(archive, ProcessingResult);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            MarketDataTag = archive.ReadBool() ? new MarketDataTag(archive.ReadNullableString()) : null;
            ProcessingResult = MetadataRequestProcessingResult.Read(archive);
        }
    }
}
