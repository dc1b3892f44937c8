namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderStatus
    {
        /// <summary>
        /// NumberOfStatuses is last, so it equals the count of real statuses; a new status must go
        /// before it.
        /// </summary>
        Unknown,
        InClient,
        InTransit,
        RejectedByGateway,
        InOrderBook,
        InTransitTimeout,
        RejectedByFcm,
        Expired,
        InCancel,
        InModify,
        InActivate,
        Cancelled,
        Filled,
        Parked,
        Disconnected,
        Contingent,
        Busted,
        ActiveAt,
        NumberOfStatuses
    }
}
