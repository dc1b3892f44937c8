namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderSpeculationType
    {
        /// <summary>
        /// Default value, meaning no speculation type was set.
        /// </summary>
        Undefined,
        Speculation,
        Arbitrage,
        Hedge,

        /// <summary>Hedging (128 OrdPosTrkUtil).</summary>
        Hedging,

        /// <summary>None (128 OrdPosTrkUtil).</summary>
        None,

        /// <summary>Speculative (128 OrdPosTrkUtil).</summary>
        Speculative,

        /// <summary>Not set, as <see cref="Undefined"/> (072 OrdersUtility).</summary>
        Unset = Undefined,

        /// <summary>Regular (not speculative, not hedge) order (032 OrderPropertiesManager).</summary>
        Regular = Speculative + 1,

        /// <summary>Non-speculative hedge order (032 OrderPropertiesManager).</summary>
        NonSpeculativeHedge = Speculative + 2,

        /// <summary>Same as Speculation (054's PortfolioMonitorMenu).</summary>
        OnlySpeculationOrder = Speculation,

        /// <summary>Same as Hedge (054's PortfolioMonitorMenu).</summary>
        OnlyHedgeOrder = Hedge,

        /// <summary>Same as Hedging (054's PortfolioMonitorMenu).</summary>
        PossibleHedgeOrder = Hedging,
    }
}
