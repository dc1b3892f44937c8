namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum PositionTrackingDay
    {
        /// <summary>
        /// Default value, meaning no day was chosen.
        /// </summary>
        Undefined,
        Current,
        Previous,

        /// <summary>
        /// Position as of today (024).
        /// </summary>
        Today,

        /// <summary>
        /// Part opened yesterday (024).
        /// </summary>
        Yesterday,

        /// <summary>
        /// Part opened before yesterday (024).
        /// </summary>
        Older,

        /// <summary>
        /// Every day taken together (024, 072).
        /// </summary>
        All,

        /// <summary>Total (072 PositionManager).</summary>
        Total,

        /// <summary>Open (072 PositionManager).</summary>
        Open,

        /// <summary>Tradable (072 PositionManager).</summary>
        Tradable,

        /// <summary>ReducingIocOnly (072 PositionManager).</summary>
        ReducingIocOnly,

        /// <summary>Same as All: every day (128 OrdPosTrkUtil).</summary>
        Anytime = All,
    }
}
