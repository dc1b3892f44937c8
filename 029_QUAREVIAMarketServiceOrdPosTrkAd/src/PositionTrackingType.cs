namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum PositionTrackingType
    {
        /// <summary>
        /// Net is the default value of this enum.
        /// </summary>
        Net,
        Implied,
        Explicit,

        /// <summary>
        /// One position per account (024 ContractRootSettingsProvider, AggregatingPositionObserver).
        /// </summary>
        ByAccount,

        /// <summary>
        /// Positions split by order side (024).
        /// </summary>
        ByAccountAndOrderSide,

        /// <summary>
        /// Positions split by tracking day (024).
        /// </summary>
        ByAccountAndPositionTrackingDay,

        /// <summary>
        /// Long and short positions apart (024 PositionQuantityDataObserver).
        /// </summary>
        Detailed,

        /// <summary>
        /// Long and short positions apart, per day (024 PositionQuantityDataObserver).
        /// </summary>
        DetailedPerDay,

        /// <summary>FIFO (128 OrdPosTrkUtil).</summary>
        FIFO,

        /// <summary>Gross (128 OrdPosTrkUtil).</summary>
        Gross,

        /// <summary>Hedged position (128 OrdPosTrkUtility).</summary>
        HedgedPosition,

        /// <summary>Position attachment (128 ContractRootSettingsObserver).</summary>
        PositionAttachment,

        /// <summary>Position less (128 ContractRootSettingsObserver).</summary>
        PositionLess,

        /// <summary>Same as Net: a contract root's net position tracking (128 ContractRootSettingsObserver).</summary>
        Position = Net,
    }
}
