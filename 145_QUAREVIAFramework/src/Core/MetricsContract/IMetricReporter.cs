namespace QUAREVIA.Framework.Core.MetricsContract
{
    using System;

    /// <summary>
    /// Reports the values of one metric: single values, counters and timed spans.
    /// </summary>
    public interface IMetricReporter
    {
        /// <summary>Raised with each reported value.</summary>
        event EventHandler<MetricReporterEventArgs> MetricReported;

        /// <summary>Raised when a property of the reporter changed.</summary>
        event EventHandler<EventArgs> PropertyChanged;

        /// <summary>Whether reports are recorded.</summary>
        bool Enabled { get; set; }

        /// <summary>Unit of the metric's values.</summary>
        MetricUnit MetricUnit { get; set; }

        /// <summary>Reports an occurrence.</summary>
        void Report();

        /// <summary>Reports a value.</summary>
        void Report(double value);

        /// <summary>Reports a value with labels.</summary>
        void Report(double value, params (string, string)[] labelKeyValues);

        /// <summary>Increments the counter of the labels.</summary>
        void ReportIncrement(params (string, string)[] labelKeyValues);

        /// <summary>Decrements the counter of the labels.</summary>
        void ReportDecrement(params (string, string)[] labelKeyValues);

        /// <summary>Starts timing a span identified by an object.</summary>
        void ReportBegin(object obj);

        /// <summary>Ends timing a span and reports its duration.</summary>
        void ReportEnd(object obj);

        /// <summary>Drops the timing of a span.</summary>
        void CancelBegin(object obj);
    }
}
