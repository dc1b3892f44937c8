/*
 * Builds a MetricsData snapshot from the symbol supervisor, the data source's metrics and the
 * analytics controller. For each of the three it passes the total count minus the in-progress
 * count, together with the total itself. Each call recomputes everything and keeps no state
 * between calls.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    /// <summary>
    /// Collect metrics from necessary data sources and returns them.
    /// </summary>
    internal sealed class MetricsCollector
    {
        private readonly PortfolioMonitorAnalyticsController _analyticsController;
        private readonly PortfolioMonitorDataSource _portfolioMonitorDataSource;
        private readonly ISymbolSupervisor _symbolSupervisor;

        #region Constructors

        public MetricsCollector(PortfolioMonitorAnalyticsController analyticsController,
            PortfolioMonitorDataSource portfolioMonitorDataSource, ISymbolSupervisor symbolSupervisor)
        {
            this._analyticsController = QUAREVIAUtils.EnsureArgumentNotNull(analyticsController, "analyticsController");
            this._portfolioMonitorDataSource = QUAREVIAUtils.EnsureArgumentNotNull(portfolioMonitorDataSource, "portfolioMonitorDataSource");
            this._symbolSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(symbolSupervisor, "symbolSupervisor");
        }
        #endregion


        #region Public API

        /// <summary>
        /// Collect metrics and returns them as MetricsData.
        /// </summary>
        public MetricsData CollectMetrics()
        {
            // Total symbols minus symbols in progress; for example, 10 symbols with 3 in progress
            // gives 7.
            int symbolsCountInProgress = this._symbolSupervisor.SymbolsCount - this._symbolSupervisor.GetSymbolsInProgressCount();

            // GetMetrics is called once, so both cell figures come from the same DataSourceMetrics
            // value.
            DataSourceMetrics dataSourceMetrics = this._portfolioMonitorDataSource.GetMetrics();
            int cellsCountInProgress = dataSourceMetrics.CellsCount - dataSourceMetrics.CellsInProgressCount;

            // Both counts are 0 while the analytics controller is not started, so this becomes 0
            // too.
            int barAnalyticsInProgress = this._analyticsController.StudyManagersCount - this._analyticsController.StudyManagersInProgressCount;

            // Arguments go in pairs of difference then total: symbols, cells, then bar analytics.
            return new MetricsData(symbolsCountInProgress, this._symbolSupervisor.SymbolsCount,
                cellsCountInProgress, dataSourceMetrics.CellsCount,
                barAnalyticsInProgress, this._analyticsController.StudyManagersCount);
        }
        #endregion
    }
}
