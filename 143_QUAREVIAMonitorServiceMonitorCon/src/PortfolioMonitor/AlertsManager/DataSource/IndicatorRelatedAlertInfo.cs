/*
 * Declares an internal sealed type whose constructor takes an alert and a portfolio monitor column
 * and stores neither, so instances carry no state.
 */
using QUAREVIA.Monitor.Domain.Data.Alerts;
using QUAREVIA.Monitor.Model.StudyManagerSupervisorContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.AlertsManager.DataSource
{
    internal sealed class IndicatorRelatedAlertInfo
    {
        public IndicatorRelatedAlertInfo(IAlert alert, IPortfolioMonitorColumn column)
        {

        }
    }
}
