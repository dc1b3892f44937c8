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
        FxQuoteboard,

        /// <summary>BRS (128 OrdPosTrkUtil).</summary>
        BRS,

        /// <summary>Instant fire (128 OrdPosTrkUtil).</summary>
        InstantFire,

        /// <summary>None (128 OrdPosTrkUtil).</summary>
        None,

        /// <summary>SOI (128 OrdPosTrkUtil).</summary>
        SOI,

        /// <summary>User (128 OrdPosTrkUtil).</summary>
        User,

        /// <summary>QuareviaMonitor (072 OrderRoutingManager).</summary>
        QuareviaMonitor,

        /// <summary>TSW7 (072 PositionModificationManager).</summary>
        TSW7,

        /// <summary>TSW8 (072 PositionModificationManager).</summary>
        TSW8,

        /// <summary>Same as Undefined (032 OrderPlacementManager).</summary>
        Unknown = Undefined,
    }
}
