using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// Asks the metadata server for the user interface data of a dialect, unless the client
    /// already has <see cref="KnownRevision"/>.
    /// </summary>
    public sealed class DialectUserInterfaceRequest : MetadataMessage
    {
        /// <summary>
        /// Creates an empty request, to be read from an archive.
        /// </summary>
        public DialectUserInterfaceRequest()
        {
        }

        /// <summary>
        /// Creates the request.
        /// </summary>
        public DialectUserInterfaceRequest(byte dialectCode, string knownRevision)
        {
            DialectCode = dialectCode;
            KnownRevision = knownRevision;
        }

        /// <summary>Gets the dialect code.</summary>
        public byte DialectCode { get; private set; }

        /// <summary>Gets the revision the client has; null or empty for none.</summary>
        public string KnownRevision { get; private set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("DialectUserInterfaceRequest({0}, known revision '{1}')", DialectCode, KnownRevision);
        }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteByte(DialectCode);
            archive.WriteNullableString(KnownRevision);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            DialectCode = archive.ReadByte();
            KnownRevision = archive.ReadNullableString();
        }
    }
}
