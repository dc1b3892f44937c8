/*
 * Performs no action for the begin, end and cancel calls of IPerformanceMetricReporter.
 */
namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Utility
{
	internal sealed class PerformanceMetricReporterMock 
		: Framework.Core.Utility.Diagnostics.IPerformanceMetricReporter
	{
		public void BeginReport()
		{
		}

		public void EndReport()
		{
		}

		public void CancelReport()
		{
		}
	}
}
