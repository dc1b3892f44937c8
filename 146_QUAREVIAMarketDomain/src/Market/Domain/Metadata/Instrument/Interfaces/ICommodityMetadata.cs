using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data.Metadata.Streaming;

namespace QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces
{
    /// <summary>
    /// Metadata of a commodity: the contract terms shared by its instruments.
    /// </summary>
    public interface ICommodityMetadata : ISerializable
    {
        /// <summary>Gets the commodity id.</summary>
        int CommodityId { get; }

        /// <summary>Gets the kind of the commodity.</summary>
        TickerPlantCommodityType CommodityType { get; }

        /// <summary>Gets the exchange id.</summary>
        int ExchangeId { get; }

        /// <summary>Gets the exchange id of the legacy lookup.</summary>
        short LegacyLookupExchangeId { get; }

        /// <summary>Gets the currency id.</summary>
        int CurrencyId { get; }

        /// <summary>Gets the country code.</summary>
        string CountryCode { get; }

        /// <summary>Gets the liquidity band id of the commodity's instruments.</summary>
        short LiquidityBandId { get; }

        /// <summary>Gets the contract size as text.</summary>
        string ContractSize { get; }

        /// <summary>Gets the limit move as text.</summary>
        string LimitMove { get; }

        /// <summary>Gets the note.</summary>
        string Note { get; }

        /// <summary>Gets the unit prices are quoted in.</summary>
        string QuotedIn { get; }

        /// <summary>Gets the initial margin.</summary>
        int InitialMargin { get; }

        /// <summary>Gets the maintenance margin.</summary>
        int MaintenanceMargin { get; }

        /// <summary>Gets the minimum tick size.</summary>
        double MinTickSize { get; }

        /// <summary>Gets the value of a tick.</summary>
        double TickValue { get; }

        /// <summary>Gets the decimal exponent of fractional volumes.</summary>
        int FractionalVolumeScaleExponent { get; }

        /// <summary>Gets the option style.</summary>
        int OptionStyle { get; }

        /// <summary>Gets the ids of the commodity's symbol prefixes.</summary>
        IEnumerable<int> PrefixMetadataIds { get; }

        /// <summary>Gets the number of the commodity's instruments of a kind, if known.</summary>
        int? InstrumentsCountOfType(InstrumentType instrumentType);
    }
}
