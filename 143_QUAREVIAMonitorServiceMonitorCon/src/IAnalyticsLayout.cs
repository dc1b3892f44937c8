/*
 * Answers whether the layout can take one more chart or the given number of symbols.
 */
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.Service.MonitorController
{
    internal interface IAnalyticsLayout
    {
        bool CanAddChart();
        bool CanAddSymbols(int symbolsCount);
    }
}
