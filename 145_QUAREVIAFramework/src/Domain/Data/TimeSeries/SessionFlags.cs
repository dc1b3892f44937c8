namespace QUAREVIA.Framework.Domain.Data.TimeSeries
{
    /// <summary>
    /// Flags of the sessions a time series is built from (bit flags).
    /// </summary>
    [System.Flags]
    public enum SessionFlags
    {
        /// <summary>
        /// No flags.
        /// </summary>
        None = 0,
    }
}
