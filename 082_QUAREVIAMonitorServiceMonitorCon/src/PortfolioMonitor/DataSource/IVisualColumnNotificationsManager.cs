/*
 * Gives the notification a column should show now, and whether any notifications are still
 * running.
 */
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    public interface IVisualColumnNotificationsManager
    {
        NotificationType GetCurrentNotificationType(IPortfolioMonitorColumn column);
        bool HasRunningNotifications { get; }
    }
}
