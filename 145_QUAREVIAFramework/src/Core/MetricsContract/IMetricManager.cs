namespace QUAREVIA.Framework.Core.MetricsContract
{
    using System.Collections;

    /// <summary>
    /// Hands out the reporters of the system's metrics.
    /// </summary>
    public interface IMetricManager
    {
        /// <summary>
        /// Configures the metrics and the sinks they are reported to.
        /// </summary>
        void Configure(IEnumerable systemMetrics, IEnumerable systemSinks);

        /// <summary>
        /// The reporter of a metric.
        /// </summary>
        IMetricReporter GetReporter(MetricType metricType);
    }
}
