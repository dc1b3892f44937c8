namespace QUAREVIA.Framework.Domain.Data.TimeSeries
{
    /// <summary>
    /// Filters of the ticks a time series is built from (bit flags; host codes).
    /// </summary>
    [System.Flags]
    public enum TickFilters
    {
        /// <summary>
        /// No filter: all ticks.
        /// </summary>
        None = 0,
    }
}
