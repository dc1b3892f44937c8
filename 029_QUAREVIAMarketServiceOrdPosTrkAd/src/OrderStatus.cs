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

        /// <summary>Acked (128 OrdPosTrkUtil).</summary>
        Acked,

        /// <summary>At exchange (128 OrdPosTrkUtility).</summary>
        AtExchange,

        /// <summary>Cancelling (128 OrdPosTrkUtility).</summary>
        Cancelling,

        /// <summary>Cxl fail (128 OrdPosTrkUtil).</summary>
        CxlFail,

        /// <summary>Cxl pend (128 OrdPosTrkUtil).</summary>
        CxlPend,

        /// <summary>Cxl req (128 OrdPosTrkUtil).</summary>
        CxlReq,

        /// <summary>In market (128 OrdPosTrkUtility).</summary>
        InMarket,

        /// <summary>Invalid order (128 OrdPosTrkUtility).</summary>
        InvalidOrder,

        /// <summary>Mod pend (128 OrdPosTrkUtil).</summary>
        ModPend,

        /// <summary>Mod req (128 OrdPosTrkUtil).</summary>
        ModReq,

        /// <summary>Modifying (128 OrdPosTrkUtility).</summary>
        Modifying,

        /// <summary>Mod (128 OrdPosTrkUtil).</summary>
        Mod,

        /// <summary>Opened (128 OrdPosTrkUtil).</summary>
        Opened,

        /// <summary>Part fill (128 OrdPosTrkUtil).</summary>
        PartFill,

        /// <summary>Pending at exchange (128 OrdPosTrkUtility).</summary>
        PendingAtExchange,

        /// <summary>Pending cancel (128 OrdPosTrkUtility).</summary>
        PendingCancel,

        /// <summary>Pending insert (128 OrdPosTrkUtility).</summary>
        PendingInsert,

        /// <summary>Pending modify (128 OrdPosTrkUtility).</summary>
        PendingModify,

        /// <summary>Pending transfer (128 OrdPosTrkUtility).</summary>
        PendingTransfer,

        /// <summary>Pending triggered order (128 OrdPosTrkUtility).</summary>
        PendingTriggeredOrder,

        /// <summary>Recovery (128 OrdPosTrkUtil).</summary>
        Recovery,

        /// <summary>Rout fail (128 OrdPosTrkUtil).</summary>
        RoutFail,

        /// <summary>Routed (128 OrdPosTrkUtil).</summary>
        Routed,

        /// <summary>Suspended (128 OrdPosTrkUtil).</summary>
        Suspended,

        /// <summary>Timeout (128 OrdPosTrkUtil).</summary>
        Timeout,

        /// <summary>Triggered order pending (128 OrdPosTrkUtility).</summary>
        TriggeredOrderPending,

        /// <summary>Triggered (128 OrdPosTrkUtil).</summary>
        Triggered,

        /// <summary>Working (128 OrdPosTrkUtil, OrdPosTrkUtility).</summary>
        Working,
        /// <summary>Used by 143's TradingNotificationsManager.</summary>
        SimulatedFilledApproved = 52,
        /// <summary>Used by 143's TradingNotificationsManager.</summary>
        PartiallyFilled = PartFill,
        /// <summary>Used by 143's TradingNotificationsManager.</summary>
        Rejected = 53,
        /// <summary>Used by 143's TradingNotificationsManager.</summary>
        Canceled = Cancelled,
        /// <summary>Used by 143's TradingNotificationsManager.</summary>
        RejectedByServer = 54
    }
}
