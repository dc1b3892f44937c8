namespace QUAREVIA.Market.Service.VisualParametersContract.Filtering
{
    public enum FilteringGroupOperator : byte
    {
        /// <summary>
        /// Filters are combined with AND here and with OR below.
        /// </summary>
        FilterWhenAllFiltersMatch,
        FilterWhenAnyFilterMatch,
        /// <summary>Used by 143's CompositeFilter.</summary>
        Or = FilterWhenAnyFilterMatch,
        /// <summary>Used by 143's CompositeFilter.</summary>
        And = FilterWhenAllFiltersMatch
    }
}
