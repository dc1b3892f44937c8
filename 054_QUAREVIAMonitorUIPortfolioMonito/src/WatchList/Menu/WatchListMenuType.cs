/*
 * Two watch list menu kinds; Empty is the default zero value.
 */
namespace QUAREVIA.Monitor.UI.PortfolioMonitor.WatchList.Menu
{
    enum WatchListMenuType
    {
        Empty,
        Filter,
    }
}
