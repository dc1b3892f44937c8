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
    }
}
