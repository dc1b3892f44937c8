using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data.Metadata.Streaming;
using QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums;

namespace QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces
{
    /// <summary>
    /// Metadata of an instrument: its names, its place in the instrument tree and its trading
    /// parameters.
    /// </summary>
    public interface IInstrumentMetadata : ISerializable
    {
        /// <summary>Gets the instrument id.</summary>
        int InstrumentId { get; }

        /// <summary>Gets the full symbol, e.g. "F.US.EPZ23"; its first letter is the contract specification type code.</summary>
        string FullName { get; }

        /// <summary>Gets the symbol to show.</summary>
        string DisplayName { get; }

        /// <summary>Gets the name of the instrument at the gateway.</summary>
        string GatewayInstrumentName { get; }

        /// <summary>Gets the description.</summary>
        string Description { get; }

        /// <summary>Gets the alias name of a bond.</summary>
        string BondAliasName { get; }

        /// <summary>Gets the alias description of a bond.</summary>
        string BondAliasDescription { get; }

        /// <summary>Gets the symbol prefix.</summary>
        string QUAREVIASymbolPrefix { get; }

        /// <summary>Gets the symbol suffix (e.g. the contract month).</summary>
        string QUAREVIASymbolSuffix { get; }

        /// <summary>Gets the contract specification type code, e.g. "F".</summary>
        string CSpecTypeCode { get; }

        /// <summary>Gets the contract specification type.</summary>
        CSpecType CSpecType { get; }

        /// <summary>Gets the kind of the instrument in the instrument tree.</summary>
        InstrumentType InstrumentType { get; }

        /// <summary>Gets the order of the instrument among its siblings (e.g. 1 for the front month).</summary>
        int RelativeOrder { get; }

        /// <summary>Gets the commodity id.</summary>
        int CommodityId { get; }

        /// <summary>Gets the symbol prefix id.</summary>
        int SymbolPrefixId { get; }

        /// <summary>Gets the id of the list the instrument belongs to.</summary>
        int ListId { get; }

        /// <summary>Gets the liquidity band id; short.MinValue when the commodity's band applies.</summary>
        short LiquidityBandId { get; }

        /// <summary>Gets the tick size.</summary>
        double CalculatedTickSize { get; }

        /// <summary>Gets the price scale code (see the display scale codes).</summary>
        byte ContractScale { get; }

        /// <summary>Gets whether orders for the instrument may be transmitted.</summary>
        bool CanTransmit { get; }

        /// <summary>Gets the expiration.</summary>
        DateTime ExpirationDateTime { get; }

        /// <summary>Gets the key of the instrument whose quotes this one doubles; 0 for none.</summary>
        int DoubleQuotesFromInstrumentKey { get; }

        /// <summary>Gets the number of derived instruments, if known.</summary>
        int? DerivedInstrumentsCount { get; }

        /// <summary>Gets the contributor parameters.</summary>
        IEnumerable<ContributorParameter> ContributorParameters { get; }

        /// <summary>Gets the symbols of the instrument in other dialects.</summary>
        ICollection<DialectSymbolMetadata> DialectSymbolMetadatas { get; }

        /// <summary>Gets the symbol of the instrument in a dialect, or null.</summary>
        DialectSymbolMetadata GetDialectSymbolMetadata(byte dialectCode);

        /// <summary>Sets the symbol of the instrument in a dialect.</summary>
        void ApplyDialectSymbolMetadata(byte dialectCode, DialectSymbolMetadata dialectSymbolMetadata);
    }
}
