namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum PositionTrackingDay
    {
        /// <summary>
        /// Default value, meaning no day was chosen.
        /// </summary>
        Undefined,
        Current,
        Previous
    }
}
