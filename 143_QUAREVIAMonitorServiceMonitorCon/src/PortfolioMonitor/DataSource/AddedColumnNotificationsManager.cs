/*
 * Blinking information notifications for portfolio monitor columns are tracked here, keyed by each
 * column's UniqueName through the base class's AddNotification and GetNotificationType. AddColumns
 * registers a fresh BlinkingColumnNotificationState for every given column.
 * GetCurrentNotificationType then reports that notification's type only at moments when the state
 * says it should be drawn, and reports None otherwise.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.NotificationStates;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using System.Collections.Generic;
using QUAREVIA.Monitor.Service.MonitorControllerContract.MainFormPages;
using QUAREVIA.Monitor.Service.MonitorControllerContract.OrderEntryPoints;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
    /// <summary>
    /// The Added column notifications manager.
    /// </summary>
    internal sealed class AddedColumnNotificationsManager : 
        NotificationsManagerBase<string, BlinkingColumnNotificationState>, 
        IColumnNotificationsManager,
        IVisualColumnNotificationsManager
    {
        /// <summary>
        /// Duration passed to every BlinkingColumnNotificationState created in AddColumns.
        /// </summary>
        private const int COLUMN_NOTIFICATION_DURATION = 3000;

        /// <summary>
        /// Adds all columns into manager's dictionary.
        /// </summary>
        /// <param name="columns">The columns to add.</param>
        public void AddColumns(IEnumerable<IPortfolioMonitorColumn> columns)
        {
            // A null sequence fails verification here before any column is registered.
            QUAREVIAUtils.VerifyArgumentNotNull(columns, "columns");

            foreach (var column in columns)
            {
                AddNotification(column.UniqueName, 
                    new BlinkingColumnNotificationState(
                        NotificationType.InformationNotification, 
                        COLUMN_NOTIFICATION_DURATION, 
                        column));
            }
        }
        
        /// <summary>
        /// Gets notification type for column.
        /// </summary>
        /// <param name="column">The column to get notification type.</param>
        /// <returns>Current notification type.</returns>
        public NotificationType GetCurrentNotificationType(IPortfolioMonitorColumn column)
        {
            // A null column yields None instead of failing.
            if (column == null)
            {
                return NotificationType.None;
            }

            BlinkingColumnNotificationState currentNotificationState;
            NotificationType currentNotificationType = GetNotificationType(column.UniqueName, out currentNotificationState);
            
            // The state from the out parameter is consulted only after a type other than None is
            // found.
            if (currentNotificationType == NotificationType.None)
            {
                return NotificationType.None;
            }

            // Between drawn moments of the blink this returns None, so the type a caller sees
            // alternates over time.
            if (!currentNotificationState.ToDrawNotificationAtCurrentMoment())
            {
                return NotificationType.None;
            }

            return currentNotificationType;
        }
    }
}
