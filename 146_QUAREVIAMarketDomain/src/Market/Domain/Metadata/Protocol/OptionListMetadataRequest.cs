using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// Asks the metadata server for the option series of an underlying, optionally subscribing to
    /// changes of the list.
    /// </summary>
    public sealed class OptionListMetadataRequest : MetadataMessage
    {
        private bool _requestFlag;
        private ReturnMetadataFor _returnMetadata;

        /// <summary>
        /// Creates an empty request, to be read from an archive.
        /// </summary>
        public OptionListMetadataRequest()
        {
        }

        /// <summary>
        /// Creates the request; <paramref name="requestFlag"/> is a protocol option passed on to
        /// the server as it is.
        /// </summary>
        public OptionListMetadataRequest(OptionSeriesListType optionSeriesListType, RequestActionType actionType, int underlyingId,
            bool requestFlag, ReturnMetadataFor returnMetadata)
        {
            OptionSeriesListType = optionSeriesListType;
            ActionType = actionType;
            UnderlyingId = underlyingId;
            _requestFlag = requestFlag;
            _returnMetadata = returnMetadata;
        }

        /// <summary>Gets which option series to list.</summary>
        public OptionSeriesListType OptionSeriesListType { get; private set; }

        /// <summary>Gets what the request asks for.</summary>
        public RequestActionType ActionType { get; private set; }

        /// <summary>Gets the id of the underlying; it is the id of the list.</summary>
        public int UnderlyingId { get; private set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("OptionListMetadataRequest(underlying {0}, {1}, {2})", UnderlyingId, OptionSeriesListType, ActionType);
        }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteByte((byte)OptionSeriesListType);
            archive.WriteByte((byte)ActionType);
            archive.WriteInt32(UnderlyingId);
            archive.WriteBool(_requestFlag);
            archive.WriteInt32((int)_returnMetadata);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            OptionSeriesListType = (OptionSeriesListType)archive.ReadByte();
            ActionType = (RequestActionType)archive.ReadByte();
            UnderlyingId = archive.ReadInt32();
            _requestFlag = archive.ReadBool();
            _returnMetadata = (ReturnMetadataFor)archive.ReadInt32();
        }
    }
}
