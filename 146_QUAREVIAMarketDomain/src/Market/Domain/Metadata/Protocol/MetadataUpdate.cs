using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// An unsolicited update from the metadata server: the new state of the metadata the client
    /// subscribed to.
    /// </summary>
    public sealed class MetadataUpdate<T> : MetadataMessage where T : ISerializable, new()
    {
        /// <summary>
        /// Creates an empty update, to be read from an archive.
        /// </summary>
        public MetadataUpdate()
        {
        }

        /// <summary>
        /// Creates the update.
        /// </summary>
        public MetadataUpdate(T newMetadata)
        {
            NewMetadata = newMetadata;
        }

        /// <summary>Gets the new metadata.</summary>
        public T NewMetadata { get; private set; }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteSerializable(NewMetadata, version);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            NewMetadata = archive.ReadSerializable(version, (v, reader) =>
            {
                var metadata = new T();
                metadata.Deserialize(v, reader);
                return metadata;
            });
        }
    }
}
