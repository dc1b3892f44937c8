namespace QUAREVIA.Monitor.Domain.Data
{
    /// <summary>
    /// Defines order fill effect (affects on position).
    /// </summary>
    public enum OrderFillEffect
    {
        /// <summary>
        /// Undefined fill effect. 
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Fill Effect is Open Order. Can be used for Buy/Sell orders.
        /// </summary>
        Open = 1,
        /// <summary>
        /// Close, CloseYesterday and Auto are fixed at 2 to 4. Keep these numbers if the values are
        /// stored or exchanged.
        /// </summary>
        Close = 2,
        CloseYesterday = 3,
        Auto = 4,

        /// <summary>Net (072 OrderSpeculationTypeManager).</summary>
        Net,

        /// <summary>CloseOff (072 OrderSpeculationTypeManager).</summary>
        CloseOff,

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
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        MidPoint = 11,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        PlusOne = 12,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        Minus1 = 13,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        Minus2 = 14,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        Minus3 = 15,
        /// <summary>Used by 054's PortfolioMonitorMenu for SetToNoCoverage.</summary>
        NoCoverage = 16,
        /// <summary>Used by 054's PortfolioMonitorMenu for SetToPartialCoverage.</summary>
        Opening = Open,
        /// <summary>Used by 054's PortfolioMonitorMenu for SetToFullCoverage.</summary>
        Closing = Close,
        /// <summary>Used by 054's PortfolioMonitorMenu for SetToOverHedged.</summary>
        ClosingAndOpening = ReverseOutPosition,
        /// <summary>Used by 054's PortfolioMonitorMenu for SetToBeforeOfPosition.</summary>
        Unknown = Undefined
    }
}
