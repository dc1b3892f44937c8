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
    }
}
