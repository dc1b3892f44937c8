namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderDuration
    {
        /// <summary>
        /// Default value, held when no duration was set.
        /// </summary>
        DurationUndefined,
        DurationDay,
        DurationGtc,
        DurationGtd,
        DurationFak,
        DurationFok,
        DurationAto,
        DurationAtc,
        DurationDayGtt,
        DurationGtt
    }
}
