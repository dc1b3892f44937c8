namespace QUAREVIA.Monitor.Domain.Data
{
    /// <summary>
    /// Defines order speculation type
    /// </summary>
    public enum OrderSpeculationType
    {
        /// <summary>
        /// Undefined type
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Speculation type
        /// </summary>
        Speculation = 1,
        /// <summary>
        /// Arbitrage type
        /// </summary>
        Arbitrage = 2,
        /// <summary>
        /// Hedge type
        /// </summary>
        Hedge = 3,

        /// <summary>None (072 OrderSpeculationTypeManager).</summary>
        None,

        /// <summary>Original (072 TradingControlManager).</summary>
        Original,

        /// <summary>Not set, as <see cref="Undefined"/> (072 OrdersUtility).</summary>
        Unset = Undefined,

        /// <summary>Same as <see cref="Speculation"/> (072 OrdersUtility).</summary>
        Speculative = Speculation,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        BidAsk = 6,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        BidAskMidpoint = 7,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        SpokenBidAsk = 8
    }
}
