/*
 * Marks a portfolio monitor cell that shows a volume, telling whether it is a bid volume, an ask
 * volume or an implied one.
 */
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    public interface IVolumeCell : IPortfolioMonitorCell
    {
        bool IsBidPriceVolume { get; }

        bool IsAskPriceVolume { get; }

        bool IsVolumeImplied { get; }
    }
}
