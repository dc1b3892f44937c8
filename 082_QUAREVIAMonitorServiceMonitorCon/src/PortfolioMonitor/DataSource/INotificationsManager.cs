/*
 * Disposable manager whose single operation updates notifications.
 */
using System;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    public interface INotificationsManager : IDisposable
    {
        void UpdateNotifications();
    }
}
