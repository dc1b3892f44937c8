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
        NumberOfStatuses,

        /// <summary>
        /// Order executed (024 OrderCollectionProvider).
        /// </summary>
        Executed,

        /// <summary>
        /// Order denied (024 OrderCollectionProvider).
        /// </summary>
        Denied,

        /// <summary>
        /// Order in a final state (024 WorkingOrderObserver).
        /// </summary>
        Final,

        /// <summary>
        /// Order no longer reported (024 WorkingOrderObserver).
        /// </summary>
        Missing,

        /// <summary>
        /// Order modified (024 WorkingOrderObserver).
        /// </summary>
        Modified,
    }
}
