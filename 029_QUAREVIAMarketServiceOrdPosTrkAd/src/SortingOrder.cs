namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum SortingOrder
    {
        /// <summary>
        /// Default value, meaning no direction was set.
        /// </summary>
        Undefined,
        Ascending,
        Descending,

        /// <summary>Desc (128 Observers).</summary>
        Desc,

        /// <summary>None (128 OrdPosTrkUtil).</summary>
        None,

        /// <summary>Not defined (128 OrderQueryObserver).</summary>
        NotDefined,

        /// <summary>SO_ASCENDING (002 AlgoOrderMonitorController; same value as the named member).</summary>
        SO_ASCENDING = Ascending,

        /// <summary>SO_DESCENDING (002 AlgoOrderMonitorController; same value as the named member).</summary>
        SO_DESCENDING = Descending,
    }
}
