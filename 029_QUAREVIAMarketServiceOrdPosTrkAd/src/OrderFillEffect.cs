namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderFillEffect
    {
        /// <summary>
        /// Default value; Auto is one of the choices IOrdPosTrkUtility can include or leave out of
        /// its list of fill effects.
        /// </summary>
        Undefined,
        Open,
        Close,
        CloseYesterday,
        Auto,

        /// <summary>Automatic (128 OrdPosTrkUtility).</summary>
        Automatic,

        /// <summary>Buy (128 OrdPosTrkUtility).</summary>
        Buy,

        /// <summary>Expansion (128 OrdPosTrkUtil).</summary>
        Expansion,

        /// <summary>Hedged (128 OrdPosTrkUtility).</summary>
        Hedged,

        /// <summary>Open close (128 OrdPosTrkUtility).</summary>
        OpenClose,

        /// <summary>Other (128 OrdPosTrkUtil).</summary>
        Other,

        /// <summary>Reduction (128 OrdPosTrkUtil).</summary>
        Reduction,

        /// <summary>Reversal (128 OrdPosTrkUtil).</summary>
        Reversal,

        /// <summary>Sell (128 OrdPosTrkUtility).</summary>
        Sell,

        /// <summary>Unknown (128 OrdPosTrkUtil).</summary>
        Unknown,

        /// <summary>AddToPosition (072 OrdersUtility).</summary>
        AddToPosition,

        /// <summary>ReverseOutPosition (072 OrdersUtility).</summary>
        ReverseOutPosition,

        /// <summary>Offset (072 OrdersUtility).</summary>
        Offset,

        /// <summary>ReduceOrClosePosition (072 OrdersUtility).</summary>
        ReduceOrClosePosition,

        /// <summary>Not set, as <see cref="Undefined"/> (072 OrdersUtility).</summary>
        Unset = Undefined,

        /// <summary>The account default fill effect (032 OrderPropertiesManager.GetPreferredOrderFillEffect).</summary>
        Default = ReduceOrClosePosition + 1,

        /// <summary>No fill effect, for roots without open/close type (032 OrderPropertiesManager.GetPreferredOrderFillEffect).</summary>
        None = ReduceOrClosePosition + 2,

        /// <summary>Same as None (054's PortfolioMonitorMenu).</summary>
        NoCoverage = None,

        /// <summary>Same as Open (054's PortfolioMonitorMenu).</summary>
        Opening = Open,

        /// <summary>Same as Close (054's PortfolioMonitorMenu).</summary>
        Closing = Close,

        /// <summary>Same as OpenClose (054's PortfolioMonitorMenu).</summary>
        ClosingAndOpening = OpenClose,
    }
}
