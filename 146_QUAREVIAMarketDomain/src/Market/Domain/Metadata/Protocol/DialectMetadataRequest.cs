using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// Asks the metadata server for the metadata of a dialect.
    /// </summary>
    public sealed class DialectMetadataRequest : MetadataMessage
    {
        /// <summary>
        /// Creates an empty request, to be read from an archive.
        /// </summary>
        public DialectMetadataRequest()
        {
        }

        /// <summary>
        /// Creates the request.
        /// </summary>
        public DialectMetadataRequest(byte dialectId)
        {
            DialectId = dialectId;
        }

        /// <summary>Gets the dialect code.</summary>
        public byte DialectId { get; private set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return "DialectMetadataRequest(" + DialectId + ")";
        }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteByte(DialectId);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            DialectId = archive.ReadByte();
        }
    }
}
