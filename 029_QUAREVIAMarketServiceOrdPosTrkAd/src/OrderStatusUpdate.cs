namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderStatusUpdate
    {
        /// <summary>
        /// Generic is the default value of this enum.
        /// </summary>
        Generic,
        OrderPlaced,
        ActionCancelled,
        InActivate,
        InModify,
        InCancel,

        /// <summary>
        /// Update caused by a cancel (024 WorkingOrderObserver).
        /// </summary>
        Cancel,

        /// <summary>Failure (128 OrdPosTrkUtil).</summary>
        Failure,

        /// <summary>Filled (128 OrdPosTrkUtil).</summary>
        Filled,

        /// <summary>None (128 OrdPosTrkUtil).</summary>
        None,

        /// <summary>Order routed (128 OrdPosTrkUtil).</summary>
        OrderRouted,

        /// <summary>Recovery (128 OrdPosTrkUtil).</summary>
        Recovery,

        /// <summary>Success (128 OrdPosTrkUtil).</summary>
        Success,
        /// <summary>Used by 143's TradingNotificationsManager.</summary>
        Changed = 13
    }
}
