using System;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces
{
    /// <summary>
    /// Metadata of an option series: the options of one underlying and expiration.
    /// </summary>
    public interface IOptionSeriesMetadata : ISerializable
    {
        /// <summary>Gets the option series id.</summary>
        int OptionSeriesId { get; }

        /// <summary>Gets the display symbol.</summary>
        string Symbol { get; }

        /// <summary>Gets the description.</summary>
        string Description { get; }

        /// <summary>Gets the expiration.</summary>
        DateTime ExpirationDateTime { get; }

        /// <summary>Gets the month of the series (1 to 12).</summary>
        int MonthCd { get; }

        /// <summary>Gets the year of the series.</summary>
        int Year { get; }

        /// <summary>Gets whether the series has instruments that can be traded.</summary>
        bool HasTradableInstruments { get; }

        /// <summary>Gets the key of the series' symbol prefix.</summary>
        int SymbolPrefixKey { get; }
    }
}
