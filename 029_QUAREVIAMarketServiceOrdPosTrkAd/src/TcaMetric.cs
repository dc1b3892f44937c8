/*
 * Names a metric and its TcaMetricType; both values are stored without validation.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public sealed class TcaMetric
    {
		public TcaMetric(string metricName, TcaMetricType metricType)
		{
			MetricName = metricName;
			MetricType = metricType;
		}

		public string MetricName { get; private set; }
		
		public TcaMetricType MetricType { get; private set; }
	}
}
