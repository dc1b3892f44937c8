namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderPlacementInterfaceId
    {
        /// <summary>
        /// Default value; the other names record which screen or position action placed the order.
        /// </summary>
        Undefined,
        PortfolioMonitor,
        PortfolioMonitorLiquidatePosition,
        PortfolioMonitorReversePosition,
        FxQuoteboard
    }
}
