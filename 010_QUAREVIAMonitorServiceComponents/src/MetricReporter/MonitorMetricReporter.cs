/*
 * Reports monitor add events to a general metric reporter: charts, studies and conditions each go
 * out with their own category, the AddTo action and the item name as label. The protected Report
 * suffixes the action with the view type name fixed at construction, and subclasses reuse it for
 * their own events.
 */
using QUAREVIA.Framework.Service.MetricsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;

namespace QUAREVIA.Monitor.Service.Components.MetricReporter
{
    public class MonitorMetricReporter : IMonitorMetricReporter
    {
        private readonly string _viewTypeName;
        private readonly IMetricReporter _metricReporter;

        public MonitorMetricReporter(IMetricReporter metricReporter, string viewTypeName)
        {
            _metricReporter = QUAREVIAUtils.EnsureArgumentNotNull(metricReporter, "metricReporter");
            _viewTypeName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(viewTypeName, "viewTypeName");
        }

        public void ReportAddChart(string chartTypeName)
        {
            Report(MetricCategory.Charts, MetricAction.AddTo, chartTypeName);
        }

        public void ReportAddStudy(string studyName)
        {
            Report(MetricCategory.Studies, MetricAction.AddTo, studyName);
        }

        public void ReportAddCondition(string conditionName)
        {
            Report(MetricCategory.Conditions, MetricAction.AddTo, conditionName);
        }

        protected void Report(string category, string action, string label)
        {
            // The view type is joined to the action with no separator, so each view type gets its
            // own action name for the same add event.
            _metricReporter.Report(category, action + _viewTypeName, label);
        }
    }
}
