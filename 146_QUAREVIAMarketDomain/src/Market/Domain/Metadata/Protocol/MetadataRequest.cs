using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
using QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// Asks the metadata server for the metadata of an exchange at one level (e.g. its
    /// commodities), optionally with more metadata kinds. A large answer may come in chunks.
    /// </summary>
    public sealed class MetadataRequest : MetadataMessage
    {
        private bool _allowChunks;
        private ReturnMetadataFor _returnMetadata;
        private bool _subscribe;

        /// <summary>
        /// Creates an empty request, to be read from an archive.
        /// </summary>
        public MetadataRequest()
        {
        }

        /// <summary>
        /// Creates a request for the items of <paramref name="metadataType"/> of an exchange.
        /// </summary>
        public MetadataRequest(int exchangeId, MetadataType metadataType, CSpecType cspecType, bool allowChunks)
            : this(exchangeId, metadataType, cspecType, allowChunks, ReturnMetadataFor.None, false)
        {
        }

        /// <summary>
        /// Creates a request that also returns the metadata kinds of <paramref name="returnMetadata"/>.
        /// </summary>
        public MetadataRequest(int exchangeId, MetadataType metadataType, CSpecType cspecType, bool allowChunks,
            ReturnMetadataFor returnMetadata, bool subscribe)
        {
            ExchangeId = exchangeId;
            MetadataType = metadataType;
            CSpecType = cspecType;
            _allowChunks = allowChunks;
            _returnMetadata = returnMetadata;
            _subscribe = subscribe;
        }

        /// <summary>Gets the exchange id; 0 for all exchanges.</summary>
        public int ExchangeId { get; private set; }

        /// <summary>Gets the level of the requested items.</summary>
        public MetadataType MetadataType { get; private set; }

        /// <summary>Gets the contract specification type of the requested items.</summary>
        public CSpecType CSpecType { get; private set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("MetadataRequest(exchange {0}, {1}, {2})", ExchangeId, MetadataType, CSpecType);
        }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteInt32(ExchangeId);
            archive.WriteByte((byte)MetadataType);
            archive.WriteInt32((int)CSpecType);
            archive.WriteBool(_allowChunks);
            archive.WriteInt32((int)_returnMetadata);
            archive.WriteBool(_subscribe);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            ExchangeId = archive.ReadInt32();
            MetadataType = (MetadataType)archive.ReadByte();
            CSpecType = (CSpecType)archive.ReadInt32();
            _allowChunks = archive.ReadBool();
            _returnMetadata = (ReturnMetadataFor)archive.ReadInt32();
            _subscribe = archive.ReadBool();
        }
    }
}
