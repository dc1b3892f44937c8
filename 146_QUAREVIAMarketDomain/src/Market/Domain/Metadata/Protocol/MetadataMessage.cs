using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// Base of the messages exchanged with the metadata server. A message is written to an
    /// archive of its own; the version is that of the deployment the archive is meant for.
    /// </summary>
    public abstract class MetadataMessage : ISerializable
    {
        /// <inheritdoc/>
        public IBitWriter Serialize(byte version)
        {
            var archive = new BitWriter();
            WriteFields(archive, version);
            return archive;
        }

        /// <inheritdoc/>
        public void Deserialize(byte version, IBitReader reader)
        {
            ReadFields(reader, version);
        }

        /// <summary>Writes the fields of the message.</summary>
        protected abstract void WriteFields(IBitWriter archive, byte version);

        /// <summary>Reads the fields written by <see cref="WriteFields"/>.</summary>
        protected abstract void ReadFields(IBitReader archive, byte version);
    }
}
