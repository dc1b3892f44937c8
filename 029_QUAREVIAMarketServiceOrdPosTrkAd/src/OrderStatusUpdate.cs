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
    }
}
