/*
 * Holds an exchange's id, names, supported contract specification types and display type, and
 * converts them to and from a bit archive. Serialize writes the five values in a fixed order and
 * Deserialize reads them back in that same order, so the two methods must be changed together.
 * Neither method consults the version byte.
 */
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
using QUAREVIA.Metadata.Domain.Metadata.Instrument;

namespace QUAREVIA.Market.Domain.Metadata.Instrument
{
    /// <summary>
    /// Metadata of an exchange as the metadata server sends it.
    /// </summary>
    public class ExchangeMetadata : IExchangeMetadata
    {
        /// <summary>
        /// Creates empty metadata.
        /// </summary>
        public ExchangeMetadata()
        {
        }

        /// <summary>
        /// Creates the metadata from an archive written by <see cref="Serialize"/>.
        /// </summary>
        public ExchangeMetadata(byte version, IBitReader reader)
        {
            Deserialize(version, reader);
        }

        /// <inheritdoc/>
        public int ExchangeId { get; set; }

        /// <inheritdoc/>
        public string Name { get; set; }

        /// <inheritdoc/>
        public string Abbreviation { get; set; }

        /// <inheritdoc/>
        public SupportedCSpecType SupportedCSpecTypes { get; set; }

        /// <inheritdoc/>
        public ExchangeDisplayType ExchangeDisplayType { get; set; }

        /// <inheritdoc/>
        public IBitWriter Serialize(byte version)
        {
            var archive = new BitWriter();
            archive.WriteInt32(ExchangeId);
            archive.WriteNullableString(Name);
            archive.WriteNullableString(Abbreviation);
            // Enums travel as their numeric values: the supported types flags as a 32-bit integer,
            // the display type as a single byte.
            archive.WriteInt32((int)SupportedCSpecTypes);
            archive.WriteByte((byte)ExchangeDisplayType);
            return archive;
        }

        /// <inheritdoc/>
        public void Deserialize(byte version, IBitReader reader)
        {
            ExchangeId = reader.ReadInt32();
            Name = reader.ReadNullableString();
            Abbreviation = reader.ReadNullableString();
            // These casts do no range check, so a value this build does not know comes back as an
            // undefined enum value instead of failing.
            SupportedCSpecTypes = (SupportedCSpecType)reader.ReadInt32();
            ExchangeDisplayType = (ExchangeDisplayType)reader.ReadByte();
        }
    }
}
