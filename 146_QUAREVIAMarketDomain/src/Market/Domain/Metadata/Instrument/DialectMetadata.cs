using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Instrument
{
    /// <summary>
    /// Metadata of a dialect: a symbology other than the house one.
    /// </summary>
    public class DialectMetadata : ISerializable
    {
        /// <summary>
        /// Creates empty metadata.
        /// </summary>
        public DialectMetadata()
        {
        }

        /// <summary>
        /// Creates the metadata from an archive written by <see cref="Serialize"/>.
        /// </summary>
        public DialectMetadata(byte version, IBitReader reader)
        {
            Deserialize(version, reader);
        }

        /// <summary>Gets or sets the dialect code.</summary>
        public byte DialectId { get; set; }

        /// <summary>Gets or sets the name.</summary>
        public string Name { get; set; }

        /// <summary>Gets or sets whether a symbol not found in the dialect is looked up as a house symbol.</summary>
        public bool FallbackToQUAREVIADialect { get; set; }

        /// <summary>Gets or sets the regular expression symbols of the dialect match.</summary>
        public string RegularExpression { get; set; }

        /// <inheritdoc/>
        public IBitWriter Serialize(byte version)
        {
            var archive = new BitWriter();
            archive.WriteByte(DialectId);
            archive.WriteNullableString(Name);
            archive.WriteBool(FallbackToQUAREVIADialect);
            archive.WriteNullableString(RegularExpression);
            return archive;
        }

        /// <inheritdoc/>
        public void Deserialize(byte version, IBitReader reader)
        {
            DialectId = reader.ReadByte();
            Name = reader.ReadNullableString();
            FallbackToQUAREVIADialect = reader.ReadBool();
            RegularExpression = reader.ReadNullableString();
        }
    }
}
