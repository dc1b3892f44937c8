/*
 * Decides whether symbols or a chart may be added. It first asks the performance notifier and,
 * when that refuses, leaves the decision to the user through a confirmation dialog. The visible
 * chart column count and the current symbol count are the inputs to those checks.
 */
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;


namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    /// <summary>
    /// Gather necessary info for processing add chart
    /// </summary>
    internal sealed class PortfolioMonitorAnalyticsLayout : IAnalyticsLayout
    {
        private readonly ISymbolSupervisor _symbolSupervisor;
        private readonly IMonitorPerformanceNotifier _monitorPerformanceNotifier;
        private readonly PortfolioMonitorControlDialogs _controlDialogs;
        private readonly ColumnsFilterManager _columnsFilterManager;

        /// <summary>
        /// Standard ctor
        /// </summary>
        public PortfolioMonitorAnalyticsLayout(ISymbolSupervisor symbolSupervisor,
            IMonitorPerformanceNotifier monitorPerformanceNotifier, PortfolioMonitorControlDialogs controlDialogs,
            ColumnsFilterManager columnsFilterManager)
        {
            _symbolSupervisor = symbolSupervisor;
            _monitorPerformanceNotifier = monitorPerformanceNotifier;
            _controlDialogs = controlDialogs;
            _columnsFilterManager = columnsFilterManager;
        }

        /// <summary>
        /// Check if supplied #, is acceptable
        /// </summary>
        public bool CanAddSymbols(int symbolsCount)
        {
            // The visible chart columns are counted because each new symbol multiplies the charts
            // shown.
            int chartsCount = _columnsFilterManager.GetVisibleChartColumns().Count;
            if (_monitorPerformanceNotifier.AreNewInstrumentsAllowed(chartsCount, symbolsCount))
                return true;
            // When the limit is exceeded, the user's answer in the contracts dialog decides; true
            // means confirmed.
            return _controlDialogs.ConfirmAddNewContractsDialog();
        }

        public bool CanAddChart()
        {
            // Checks room for exactly one more chart given the current symbol count. When there is
            // none, the charts dialog answer decides.
            if (_monitorPerformanceNotifier.AreNewChartsAllowed(_symbolSupervisor.SymbolsCount, 1))
                return true;
            return _controlDialogs.ConfirmAddNewChartsDialog();
        }
    }
}
