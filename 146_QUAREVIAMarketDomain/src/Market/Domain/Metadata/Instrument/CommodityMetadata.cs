/*
 * Holds a commodity's metadata as settable properties plus two collections, the symbol prefix ids
 * and the instrument counts per kind, and writes it to or rebuilds it from a bit archive.
 * Serialize and Deserialize walk the same fields in the same order, so a field added to one must
 * be added at the same place in the other. Neither method reads its version argument, so the
 * layout is the same for every version.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data.Metadata.Streaming;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;

namespace QUAREVIA.Market.Domain.Metadata.Instrument
{
    /// <summary>
    /// Metadata of a commodity as the metadata server sends it.
    /// </summary>
    public class CommodityMetadata : ICommodityMetadata
    {
        /// <summary>
        /// Callers fill this in place through PrefixMetadataIds; Deserialize swaps in a new list
        /// rather than refilling this one.
        /// </summary>
        private List<int> _prefixMetadataIds = new List<int>();
        /// <summary>
        /// Holds only the kinds that were set, so a kind with no entry is reported by
        /// InstrumentsCountOfType as null, not as zero.
        /// </summary>
        private Dictionary<InstrumentType, int> _instrumentsCounts = new Dictionary<InstrumentType, int>();

        /// <summary>
        /// Creates empty metadata.
        /// </summary>
        public CommodityMetadata()
        {
        }

        /// <summary>
        /// Creates the metadata from an archive written by <see cref="Serialize"/>.
        /// </summary>
        public CommodityMetadata(byte version, IBitReader reader)
        {
            // The field initializers have already run by now, so Deserialize replaces their empty
            // collections with the ones it reads.
            Deserialize(version, reader);
        }

        /// <inheritdoc/>
        public int CommodityId { get; set; }

        /// <inheritdoc/>
        public TickerPlantCommodityType CommodityType { get; set; }

        /// <inheritdoc/>
        public int ExchangeId { get; set; }

        /// <inheritdoc/>
        public short LegacyLookupExchangeId { get; set; }

        /// <inheritdoc/>
        public int CurrencyId { get; set; }

        /// <inheritdoc/>
        public string CountryCode { get; set; }

        /// <inheritdoc/>
        public short LiquidityBandId { get; set; }

        /// <inheritdoc/>
        public string ContractSize { get; set; }

        /// <inheritdoc/>
        public string LimitMove { get; set; }

        /// <inheritdoc/>
        public string Note { get; set; }

        /// <inheritdoc/>
        public string QuotedIn { get; set; }

        /// <inheritdoc/>
        public int InitialMargin { get; set; }

        /// <inheritdoc/>
        public int MaintenanceMargin { get; set; }

        /// <inheritdoc/>
        public double MinTickSize { get; set; }

        /// <inheritdoc/>
        public double TickValue { get; set; }

        /// <inheritdoc/>
        public int FractionalVolumeScaleExponent { get; set; }

        /// <inheritdoc/>
        public int OptionStyle { get; set; }

        /// <summary>Gets the ids of the symbol prefixes; add to the list to set them.</summary>
        public IList<int> PrefixMetadataIds
        {
            get { return _prefixMetadataIds; }
        }

        /// <summary>
        /// The interface view enumerates the same list, so items added through PrefixMetadataIds
        /// show up here too.
        /// </summary>
        IEnumerable<int> ICommodityMetadata.PrefixMetadataIds
        {
            get { return _prefixMetadataIds; }
        }

        /// <summary>Gets the number of instruments of each known kind; set entries to set them.</summary>
        public IDictionary<InstrumentType, int> InstrumentsCounts
        {
            get { return _instrumentsCounts; }
        }

        /// <inheritdoc/>
        public int? InstrumentsCountOfType(InstrumentType instrumentType)
        {
            int count;
            // TryGetValue keeps a stored zero apart from a missing kind: an entry set to 0 returns
            // 0, while a kind never set returns null.
            return _instrumentsCounts.TryGetValue(instrumentType, out count) ? count : (int?)null;
        }

        /// <inheritdoc/>
        public IBitWriter Serialize(byte version)
        {
            var archive = new BitWriter();
            archive.WriteInt32(CommodityId);
            archive.WriteByte((byte)CommodityType);
            archive.WriteInt32(ExchangeId);
            // The short is widened to four bytes here and Deserialize narrows it back with a cast,
            // so every short value round-trips unchanged; LiquidityBandId is handled the same way.
            archive.WriteInt32(LegacyLookupExchangeId);
            archive.WriteInt32(CurrencyId);
            archive.WriteNullableString(CountryCode);
            archive.WriteInt32(LiquidityBandId);
            archive.WriteNullableString(ContractSize);
            archive.WriteNullableString(LimitMove);
            archive.WriteNullableString(Note);
            archive.WriteNullableString(QuotedIn);
            archive.WriteInt32(InitialMargin);
            archive.WriteInt32(MaintenanceMargin);
            archive.WriteDouble(MinTickSize);
            archive.WriteDouble(TickValue);
            archive.WriteInt32(FractionalVolumeScaleExponent);
            archive.WriteInt32(OptionStyle);
            archive.WriteIntList(_prefixMetadataIds);
            // Each entry is written as a one-byte kind followed by an Int32 count, and Deserialize
            // reads the pair back in that order.
            archive.WriteListOfT((writer, item) =>
            {
                writer.WriteByte((byte)item.Key);
                writer.WriteInt32(item.Value);
            }, _instrumentsCounts);
            return archive;
        }

        /// <inheritdoc/>
        public void Deserialize(byte version, IBitReader reader)
        {
            CommodityId = reader.ReadInt32();
            CommodityType = (TickerPlantCommodityType)reader.ReadByte();
            ExchangeId = reader.ReadInt32();
            LegacyLookupExchangeId = (short)reader.ReadInt32();
            CurrencyId = reader.ReadInt32();
            CountryCode = reader.ReadNullableString();
            LiquidityBandId = (short)reader.ReadInt32();
            ContractSize = reader.ReadNullableString();
            LimitMove = reader.ReadNullableString();
            Note = reader.ReadNullableString();
            QuotedIn = reader.ReadNullableString();
            InitialMargin = reader.ReadInt32();
            MaintenanceMargin = reader.ReadInt32();
            MinTickSize = reader.ReadDouble();
            TickValue = reader.ReadDouble();
            FractionalVolumeScaleExponent = reader.ReadInt32();
            OptionStyle = reader.ReadInt32();
            // New collections are assigned here, so a list or dictionary taken earlier from
            // PrefixMetadataIds or InstrumentsCounts no longer belongs to this object.
            _prefixMetadataIds = reader.ReadIntList();
            _instrumentsCounts = new Dictionary<InstrumentType, int>();
            foreach (var count in reader.ReadListOfT(archive => new KeyValuePair<InstrumentType, int>((InstrumentType)archive.ReadByte(), archive.ReadInt32())))
            {
                // The indexer is used instead of Add, so if a kind appears twice in the archive,
                // the later count overwrites the earlier one instead of throwing.
                _instrumentsCounts[count.Key] = count.Value;
            }
        }
    }
}
