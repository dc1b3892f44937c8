using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// The user interface data of a dialect at a revision. The data is empty when the client's
    /// known revision is current.
    /// </summary>
    public sealed class DialectUserInterfaceResponse : MetadataMessage
    {
        /// <summary>
        /// Creates an empty response, to be read from an archive.
        /// </summary>
        public DialectUserInterfaceResponse()
        {
            DialectUserInterfaceData = new byte[0];
        }

        /// <summary>
        /// Creates the response.
        /// </summary>
        public DialectUserInterfaceResponse(byte dialectCode, string revision, byte[] dialectUserInterfaceData)
        {
            DialectCode = dialectCode;
            Revision = revision;
            DialectUserInterfaceData = dialectUserInterfaceData ?? new byte[0];
        }

        /// <summary>Gets the dialect code.</summary>
        public byte DialectCode { get; private set; }

        /// <summary>Gets the revision of the data.</summary>
        public string Revision { get; private set; }

        /// <summary>Gets the data.</summary>
        public byte[] DialectUserInterfaceData { get; private set; }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteByte(DialectCode);
            archive.WriteNullableString(Revision);
            archive.WriteCountedByteArray(DialectUserInterfaceData);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            DialectCode = archive.ReadByte();
            Revision = archive.ReadNullableString();
            DialectUserInterfaceData = archive.ReadCountedByteArray();
        }
    }
}
