/*
 * Carries the metadata of one response or update as ten maps, each holding one kind of item. The
 * constructor fills every map empty, so a container built in code never exposes a null map.
 * WriteFields hands each map's items to the archive in a fixed order. ReadFields reads the maps
 * back in that same order and rebuilds each map's keys from the items themselves. The market
 * status mappings are the one exception: they are read as a list and keyed by their position in
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Instrument;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// The metadata a response or update carries, each kind keyed by its id. Every map is there,
    /// empty when the response carries nothing of that kind.
    /// </summary>
    public sealed class MetadataContainer : MetadataMessage
    {
        /// <summary>
        /// Creates an empty container.
        /// </summary>
        public MetadataContainer()
        {
            // ReadFields replaces each of these maps with a newly built one, so these empty maps
            // only matter for a container that is filled in code or written without ever being
            // read.
            Instruments = new Dictionary<int, IInstrumentMetadata>();
            Commodities = new Dictionary<int, ICommodityMetadata>();
            Currencies = new Dictionary<int, ICurrencyMetadata>();
            PrefixMetadatas = new Dictionary<int, PrefixMetadata>();
            LiquidityBands = new Dictionary<short, LiquidityBandMetadata>();
            Exchanges = new Dictionary<int, IExchangeMetadata>();
            Contributors = new Dictionary<int, IContributorMetadata>();
            DialectMetadatas = new Dictionary<byte, DialectMetadata>();
            HeSrcMarketStatusMappingMetadatas = new Dictionary<int, HeSrcMarketStatusMappingMetadata>();
            OptionSeries = new Dictionary<int, IOptionSeriesMetadata>();
        }

        /// <summary>Gets the instruments by instrument id.</summary>
        public IDictionary<int, IInstrumentMetadata> Instruments { get; private set; }

        /// <summary>Gets the commodities by commodity id.</summary>
        public IDictionary<int, ICommodityMetadata> Commodities { get; private set; }

        /// <summary>Gets the currencies by currency id.</summary>
        public IDictionary<int, ICurrencyMetadata> Currencies { get; private set; }

        /// <summary>Gets the symbol prefixes by symbol prefix key.</summary>
        public IDictionary<int, PrefixMetadata> PrefixMetadatas { get; private set; }

        /// <summary>Gets the liquidity bands by band id.</summary>
        public IDictionary<short, LiquidityBandMetadata> LiquidityBands { get; private set; }

        /// <summary>Gets the exchanges by exchange id.</summary>
        public IDictionary<int, IExchangeMetadata> Exchanges { get; private set; }

        /// <summary>Gets the contributors by contributor id.</summary>
        public IDictionary<int, IContributorMetadata> Contributors { get; private set; }

        /// <summary>Gets the dialects by dialect code.</summary>
        public IDictionary<byte, DialectMetadata> DialectMetadatas { get; private set; }

        /// <summary>Gets the market status mappings, numbered in the order they came.</summary>
        public IDictionary<int, HeSrcMarketStatusMappingMetadata> HeSrcMarketStatusMappingMetadatas { get; private set; }

        /// <summary>Gets the option series by option series id.</summary>
        public IDictionary<int, IOptionSeriesMetadata> OptionSeries { get; private set; }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            // The ten maps are written in this order, and ReadFields reads them in the same order.
            // Adding, removing or moving a line here without the matching change there shifts
            // every later map onto the wrong reader. Instruments go through WriteInstrument and
            // every other kind through WriteSerializable, each given the archive version.
            archive.WriteValues(Instruments, (writer, item) => writer.WriteInstrument(item, version));
            archive.WriteValues(Commodities, (writer, item) => writer.WriteSerializable(item, version));
            archive.WriteValues(Currencies, (writer, item) => writer.WriteSerializable(item, version));
            archive.WriteValues(PrefixMetadatas, (writer, item) => writer.WriteSerializable(item, version));
            archive.WriteValues(LiquidityBands, (writer, item) => writer.WriteSerializable(item, version));
            archive.WriteValues(Exchanges, (writer, item) => writer.WriteSerializable(item, version));
            archive.WriteValues(Contributors, (writer, item) => writer.WriteSerializable(item, version));
            archive.WriteValues(DialectMetadatas, (writer, item) => writer.WriteSerializable(item, version));
            // The keys of this map do not survive a round trip, because the reader numbers the
            // mappings by position instead.
            archive.WriteValues(HeSrcMarketStatusMappingMetadatas, (writer, item) => writer.WriteSerializable(item, version));
            archive.WriteValues(OptionSeries, (writer, item) => writer.WriteSerializable(item, version));
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            // Each map's keys are taken from the item's own id. For example, an instrument whose
            // InstrumentId is 42 is stored under key 42, whatever key it had on the writing side.
            // The items are built as concrete classes from the version and the reader, then cast
            // to the interface types the properties expose.
            Instruments = archive.ReadValues(reader => reader.ReadInstrument(version), item => item.InstrumentId);
            Commodities = archive.ReadValues(reader => (ICommodityMetadata)reader.ReadSerializable(version, (v, r) => new CommodityMetadata(v, r)), item => item.CommodityId);
            Currencies = archive.ReadValues(reader => (ICurrencyMetadata)reader.ReadSerializable(version, (v, r) => new CurrencyMetadata(v, r)), item => item.CurrencyId);
            PrefixMetadatas = archive.ReadValues(reader => reader.ReadSerializable(version, (v, r) => new PrefixMetadata(v, r)), item => item.SymbolPrefixKey);
            LiquidityBands = archive.ReadValues(reader => reader.ReadSerializable(version, (v, r) => new LiquidityBandMetadata(v, r)), item => item.LiquidityBandId);
            Exchanges = archive.ReadValues(reader => (IExchangeMetadata)reader.ReadSerializable(version, (v, r) => new ExchangeMetadata(v, r)), item => item.ExchangeId);
            Contributors = archive.ReadValues(reader => (IContributorMetadata)reader.ReadSerializable(version, (v, r) => new ContributorMetadata(v, r)), item => item.ContributorId);
            DialectMetadatas = archive.ReadValues(reader => reader.ReadSerializable(version, (v, r) => new DialectMetadata(v, r)), item => item.DialectId);
            // Mappings carry no id to key on, so they are read first as a plain list.
            List<HeSrcMarketStatusMappingMetadata> mappings = archive.ReadListOfT(reader => reader.ReadSerializable(version, (v, r) => new HeSrcMarketStatusMappingMetadata(v, r)));
            // Positions become the keys. For example, three mappings read in order get keys 0, 1
            // and 2, so the keys reflect arrival order only.
            HeSrcMarketStatusMappingMetadatas = Enumerable.Range(0, mappings.Count).ToDictionary(i => i, i => mappings[i]);
            // Option series are read last, matching the last map that WriteFields writes.
            OptionSeries = archive.ReadValues(reader => (IOptionSeriesMetadata)reader.ReadSerializable(version, (v, r) => new OptionSeriesMetadata(v, r)), item => item.OptionSeriesId);
        }
    }
}
