/*
 * Adds label events for the portfolio monitor on top of the shared view-type suffixing.
 * Trading-entity and user-value-entity additions are both reported as a plain label addition, so
 * the metrics tell them apart only by the name passed as label.
 */
using QUAREVIA.Framework.Service.MetricsContract;
using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;

namespace QUAREVIA.Monitor.Service.Components.MetricReporter
{
    public sealed class PortfolioMonitorMetricReporter : MonitorMetricReporter, IPortfolioMonitorMetricReporter, IMonitorMetricReporter
    {
        public PortfolioMonitorMetricReporter(IMetricReporter metricReporter, string viewTypeName)
            : base(metricReporter, viewTypeName)
        {
        }

        public void ReportAddLabel(string labelName)
        {
            Report(MetricCategory.Labels, MetricAction.AddTo, labelName);
        }

        public void ReportAddTradingEntity(string tradingEntityName)
        {
            ReportAddLabel(tradingEntityName);
        }

        public void ReportUserValueEntity(string userValueEntityName)
        {
            ReportAddLabel(userValueEntityName);
        }
    }
}
