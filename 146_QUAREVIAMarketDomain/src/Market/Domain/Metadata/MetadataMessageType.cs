/*
 * Numbers each metadata message and object type for the serialization factory; MessageRegistrator
 * pairs every member with its class.
 */
namespace QUAREVIA.Market.Domain.Metadata
{
    /// <summary>
    /// The types the metadata messages and metadata objects are registered under for
    /// serialization.
    /// </summary>
    public enum MetadataMessageType
    {
        /// <summary>
        /// Starting at 1 leaves 0, the default value, matching no member; later members count up by
        /// one from here.
        /// </summary>
        MetadataRequest = 1,
        MetadataResponse,
        MetadataUpdate,
        MetadataContainer,
        BatchInstrumentResolutionRequest,
        BatchInstrumentResolutionResponse,
        DialectUserInterfaceRequest,
        DialectUserInterfaceResponse,
        DialectMetadataRequest,
        ContributorMetadataRequest,
        HeSrcMarketStatusMappingMetadataRequest,
        MarketDataTagRequest,
        MarketDataTagResponse,
        InstrumentListRequest,
        InstrumentListResponse,
        InstrumentListItemUpdate,
        OptionListMetadataRequest,
        OptionListMetadataUpdate,
        SearchConditionsRequest,
        SearchConditionsResponse,
        SymbolSearchRequest,
        SymbolSearchResponse,
        /// <summary>
        /// Counting on from MetadataRequest = 1, InstrumentMetadata is 23, FutureInstrumentMetadata
        /// 24 and OptionInstrumentMetadata 25.
        /// </summary>
        InstrumentMetadata,
        FutureInstrumentMetadata,
        OptionInstrumentMetadata,
        CommodityMetadata,
        CurrencyMetadata,
        ExchangeMetadata,
        ContributorMetadata,
        OptionSeriesMetadata,
        PrefixMetadata,
        LiquidityBandMetadata,
        DialectMetadata,
        /// <summary>
        /// Last member, value 34; inserting a member anywhere above would renumber every later one.
        /// </summary>
        HeSrcMarketStatusMappingMetadata,
    }
}
