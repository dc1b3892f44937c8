/*
 * Disposable source of tooltip text for a portfolio cell, given its column and row, with a Reset
 * operation.
 */
using System;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor
{
    public interface IOrderTooltipManager : IDisposable
    {
        string GetTooltipText(DataSource.IPortfolioMonitorColumn column, DataSource.IPortfolioMonitorRow row, DataSource.IPortfolioMonitorCell cell);

        void Reset();
    }
}
