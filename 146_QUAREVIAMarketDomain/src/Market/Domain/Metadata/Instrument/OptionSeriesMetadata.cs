/*
 * Carries one option series as plain settable properties and moves it into and out of a bit
 * archive. Serialize writes the eight properties in a fixed order into a new writer. Deserialize
 * reads them back in that same order, either into a fresh object through the reading constructor
 * or into an existing one. Both methods accept a version but neither reads it, so the layout is
 * the same for every version.
 */
using System;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;

namespace QUAREVIA.Market.Domain.Metadata.Instrument
{
    /// <summary>
    /// Metadata of an option series as the metadata server sends it.
    /// </summary>
    public class OptionSeriesMetadata : IOptionSeriesMetadata
    {
        /// <summary>
        /// Creates empty metadata.
        /// </summary>
        public OptionSeriesMetadata()
        {
        }

        /// <summary>
        /// Creates the metadata from an archive written by <see cref="Serialize"/>.
        /// </summary>
        public OptionSeriesMetadata(byte version, IBitReader reader)
        {
            // Reads in place, so building from an archive and calling Deserialize on an existing
            // object fill the same properties the same way.
            Deserialize(version, reader);
        }

        /// <inheritdoc/>
        public int OptionSeriesId { get; set; }

        /// <inheritdoc/>
        public string Symbol { get; set; }

        /// <inheritdoc/>
        public string Description { get; set; }

        /// <inheritdoc/>
        public DateTime ExpirationDateTime { get; set; }

        /// <inheritdoc/>
        public int MonthCd { get; set; }

        /// <inheritdoc/>
        public int Year { get; set; }

        /// <inheritdoc/>
        public bool HasTradableInstruments { get; set; }

        /// <inheritdoc/>
        public int SymbolPrefixKey { get; set; }

        /// <inheritdoc/>
        public IBitWriter Serialize(byte version)
        {
            // A new writer per call, so each result holds only this object's fields;
            // MetadataArchive.WriteSerializable nests these bytes as a counted array.
            var archive = new BitWriter();
            archive.WriteInt32(OptionSeriesId);
            archive.WriteNullableString(Symbol);
            archive.WriteNullableString(Description);
            // Stored as DateTime.ToBinary, so the Kind of the expiration time survives the round
            // trip.
            archive.WriteDateTime(ExpirationDateTime);
            archive.WriteInt32(MonthCd);
            archive.WriteInt32(Year);
            archive.WriteBool(HasTradableInstruments);
            archive.WriteInt32(SymbolPrefixKey);
            return archive;
        }

        /// <inheritdoc/>
        public void Deserialize(byte version, IBitReader reader)
        {
            // Must mirror Serialize field for field. Swapping two Int32 reads such as MonthCd and
            // Year would still succeed but would put each value in the wrong property.
            OptionSeriesId = reader.ReadInt32();
            Symbol = reader.ReadNullableString();
            Description = reader.ReadNullableString();
            ExpirationDateTime = reader.ReadDateTime();
            MonthCd = reader.ReadInt32();
            Year = reader.ReadInt32();
            HasTradableInstruments = reader.ReadBool();
            SymbolPrefixKey = reader.ReadInt32();
        }
    }
}
