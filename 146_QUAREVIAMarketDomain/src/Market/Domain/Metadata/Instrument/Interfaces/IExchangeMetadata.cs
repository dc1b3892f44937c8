using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
using QUAREVIA.Metadata.Domain.Metadata.Instrument;

namespace QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces
{
    /// <summary>
    /// Metadata of an exchange.
    /// </summary>
    public interface IExchangeMetadata : ISerializable
    {
        /// <summary>Gets the exchange id.</summary>
        int ExchangeId { get; }

        /// <summary>Gets the name.</summary>
        string Name { get; }

        /// <summary>Gets the abbreviation.</summary>
        string Abbreviation { get; }

        /// <summary>Gets the contract specification types the exchange supports.</summary>
        SupportedCSpecType SupportedCSpecTypes { get; }

        /// <summary>Gets how the exchange is shown in symbol lists.</summary>
        ExchangeDisplayType ExchangeDisplayType { get; }
    }
}
