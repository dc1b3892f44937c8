using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// An instrument of a subscribed instrument list changed: it moved from one symbol prefix to
    /// another (int.MinValue when it was not or is no longer in a list).
    /// </summary>
    public sealed class InstrumentListItemUpdate : MetadataMessage
    {
        /// <summary>
        /// Creates an empty update, to be read from an archive.
        /// </summary>
        public InstrumentListItemUpdate()
        {
        }

        /// <summary>
        /// Creates the update.
        /// </summary>
        public InstrumentListItemUpdate(int updatedInstrumentId, int oldSymbolPrefixKey, int newSymbolPrefixKey, MetadataContainer metadataContainer)
        {
            UpdatedInstrumentId = updatedInstrumentId;
            OldSymbolPrefixKey = oldSymbolPrefixKey;
            NewSymbolPrefixKey = newSymbolPrefixKey;
            MetadataContainer = metadataContainer;
        }

        /// <summary>Gets the id of the changed instrument.</summary>
        public int UpdatedInstrumentId { get; private set; }

        /// <summary>Gets the key of the symbol prefix the instrument was listed under.</summary>
        public int OldSymbolPrefixKey { get; private set; }

        /// <summary>Gets the key of the symbol prefix the instrument is listed under now.</summary>
        public int NewSymbolPrefixKey { get; private set; }

        /// <summary>Gets the metadata of the instrument.</summary>
        public MetadataContainer MetadataContainer { get; private set; }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteInt32(UpdatedInstrumentId);
            archive.WriteInt32(OldSymbolPrefixKey);
            archive.WriteInt32(NewSymbolPrefixKey);
            archive.WriteMetadataContainer(MetadataContainer, version);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            UpdatedInstrumentId = archive.ReadInt32();
            OldSymbolPrefixKey = archive.ReadInt32();
            NewSymbolPrefixKey = archive.ReadInt32();
            MetadataContainer = archive.ReadMetadataContainer(version);
        }
    }
}
