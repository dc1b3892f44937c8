/*
 * Mock reporter that first forwards every report to its owning manager's OnReportOccured and then
 * raises its own MetricReported with a value. The Report overloads pass the given value, or 1 when
 * none is given. ReportIncrement and ReportDecrement instead keep running counters, one for
 * unlabeled calls and one per label set, and report the updated count. The timer methods do
 * nothing, Enabled always reads true and ignores writes, and setting MetricUnit raises
 * PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.MetricsContract;

namespace QUAREVIA.Framework.Test.Mocks.Metrics
{
    [ExcludeFromCodeCoverage]
    public class MockMetricReporter : IMetricReporter
    {
        private readonly MetricManagerMockImpl _manager;
        private readonly QUAREVIA.Framework.Core.MetricsContract.MetricType _metricType;
        private MetricUnit _metricUnit;
        /// <summary>
        /// Counter for increments and decrements made with null or empty labels.
        /// </summary>
        private double _queueLen;

        /// <summary>
        /// Keys are label arrays, looked up through the supplied label-collection comparer instead
        /// of by array reference, so each caller's new array can reach an existing counter.
        /// </summary>
        private readonly Dictionary<(string, string)[], double> _queueLenByLabels = new Dictionary<(string, string)[], double>(LabelsComparer.LabelCollectionEqualityComparer.Comparer);

        public MockMetricReporter(MetricManagerMockImpl manager, QUAREVIA.Framework.Core.MetricsContract.MetricType metricType)
        {
            _manager = manager;
            _metricType = metricType;
        }

        public event EventHandler<QUAREVIA.Framework.Core.MetricsContract.MetricReporterEventArgs> MetricReported;
        public event EventHandler<EventArgs> PropertyChanged;

        public bool Enabled
        {
            get { return true; }
            set {}
        }

        public void Report()
        {
            _manager.FireReportingEvent(_metricType);

            // A report with no arguments counts as value 1 and carries null labels.
            onMetricReported(1, null);
        }

        public void Report(double value)
        {
            _manager.FireReportingEvent(_metricType, value);

            onMetricReported(value, null);
        }

        public void Report(double value, params (string, string)[] labelKeyValues)
        {
            _manager.FireReportingEvent(_metricType, value, labelKeyValues);

            onMetricReported(value, labelKeyValues);
        }

        public void ReportIncrement(params (string, string)[] labelKeyValues)
        {
            // The manager event always receives 1, while MetricReported receives the running count
            // for the label set.
            _manager.FireReportingEvent(_metricType, 1, labelKeyValues);

            if (labelKeyValues != null
                && labelKeyValues.Length > 0)
            {
                // TryGetValue leaves queueLen at 0 for an unseen label set, so the first increment
                // reports 1. For example, increment, increment, decrement on the same labels
                // reports 1, 2, 1.
                _queueLenByLabels.TryGetValue(labelKeyValues, out double queueLen);
                queueLen++;

                _queueLenByLabels[labelKeyValues] = queueLen;

                onMetricReported(queueLen, labelKeyValues);
            }
            else
            {
                _queueLen++;
                // The unlabeled path reports an empty label array, not null, unlike Report().
                onMetricReported(_queueLen, new (string, string)[0]);
            }
        }
        public void ReportDecrement(params (string, string)[] labelKeyValues)
        {
            // The manager event gets the same positive 1 as ReportIncrement, so its subscribers
            // cannot tell the two apart from the arguments.
            _manager.FireReportingEvent(_metricType, 1, labelKeyValues);

            if (labelKeyValues != null
                && labelKeyValues.Length > 0)
            {
                _queueLenByLabels.TryGetValue(labelKeyValues, out double queueLen);
                // There is no lower bound: a decrement on an unseen label set stores and reports
                // -1.
                queueLen--;

                _queueLenByLabels[labelKeyValues] = queueLen;

                onMetricReported(queueLen, labelKeyValues);
            }
            else
            {
                _queueLen--;
                onMetricReported(_queueLen, new (string, string)[0]);
            }
        }

        #region Timer Support

        public void CancelBegin(object obj)
        {
        }

        public void ReportBegin(object obj)
        {
        }

        public void ReportEnd(object obj)
        {
        }

        /// <summary>
        /// When a caller passes null explicitly, the labels array in the event arguments is null
        /// rather than empty.
        /// </summary>
        private void onMetricReported(double value, params (string, string)[] labelKeyValues)
        {
            if (MetricReported != null)
            {
                MetricReported(this, new MetricReporterEventArgs(_metricType, value, labelKeyValues));
            }
        }
        #endregion


        #region IMetricReporter implementation
        public MetricUnit MetricUnit
        {
            get { return _metricUnit; }
            set
            {
                _metricUnit = value;

                // Raised after the field is assigned, so handlers read the new unit.
                PropertyChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
