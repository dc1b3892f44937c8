/*
 * Disposable notifications manager that can also be given portfolio monitor columns to add.
 */
using System;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    public interface IColumnNotificationsManager : INotificationsManager, IDisposable
    {
        void AddColumns(IEnumerable<IPortfolioMonitorColumn> columns);
    }
}
