namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderType
    {
        /// <summary>
        /// Default value, meaning no order type was set.
        /// </summary>
        Undefined,
        Market,
        Limit,
        Stop,
        StopLimit,

        /// <summary>None (128 OrdPosTrkUtil).</summary>
        None,

        /// <summary>Sweep (072 TradingControlManager).</summary>
        Sweep,
        /// <summary>Used by 143's OrderPriceHighlightingManager.</summary>
        StopLimitMarket = 7,

        /// <summary>Same as Undefined (032 OrderPlacementManager).</summary>
        Unknown = Undefined,
    }
}
