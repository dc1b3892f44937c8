using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Instrument
{
    /// <summary>
    /// Maps a market status value of a head-end source to its level and text.
    /// </summary>
    public class HeSrcMarketStatusMappingMetadata : ISerializable
    {
        /// <summary>
        /// Creates empty metadata.
        /// </summary>
        public HeSrcMarketStatusMappingMetadata()
        {
        }

        /// <summary>
        /// Creates the metadata from an archive written by <see cref="Serialize"/>.
        /// </summary>
        public HeSrcMarketStatusMappingMetadata(byte version, IBitReader reader)
        {
            Deserialize(version, reader);
        }

        /// <summary>Gets or sets the head-end source id.</summary>
        public int HeadendSourceId { get; set; }

        /// <summary>Gets or sets the status level.</summary>
        public byte MarketStatusLevel { get; set; }

        /// <summary>Gets or sets the name of the status level.</summary>
        public string MarketStatusLevelName { get; set; }

        /// <summary>Gets or sets the status value the source sends.</summary>
        public string MarketStatusValue { get; set; }

        /// <summary>Gets or sets the text shown for the status.</summary>
        public string MarketStatusText { get; set; }

        /// <inheritdoc/>
        public IBitWriter Serialize(byte version)
        {
            var archive = new BitWriter();
            archive.WriteInt32(HeadendSourceId);
            archive.WriteByte(MarketStatusLevel);
            archive.WriteNullableString(MarketStatusLevelName);
            archive.WriteNullableString(MarketStatusValue);
            archive.WriteNullableString(MarketStatusText);
            return archive;
        }

        /// <inheritdoc/>
        public void Deserialize(byte version, IBitReader reader)
        {
            HeadendSourceId = reader.ReadInt32();
            MarketStatusLevel = reader.ReadByte();
            MarketStatusLevelName = reader.ReadNullableString();
            MarketStatusValue = reader.ReadNullableString();
            MarketStatusText = reader.ReadNullableString();
        }
    }
}
