using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;

namespace QUAREVIA.Market.Domain.Metadata.Instrument
{
    /// <summary>
    /// Metadata of a currency as the metadata server sends it.
    /// </summary>
    public class CurrencyMetadata : ICurrencyMetadata
    {
        /// <summary>
        /// Creates empty metadata.
        /// </summary>
        public CurrencyMetadata()
        {
        }

        /// <summary>
        /// Creates the metadata from an archive written by <see cref="Serialize"/>.
        /// </summary>
        public CurrencyMetadata(byte version, IBitReader reader)
        {
            Deserialize(version, reader);
        }

        /// <inheritdoc/>
        public int CurrencyId { get; set; }

        /// <inheritdoc/>
        public string CurrencyName { get; set; }

        /// <inheritdoc/>
        public IBitWriter Serialize(byte version)
        {
            var archive = new BitWriter();
            archive.WriteInt32(CurrencyId);
            archive.WriteNullableString(CurrencyName);
            return archive;
        }

        /// <inheritdoc/>
        public void Deserialize(byte version, IBitReader reader)
        {
            CurrencyId = reader.ReadInt32();
            CurrencyName = reader.ReadNullableString();
        }
    }
}
