/*
 * Declares one check: whether a given order price should be highlighted.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
    public interface IOrderPriceHighlightingManager
    {
        bool IsPricesToHighlight(double price);
    }
}
