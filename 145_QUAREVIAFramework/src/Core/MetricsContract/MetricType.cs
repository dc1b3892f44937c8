namespace QUAREVIA.Framework.Core.MetricsContract
{
    /// <summary>
    /// A metric of the system.
    /// </summary>
    public enum MetricType
    {
    }
}
