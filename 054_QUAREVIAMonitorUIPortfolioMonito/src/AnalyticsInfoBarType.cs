/*
 * Lists three info-bar cases, each pairing an item being added with one that is missing.
 */
using QUAREVIA.Monitor.UI.PortfolioMonitor.Resources;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor
{
    enum AnalyticsInfoBarType
    {
        NoChartOnAddingStudy,
        NoChartOnAddingCondition,
		NoStudyOnAddingChart,
    }
}
