using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// Asks the metadata server for the market status mappings of the head-end sources.
    /// </summary>
    public sealed class HeSrcMarketStatusMappingMetadataRequest : MetadataMessage
    {
        /// <summary>
        /// Creates an empty request, to be read from an archive.
        /// </summary>
        public HeSrcMarketStatusMappingMetadataRequest()
        {
        }

        /// <summary>
        /// Creates the request.
        /// </summary>
        public HeSrcMarketStatusMappingMetadataRequest(RequestActionType actionType)
        {
            ActionType = actionType;
        }

        /// <summary>Gets what the request asks for.</summary>
        public RequestActionType ActionType { get; private set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return "HeSrcMarketStatusMappingMetadataRequest(" + ActionType + ")";
        }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteByte((byte)ActionType);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            ActionType = (RequestActionType)archive.ReadByte();
        }
    }
}
