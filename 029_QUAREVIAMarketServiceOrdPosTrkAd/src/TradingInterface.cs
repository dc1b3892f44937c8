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

        /// <summary>Atomic (128 OrdPosTrkUtil).</summary>
        Atomic,

        /// <summary>Option (128 AstiEnablementsProvider).</summary>
        Option,

        /// <summary>Pairs trading (128 AstiEnablementsProvider).</summary>
        PairsTrading,

        /// <summary>Quote trading (128 AstiEnablementsProvider).</summary>
        QuoteTrading,

        /// <summary>Risk view (128 AstiEnablementsProvider).</summary>
        RiskView,

        /// <summary>Spot forex (128 AstiEnablementsProvider).</summary>
        SpotForex,
    }
}
