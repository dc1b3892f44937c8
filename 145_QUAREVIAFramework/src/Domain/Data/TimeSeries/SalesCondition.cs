namespace QUAREVIA.Framework.Domain.Data.TimeSeries
{
    /// <summary>
    /// Sales condition of the trades a time series is built from (host codes).
    /// </summary>
    public enum SalesCondition
    {
        /// <summary>
        /// Trades of all sales conditions.
        /// </summary>
        All = 0,
    }
}
