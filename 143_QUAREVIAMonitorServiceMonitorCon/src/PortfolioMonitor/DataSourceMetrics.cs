namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
	/// <summary>
	/// Provides a readonly view for a <see cref="DataSource.PortfolioMonitorDataSource"/> class metrics.
	/// </summary>
	internal sealed class DataSourceMetrics
	{
		/// <summary>
		/// Holds the values taken at construction; the setters are private, so they never change
		/// afterwards.
		/// </summary>
		public DataSourceMetrics(int cellsCount, int cellsInProgressCount)
		{
			CellsCount = cellsCount;
			CellsInProgressCount = cellsInProgressCount;
		}

		public int CellsCount { get; private set; }

		public int CellsInProgressCount { get; private set; }
	}
}
