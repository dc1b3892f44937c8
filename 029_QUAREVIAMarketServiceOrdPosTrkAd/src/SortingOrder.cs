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

        /// <summary>Same as Descending (128 Observers).</summary>
        Desc = Descending,

        /// <summary>Same as Undefined (128 OrdPosTrkUtil).</summary>
        None = Undefined,

        /// <summary>Same as Undefined (128 OrderQueryObserver).</summary>
        NotDefined = Undefined,

        /// <summary>SO_ASCENDING (002 AlgoOrderMonitorController; same value as the named member).</summary>
        SO_ASCENDING = Ascending,

        /// <summary>SO_DESCENDING (002 AlgoOrderMonitorController; same value as the named member).</summary>
        SO_DESCENDING = Descending,
    }
}
