namespace QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker
{
    using QUAREVIA.Framework.Core.Utility.Diagnostics;

    /// <summary>
    /// Hands out performance reporters that write the measured durations to the log.
    /// </summary>
    public static class PerformanceLog
    {
        /// <summary>
        /// Sets <paramref name="reporter"/> to a reporter of the counter named by
        /// <paramref name="counter"/> (an enumeration member or any object whose text names it).
        /// </summary>
        public static void GetReporter<TCounter>(TCounter counter, ref IPerformanceMetricReporter reporter)
        {
            reporter = new LoggingPerformanceMetricReporter(counter.ToString());
        }
    }
}
