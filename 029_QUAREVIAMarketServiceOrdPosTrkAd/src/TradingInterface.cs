namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum TradingInterface
    {
        /// <summary>
        /// Any is the default value of this enum.
        /// </summary>
        Any,
        HeadsUpDisplay,
        OrderView,
        ResponsiveDomTrader,
        DynamicDomTrader,

        /// <summary>
        /// Trading through the API (024 TradingAccountManager).
        /// </summary>
        Api,
    }
}
