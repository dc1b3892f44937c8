/*
 * Implements both column-notification interfaces as no-ops for preview use. Adding columns and
 * updating notifications are ignored, every column reports NotificationType.None, and no
 * notifications are ever reported as running.
 */
using System.Collections.Generic;

using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Preview {
    internal sealed class ColumnNotificationsManagerPreviewStub : IColumnNotificationsManager, IVisualColumnNotificationsManager {
        public void UpdateNotifications() { }
        public void AddColumns(IEnumerable<IPortfolioMonitorColumn> columns) { }

        public NotificationType GetCurrentNotificationType(IPortfolioMonitorColumn column) {
            return NotificationType.None;
        }
        public bool HasRunningNotifications { get { return false; } }

        public void Dispose() { }
    }
}
