using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces
{
    /// <summary>
    /// Metadata of a currency.
    /// </summary>
    public interface ICurrencyMetadata : ISerializable
    {
        /// <summary>Gets the currency id.</summary>
        int CurrencyId { get; }

        /// <summary>Gets the currency name, e.g. "USD".</summary>
        string CurrencyName { get; }
    }
}
