namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum PositionTrackingType
    {
        /// <summary>
        /// Net is the default value of this enum.
        /// </summary>
        Net,
        Implied,
        Explicit
    }
}
