/*
 * Marks a portfolio monitor cell that can report whether a position is present for it.
 */
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    public interface IPositionCell: IPortfolioMonitorCell
    {
        bool HasPosition { get; }
    }
}
