namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View
{
    /// <summary>
    /// Stores the sorting data.
    /// </summary>
    public sealed class SortingData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SortingData"/> class.
        /// </summary>
        /// <param name="sortingType">Sorting type.</param>
        /// <param name="sortOrder">Sort order.</param>
        public SortingData(SortingType sortingType, SortOrder sortOrder)
        {
            // The pair is stored without any check. The class is read-only after construction, so
            // a new instance is needed to change the sort.
            SortingType = sortingType;
            SortOrder = sortOrder;
        }

        /// <summary>
        /// Gets the sorting type.
        /// </summary>
        public SortingType SortingType { get; private set; }

        /// <summary>
        /// Gets the sort order.
        /// </summary>
        public SortOrder SortOrder { get; private set; }
    }
}
