namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum SortingOrder
    {
        /// <summary>
        /// Default value, meaning no direction was set.
        /// </summary>
        Undefined,
        Ascending,
        Descending
    }
}
