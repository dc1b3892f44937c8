/*
 * Lists the two price kinds, Current and NC, that select a per-symbol price calculator.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
    internal enum PriceType
    {
        Current, NC
    }
}
