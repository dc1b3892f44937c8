/*
 * Counts symbol and chart pairs as the symbol count times the number of visible chart columns. For
 * example, 5 symbols and 3 visible charts give 15, recomputed on every call.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
	internal sealed class PortfolioMonitorLayoutItemsCalculator : ILayoutItemsCalculator
    {
        private readonly ISymbolSupervisor _symbolSupervisor;
	    private readonly ColumnsFilterManager _columnsFilterManager;

        public PortfolioMonitorLayoutItemsCalculator(ISymbolSupervisor symbolSupervisor, ColumnsFilterManager columnsFilterManager)
        {
            _symbolSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(symbolSupervisor, "symbolSupervisor");
	        _columnsFilterManager = QUAREVIAUtils.EnsureArgumentNotNull(columnsFilterManager, "columnsFilterManager");
        }

        public int CalculateContractsWithCharts()
        {
            return _symbolSupervisor.SymbolsCount * _columnsFilterManager.GetVisibleChartColumns().Count;
        }
    }
}
