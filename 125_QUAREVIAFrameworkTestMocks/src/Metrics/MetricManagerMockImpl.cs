/*
 * Stands in for the metric manager in tests. GetReporter hands out one MockMetricReporter per
 * metric type and caches it, so repeated lookups return the same instance. Each reporter keeps a
 * reference back to this manager and calls FireReportingEvent, so a subscriber to OnReportOccured
 * sees reports from every reporter the manager created. Configure ignores both of its inputs and
 * only raises ConfigurationUpdated, which lets a test see that configuration took place.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace QUAREVIA.Framework.Test.Mocks.Metrics
{
    [ExcludeFromCodeCoverage]
    public sealed class MetricManagerMockImpl : QUAREVIA.Framework.Core.MetricsContract.IMetricManager
    {
        /// <summary>
        /// Filled lazily by GetReporter and never cleared, so a reporter and its event
        /// subscriptions last as long as this manager.
        /// </summary>
        private readonly IDictionary<QUAREVIA.Framework.Core.MetricsContract.MetricType, QUAREVIA.Framework.Core.MetricsContract.IMetricReporter> _reportersByMetricType = new Dictionary<QUAREVIA.Framework.Core.MetricsContract.MetricType, QUAREVIA.Framework.Core.MetricsContract.IMetricReporter>();

        public event EventHandler<ReportArguments> OnReportOccured;

        /// <summary>
        /// When a reporter calls Report() with no arguments, params gives an empty array, so
        /// subscribers get an empty Parameters array rather than null.
        /// </summary>
        public void FireReportingEvent(QUAREVIA.Framework.Core.MetricsContract.MetricType type, params object[] parameters)
        {
            if (OnReportOccured != null)
            {
                OnReportOccured(this, new ReportArguments(type, parameters));
            }
        }

        public event EventHandler ConfigurationUpdated;

        #region IMetricManager Members

        public void Configure(System.Collections.IEnumerable systemMetrics, System.Collections.IEnumerable systemSinks)
        {
            // Both arguments are ignored; only the notification is observable.
            if (ConfigurationUpdated != null)
                ConfigurationUpdated(this, EventArgs.Empty);
        }

        public QUAREVIA.Framework.Core.MetricsContract.IMetricReporter GetReporter(QUAREVIA.Framework.Core.MetricsContract.MetricType metricType)
        {
            QUAREVIA.Framework.Core.MetricsContract.IMetricReporter reporter;

            // The first request for a type creates and stores the reporter. Later requests return
            // that same instance, so counters and handlers on it carry over.
            if (!_reportersByMetricType.TryGetValue(metricType, out reporter))
            {
                reporter = new MockMetricReporter(this, metricType);
                _reportersByMetricType.Add(metricType, reporter);
            }

            return reporter;
        }

        #endregion

        [ExcludeFromCodeCoverage]
        public class ReportArguments : EventArgs
        {
            private QUAREVIA.Framework.Core.MetricsContract.MetricType _metricType;
            private object[] _params;

            public ReportArguments(QUAREVIA.Framework.Core.MetricsContract.MetricType metricType, params object[] parameters)
            {
                _metricType = metricType;
                _params = parameters;
            }

            public object[] Parameters
            {
                get { return _params; }                
            }

            public QUAREVIA.Framework.Core.MetricsContract.MetricType MetricType
            {
                get { return _metricType; }
            }
        }
    }
}
