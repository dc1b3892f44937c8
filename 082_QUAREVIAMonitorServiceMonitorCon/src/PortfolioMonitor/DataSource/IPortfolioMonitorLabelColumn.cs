/*
 * Describes a label column of the portfolio monitor: beyond the base column contract, it adds four
 * flags that tell which market signals the column supports.
 */
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    public interface IPortfolioMonitorLabelColumn: IPortfolioMonitorColumn, IVisualParametersContextProvider
    {
        bool IsPriceAlertSupported { get; }

        bool IsFastMarketSupported { get; }

        bool IsNewHighSupported { get; }

        bool IsNewLowSupported { get; }
    }
}
