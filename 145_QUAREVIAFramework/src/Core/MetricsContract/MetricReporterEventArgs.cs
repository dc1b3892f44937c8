namespace QUAREVIA.Framework.Core.MetricsContract
{
    using System;

    /// <summary>
    /// A reported metric value.
    /// </summary>
    public class MetricReporterEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public MetricReporterEventArgs(MetricType metricType, double value, (string, string)[] labelKeyValues)
        {
            MetricType = metricType;
            Value = value;
            LabelKeyValues = labelKeyValues;
        }

        /// <summary>The metric.</summary>
        public MetricType MetricType { get; private set; }

        /// <summary>The value.</summary>
        public double Value { get; private set; }

        /// <summary>The labels (key, value) of the value; may be null.</summary>
        public (string, string)[] LabelKeyValues { get; private set; }
    }
}
