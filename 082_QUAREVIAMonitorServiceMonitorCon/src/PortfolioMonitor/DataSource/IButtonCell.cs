/*
 * Portfolio monitor cell shown as a button, with general and trading enablement flags.
 */
namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    public interface IButtonCell : IPortfolioMonitorCell
    {
        bool IsEnabled { get; }

        bool IsEnabledForTrading { get; }
    }
}
