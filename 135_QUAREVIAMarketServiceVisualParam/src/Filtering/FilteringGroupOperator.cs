namespace QUAREVIA.Market.Service.VisualParametersContract.Filtering
{
    public enum FilteringGroupOperator : byte
    {
        /// <summary>
        /// Filters are combined with AND here and with OR below.
        /// </summary>
        FilterWhenAllFiltersMatch,
        FilterWhenAnyFilterMatch,
    }
}
