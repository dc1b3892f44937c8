namespace QUAREVIA.Framework.Core.MetricsContract
{
    /// <summary>
    /// Unit of a metric's values.
    /// </summary>
    public enum MetricUnit
    {
    }
}
