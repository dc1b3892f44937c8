namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderStatusFilter
    {
        /// <summary>
        /// Default value, distinct from All.
        /// </summary>
        Undefined,
        All,
        NotFinal,
        Final,
        Filled,
        Exception,
        Parked,
        Cancelled,


        /// <summary>Cancelled orders (128 OrdPosTrkUtil).</summary>
        CancelledOrders,

        /// <summary>Live orders (128 OrdPosTrkUtil).</summary>
        LiveOrders,

        /// <summary>Matching exact (128 OrdPosTrkUtil).</summary>
        MatchingExact,

        /// <summary>None (128 OrdPosTrkUtil).</summary>
        None,

        /// <summary>Open (128 OrdPosTrkUtil).</summary>
        Open,

        /// <summary>Triggered orders (128 OrdPosTrkUtil).</summary>
        TriggeredOrders,

        /// <summary>OpenOrders (072 OrderNotificationManager).</summary>
        OpenOrders,

        /// <summary>Working (002 AlgoOrderMonitorUtility/ChildOrderManager; same value as the named member).</summary>
        Working = LiveOrders,

        /// <summary>AllInLookBack (002 AlgoOrderMonitorUtility/ChildOrderManager; same value as the named member).</summary>
        AllInLookBack = All,

        /// <summary>Same as All: every status (128 OrdPosTrkUtil).</summary>
        Any = All,
        /// <summary>Used by 143's StackedOrdersController.</summary>
        HangOnly = 15
    }
}
