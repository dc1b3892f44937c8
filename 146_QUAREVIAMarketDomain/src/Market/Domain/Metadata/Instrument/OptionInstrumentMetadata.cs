using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data.Metadata.Streaming;

namespace QUAREVIA.Market.Domain.Metadata.Instrument
{
    /// <summary>
    /// Metadata of an option.
    /// </summary>
    public class OptionInstrumentMetadata : InstrumentMetadata, IOptionInstrumentMetadata
    {
        /// <summary>
        /// Creates empty metadata.
        /// </summary>
        public OptionInstrumentMetadata()
        {
        }

        /// <summary>
        /// Creates the metadata from an archive written by <see cref="InstrumentMetadata.Serialize"/>.
        /// </summary>
        public OptionInstrumentMetadata(byte version, IBitReader reader)
            : base(version, reader)
        {
        }

        /// <inheritdoc/>
        public int UnderlyingInstrumentId { get; set; }

        /// <inheritdoc/>
        public double StrikePrice { get; set; }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            base.WriteFields(archive, version);
            archive.WriteInt32(UnderlyingInstrumentId);
            archive.WriteDouble(StrikePrice);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            base.ReadFields(archive, version);
            UnderlyingInstrumentId = archive.ReadInt32();
            StrikePrice = archive.ReadDouble();
        }
    }
}
