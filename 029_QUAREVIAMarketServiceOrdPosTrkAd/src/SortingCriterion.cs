namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum SortingCriterion
    {
        /// <summary>
        /// Undefined is 0 and the numbering restarts at 2, so no member has value 1; keep the
        /// explicit numbers when editing.
        /// </summary>
        Undefined,
        Account = 2,
        Trader = 3,
        QuareviaId = 4,
        Symbol = 5,
        Time = 6,
        Status = 7,
        Type = 8,
        Side = 9,
        Quantity = 10,
        Price = 11,
        FillTime = 12,
        Checked = 13,
        UserAttribute = 14,

        /// <summary>
        /// Sort by the time of the last modification (024 WorkingOrderObserver).
        /// </summary>
        SortByModificationTime,

        /// <summary>Account id (128 OrderQueryObserver).</summary>
        AccountId,

        /// <summary>Client id (128 OrderQueryObserver).</summary>
        ClientId,

        /// <summary>Expiration time (128 OrderQueryObserver).</summary>
        ExpirationTime,

        /// <summary>Filled quantity (128 OrdPosTrkUtil).</summary>
        FilledQuantity,

        /// <summary>Good type (128 OrderQueryObserver).</summary>
        GoodType,

        /// <summary>Latest fill time (128 OrdPosTrkUtil).</summary>
        LatestFillTime,

        /// <summary>Latest status update time (128 OrdPosTrkUtil).</summary>
        LatestStatusUpdateTime,

        /// <summary>Limit price (128 OrdPosTrkUtil).</summary>
        LimitPrice,

        /// <summary>None (128 OrdPosTrkUtil).</summary>
        None,

        /// <summary>Order ack time (128 OrdPosTrkUtil).</summary>
        OrderAckTime,

        /// <summary>Order id (128 OrderQueryObserver).</summary>
        OrderId,

        /// <summary>Order status (128 OrdPosTrkUtil).</summary>
        OrderStatus,

        /// <summary>Order type (128 OrdPosTrkUtil).</summary>
        OrderType,

        /// <summary>Ordered quantity (128 OrdPosTrkUtil).</summary>
        OrderedQuantity,

        /// <summary>Qsignificant change time (128 OrderQueryObserver).</summary>
        QsignificantChangeTime,

        /// <summary>Remaining quantity (128 OrdPosTrkUtil, OrderQueryObserver).</summary>
        RemainingQuantity,

        /// <summary>Start time (128 OrderQueryObserver).</summary>
        StartTime,

        /// <summary>Stop price (128 OrdPosTrkUtil, OrderQueryObserver).</summary>
        StopPrice,

        /// <summary>Transactions (128 OrderQueryObserver).</summary>
        Transactions,

        /// <summary>SC_GW_ACCOUNT_ID (002 AlgoOrderMonitorController/OrderManager; same value as the named member).</summary>
        SC_GW_ACCOUNT_ID = Account,

        /// <summary>SC_SYMBOL (002 AlgoOrderMonitorController/OrderManager; same value as the named member).</summary>
        SC_SYMBOL = Symbol,

        /// <summary>SC_PLACE_TIME (002 AlgoOrderMonitorController/OrderManager; same value as the named member).</summary>
        SC_PLACE_TIME = OrderAckTime,

        /// <summary>SC_STATUS (002 AlgoOrderMonitorController/OrderManager; same value as the named member).</summary>
        SC_STATUS = OrderStatus,

        /// <summary>SC_TYPE (002 AlgoOrderMonitorController/OrderManager; same value as the named member).</summary>
        SC_TYPE = OrderType,

        /// <summary>SC_SIDE (002 AlgoOrderMonitorController/OrderManager; same value as the named member).</summary>
        SC_SIDE = Side,

        /// <summary>SC_QTY (002 AlgoOrderMonitorController/OrderManager; same value as the named member).</summary>
        SC_QTY = OrderedQuantity,

        /// <summary>SC_LAST_FILL_TIME (002 AlgoOrderMonitorController/OrderManager; same value as the named member).</summary>
        SC_LAST_FILL_TIME = LatestFillTime,

        /// <summary>SubmitTime (002 AlgoOrderMonitorController/OrderManager; same value as the named member).</summary>
        SubmitTime = OrderAckTime,
    }
}
