/*
 * Defines a metric reporting contract keyed by category, action and label strings, with static
 * string fields holding category and action values for callers to pass.
 */
namespace QUAREVIA.Framework.Service.MetricsContract
{
	public interface IMetricReporter
	{

		/// <summary>
		/// Each call carries one event as three free strings.
		/// </summary>
		void Report(string category, string action, string label);
	}
}

namespace QUAREVIA.Framework.Service.MetricsContract
{
	public static class MetricCategory
	{
		public static string Charts = "Charts";
		public static string Studies = "Studies";
		public static string Conditions = "Conditions";
		public static string Labels = "Labels";
		public static string Symbols = "Symbols";
		public static string Monitors = "Monitors";
	}

	public static class MetricAction
	{
		public static string AddTo = "AddTo";
	}
}
