/*
 * Declares a view-level contract that reports one symbol string per addition.
 */
namespace QUAREVIA.Framework.Service.MetricsContract
{
	public interface IViewMetricReporter
	{
		void ReportAddSymbol(string symbol);
	}
}
