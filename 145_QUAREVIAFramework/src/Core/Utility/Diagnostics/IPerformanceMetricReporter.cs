namespace QUAREVIA.Framework.Core.Utility.Diagnostics
{
    /// <summary>
    /// Measures one operation at a time: <see cref="BeginReport"/> starts the measurement,
    /// <see cref="EndReport"/> completes and reports it, <see cref="CancelReport"/> drops it.
    /// </summary>
    public interface IPerformanceMetricReporter
    {
        /// <summary>Starts measuring.</summary>
        void BeginReport();

        /// <summary>Stops measuring and reports the result.</summary>
        void EndReport();

        /// <summary>Stops measuring without reporting.</summary>
        void CancelReport();
    }
}
