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
        Cancelled
    }
}
