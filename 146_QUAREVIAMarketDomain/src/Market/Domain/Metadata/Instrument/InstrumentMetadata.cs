/*
 * Holds an instrument's names, tree position and trading parameters, together with its contributor
 * parameters and its symbols in other dialects keyed by dialect code, and converts them to and
 * from a bit archive. Serialize and Deserialize only wrap the virtual WriteFields and ReadFields.
 * Those two keep one field order, so a derived class can append its own fields after these. Clone
 * copies scalar values member by member but gives the copy new collections, so dialects applied to
 * the copy never reach the original. Deserialize replaces both collections rather than filling
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data.Metadata.Streaming;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;
using QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums;

namespace QUAREVIA.Market.Domain.Metadata.Instrument
{
    /// <summary>
    /// Metadata of an instrument as the metadata server sends it. A clone has its own set of
    /// dialect symbols, so dialects can be added to it without touching the original.
    /// </summary>
    public class InstrumentMetadata : IInstrumentMetadata, ICloneable
    {
        /// <summary>
        /// Keyed by the code passed to ApplyDialectSymbolMetadata; ReadFields rebuilds it keyed by
        /// each item's own DialectCode.
        /// </summary>
        private Dictionary<byte, DialectSymbolMetadata> _dialectSymbolMetadatas = new Dictionary<byte, DialectSymbolMetadata>();
        private List<ContributorParameter> _contributorParameters = new List<ContributorParameter>();

        /// <summary>
        /// Creates empty metadata.
        /// </summary>
        public InstrumentMetadata()
        {
            // short.MinValue marks that the commodity's band applies. The reading constructor does
            // not set this because ReadFields takes the value from the archive.
            LiquidityBandId = short.MinValue;
        }

        /// <summary>
        /// Creates the metadata from an archive written by <see cref="Serialize"/>.
        /// </summary>
        public InstrumentMetadata(byte version, IBitReader reader)
        {
            Deserialize(version, reader);
        }

        /// <inheritdoc/>
        public int InstrumentId { get; set; }

        /// <inheritdoc/>
        public string FullName { get; set; }

        /// <inheritdoc/>
        public string DisplayName { get; set; }

        /// <inheritdoc/>
        public string GatewayInstrumentName { get; set; }

        /// <inheritdoc/>
        public string Description { get; set; }

        /// <inheritdoc/>
        public string BondAliasName { get; set; }

        /// <inheritdoc/>
        public string BondAliasDescription { get; set; }

        /// <inheritdoc/>
        public string QUAREVIASymbolPrefix { get; set; }

        /// <inheritdoc/>
        public string QUAREVIASymbolSuffix { get; set; }

        /// <inheritdoc/>
        public string CSpecTypeCode { get; set; }

        /// <inheritdoc/>
        public CSpecType CSpecType { get; set; }

        /// <inheritdoc/>
        public InstrumentType InstrumentType { get; set; }

        /// <inheritdoc/>
        public int RelativeOrder { get; set; }

        /// <inheritdoc/>
        public int CommodityId { get; set; }

        /// <inheritdoc/>
        public int SymbolPrefixId { get; set; }

        /// <inheritdoc/>
        public int ListId { get; set; }

        /// <inheritdoc/>
        public short LiquidityBandId { get; set; }

        /// <inheritdoc/>
        public double CalculatedTickSize { get; set; }

        /// <inheritdoc/>
        public byte ContractScale { get; set; }

        /// <inheritdoc/>
        public bool CanTransmit { get; set; }

        /// <inheritdoc/>
        public DateTime ExpirationDateTime { get; set; }

        /// <inheritdoc/>
        public int DoubleQuotesFromInstrumentKey { get; set; }

        /// <inheritdoc/>
        public int? DerivedInstrumentsCount { get; set; }

        /// <summary>Gets the contributor parameters; add to the list to set them.</summary>
        public IList<ContributorParameter> ContributorParameters
        {
            // Returns the live list, so items added here get serialized; after Deserialize, a
            // reference fetched earlier still points to the replaced list.
            get { return _contributorParameters; }
        }

        /// <summary>
        /// Through the interface, the same list is exposed as a read-only sequence.
        /// </summary>
        IEnumerable<ContributorParameter> IInstrumentMetadata.ContributorParameters
        {
            get { return _contributorParameters; }
        }

        /// <inheritdoc/>
        public ICollection<DialectSymbolMetadata> DialectSymbolMetadatas
        {
            // A live view of the dictionary's values, in the dictionary's enumeration order, which
            // is also the order WriteFields writes them in.
            get { return _dialectSymbolMetadatas.Values; }
        }

        /// <inheritdoc/>
        public DialectSymbolMetadata GetDialectSymbolMetadata(byte dialectCode)
        {
            DialectSymbolMetadata result;
            // A missing dialect yields null instead of throwing.
            return _dialectSymbolMetadatas.TryGetValue(dialectCode, out result) ? result : null;
        }

        /// <inheritdoc/>
        public void ApplyDialectSymbolMetadata(byte dialectCode, DialectSymbolMetadata dialectSymbolMetadata)
        {
            // Indexer assignment replaces any existing entry for the code instead of throwing on a
            // duplicate.
            _dialectSymbolMetadatas[dialectCode] = dialectSymbolMetadata;
        }

        /// <summary>
        /// Copies the metadata; the copy has its own dialect symbols and contributor parameters.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone shares the collection references, so the next two lines swap in
            // copies; the items inside those collections are still shared objects.
            var clone = (InstrumentMetadata)MemberwiseClone();
            clone._dialectSymbolMetadatas = new Dictionary<byte, DialectSymbolMetadata>(_dialectSymbolMetadatas);
            clone._contributorParameters = new List<ContributorParameter>(_contributorParameters);
            return clone;
        }

        /// <inheritdoc/>
        public IBitWriter Serialize(byte version)
        {
            var archive = new BitWriter();
            // The version is passed down so an override can vary its layout; the fields written
            // here do not depend on it.
            WriteFields(archive, version);
            return archive;
        }

        /// <inheritdoc/>
        public void Deserialize(byte version, IBitReader reader)
        {
            ReadFields(reader, version);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Yields FullName, which may be null.
            return FullName;
        }

        /// <summary>Writes the fields; a derived class writes its own after these.</summary>
        protected virtual void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteInt32(InstrumentId);
            archive.WriteNullableString(FullName);
            archive.WriteNullableString(DisplayName);
            archive.WriteNullableString(GatewayInstrumentName);
            archive.WriteNullableString(Description);
            archive.WriteNullableString(BondAliasName);
            archive.WriteNullableString(BondAliasDescription);
            archive.WriteNullableString(QUAREVIASymbolPrefix);
            archive.WriteNullableString(QUAREVIASymbolSuffix);
            archive.WriteNullableString(CSpecTypeCode);
            archive.WriteInt32((int)CSpecType);
            archive.WriteByte((byte)InstrumentType);
            archive.WriteInt32(RelativeOrder);
            archive.WriteInt32(CommodityId);
            archive.WriteInt32(SymbolPrefixId);
            archive.WriteInt32(ListId);
            // The short band id is widened to 32 bits and narrowed back by a cast in ReadFields,
            // so short.MinValue survives the round trip.
            archive.WriteInt32(LiquidityBandId);
            archive.WriteDouble(CalculatedTickSize);
            archive.WriteByte(ContractScale);
            archive.WriteBool(CanTransmit);
            archive.WriteDateTime(ExpirationDateTime);
            archive.WriteInt32(DoubleQuotesFromInstrumentKey);
            // A null count stays null after reading because it goes through the nullable writer
            // and reader pair.
            archive.WriteNullableInt32(DerivedInstrumentsCount);
            // Collections go last, contributor parameters before dialect symbols, and each item
            // writes itself through its own Write method.
            archive.WriteListOfT((writer, item) => item.Write(writer), _contributorParameters);
            // ToList takes a snapshot of the values so the writer gets a list.
            archive.WriteListOfT((writer, item) => item.Write(writer), _dialectSymbolMetadatas.Values.ToList());
        }

        /// <summary>Reads the fields written by <see cref="WriteFields"/>.</summary>
        protected virtual void ReadFields(IBitReader archive, byte version)
        {
            InstrumentId = archive.ReadInt32();
            FullName = archive.ReadNullableString();
            DisplayName = archive.ReadNullableString();
            GatewayInstrumentName = archive.ReadNullableString();
            Description = archive.ReadNullableString();
            BondAliasName = archive.ReadNullableString();
            BondAliasDescription = archive.ReadNullableString();
            QUAREVIASymbolPrefix = archive.ReadNullableString();
            QUAREVIASymbolSuffix = archive.ReadNullableString();
            CSpecTypeCode = archive.ReadNullableString();
            // Casts from the archive do no range check, so unknown codes come through as undefined
            // enum values.
            CSpecType = (CSpecType)archive.ReadInt32();
            InstrumentType = (InstrumentType)archive.ReadByte();
            RelativeOrder = archive.ReadInt32();
            CommodityId = archive.ReadInt32();
            SymbolPrefixId = archive.ReadInt32();
            ListId = archive.ReadInt32();
            LiquidityBandId = (short)archive.ReadInt32();
            CalculatedTickSize = archive.ReadDouble();
            ContractScale = archive.ReadByte();
            CanTransmit = archive.ReadBool();
            ExpirationDateTime = archive.ReadDateTime();
            DoubleQuotesFromInstrumentKey = archive.ReadInt32();
            DerivedInstrumentsCount = archive.ReadNullableInt32();
            // Assigns new instances rather than filling the existing ones, so anything added
            // before reading is discarded.
            _contributorParameters = archive.ReadListOfT(ContributorParameter.Read);
            // ToDictionary throws ArgumentException if two items carry the same DialectCode.
            // Because ApplyDialectSymbolMetadata keys by its argument, an item stored under a
            // different key comes back under its own code.
            _dialectSymbolMetadatas = archive.ReadListOfT(DialectSymbolMetadata.Read).ToDictionary(item => item.DialectCode);
        }
    }
}
