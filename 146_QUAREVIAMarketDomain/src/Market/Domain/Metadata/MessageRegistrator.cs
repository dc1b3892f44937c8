/*
 * Pairs each metadata message and metadata object type with its MetadataMessageType key in the
 * serialization factory, all in one static call. The 34 calls cover every member of
 * MetadataMessageType once, in the enum's own order. Adding a message therefore means adding both
 * an enum member and a line here, and keeping the two lists in the same order makes a missing or
 * doubled pairing easy to spot.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Metadata.Instrument;
using QUAREVIA.Market.Domain.Metadata.Protocol;

namespace QUAREVIA.Market.Domain.Metadata
{
    /// <summary>
    /// Registers the metadata messages and metadata objects with the serialization factory, so
    /// that the message processor can send and receive them and the metadata cache can store
    /// them. Registering again changes nothing.
    /// </summary>
    public static class MessageRegistrator
    {
        /// <summary>
        /// Registers every metadata message and metadata object type.
        /// </summary>
        public static void RegisterMessages()
        {
            // The key and the type must name the same message; nothing here checks that they
            // agree.
            SerializationFactory.RegisterMessage(MetadataMessageType.MetadataRequest, typeof(MetadataRequest));
            SerializationFactory.RegisterMessage(MetadataMessageType.MetadataResponse, typeof(MetadataResponse));
            // Registered as the closed type MetadataUpdate<MetadataContainer>, so only updates
            // carrying a MetadataContainer are known under this key.
            SerializationFactory.RegisterMessage(MetadataMessageType.MetadataUpdate, typeof(MetadataUpdate<MetadataContainer>));
            // MetadataContainer gets its own key, besides being nested by MetadataArchive inside
            // messages such as BatchInstrumentResolutionResponse.
            SerializationFactory.RegisterMessage(MetadataMessageType.MetadataContainer, typeof(MetadataContainer));
            // Requests and responses take separate keys, so each direction of an exchange is a
            // distinct registered message.
            SerializationFactory.RegisterMessage(MetadataMessageType.BatchInstrumentResolutionRequest, typeof(BatchInstrumentResolutionRequest));
            SerializationFactory.RegisterMessage(MetadataMessageType.BatchInstrumentResolutionResponse, typeof(BatchInstrumentResolutionResponse));
            SerializationFactory.RegisterMessage(MetadataMessageType.DialectUserInterfaceRequest, typeof(DialectUserInterfaceRequest));
            SerializationFactory.RegisterMessage(MetadataMessageType.DialectUserInterfaceResponse, typeof(DialectUserInterfaceResponse));
            SerializationFactory.RegisterMessage(MetadataMessageType.DialectMetadataRequest, typeof(DialectMetadataRequest));
            SerializationFactory.RegisterMessage(MetadataMessageType.ContributorMetadataRequest, typeof(ContributorMetadataRequest));
            SerializationFactory.RegisterMessage(MetadataMessageType.HeSrcMarketStatusMappingMetadataRequest, typeof(HeSrcMarketStatusMappingMetadataRequest));
            SerializationFactory.RegisterMessage(MetadataMessageType.MarketDataTagRequest, typeof(MarketDataTagRequest));
            SerializationFactory.RegisterMessage(MetadataMessageType.MarketDataTagResponse, typeof(MarketDataTagResponse));
            SerializationFactory.RegisterMessage(MetadataMessageType.InstrumentListRequest, typeof(InstrumentListRequest));
            SerializationFactory.RegisterMessage(MetadataMessageType.InstrumentListResponse, typeof(InstrumentListResponse));
            SerializationFactory.RegisterMessage(MetadataMessageType.InstrumentListItemUpdate, typeof(InstrumentListItemUpdate));
            SerializationFactory.RegisterMessage(MetadataMessageType.OptionListMetadataRequest, typeof(OptionListMetadataRequest));
            SerializationFactory.RegisterMessage(MetadataMessageType.OptionListMetadataUpdate, typeof(OptionListMetadataUpdate));
            SerializationFactory.RegisterMessage(MetadataMessageType.SearchConditionsRequest, typeof(SearchConditionsRequest));
            SerializationFactory.RegisterMessage(MetadataMessageType.SearchConditionsResponse, typeof(SearchConditionsResponse));
            SerializationFactory.RegisterMessage(MetadataMessageType.SymbolSearchRequest, typeof(SymbolSearchRequest));
            SerializationFactory.RegisterMessage(MetadataMessageType.SymbolSearchResponse, typeof(SymbolSearchResponse));
            // The three instrument classes get separate keys here, while inside other archives
            // MetadataArchive.WriteInstrument marks them with a kind byte of 0, 1 or 2 instead.
            SerializationFactory.RegisterMessage(MetadataMessageType.InstrumentMetadata, typeof(InstrumentMetadata));
            SerializationFactory.RegisterMessage(MetadataMessageType.FutureInstrumentMetadata, typeof(FutureInstrumentMetadata));
            SerializationFactory.RegisterMessage(MetadataMessageType.OptionInstrumentMetadata, typeof(OptionInstrumentMetadata));
            SerializationFactory.RegisterMessage(MetadataMessageType.CommodityMetadata, typeof(CommodityMetadata));
            SerializationFactory.RegisterMessage(MetadataMessageType.CurrencyMetadata, typeof(CurrencyMetadata));
            SerializationFactory.RegisterMessage(MetadataMessageType.ExchangeMetadata, typeof(ExchangeMetadata));
            SerializationFactory.RegisterMessage(MetadataMessageType.ContributorMetadata, typeof(ContributorMetadata));
            // OptionSeriesMetadata and PrefixMetadata write themselves through Serialize in a
            // fixed field order that ignores the version.
            SerializationFactory.RegisterMessage(MetadataMessageType.OptionSeriesMetadata, typeof(OptionSeriesMetadata));
            SerializationFactory.RegisterMessage(MetadataMessageType.PrefixMetadata, typeof(PrefixMetadata));
            SerializationFactory.RegisterMessage(MetadataMessageType.LiquidityBandMetadata, typeof(LiquidityBandMetadata));
            SerializationFactory.RegisterMessage(MetadataMessageType.DialectMetadata, typeof(DialectMetadata));
            // The last pairing matches the enum's last member, value 34. New types go after it so
            // that the implicit numbering of the earlier members stays put.
            SerializationFactory.RegisterMessage(MetadataMessageType.HeSrcMarketStatusMappingMetadata, typeof(HeSrcMarketStatusMappingMetadata));
        }
    }
}
