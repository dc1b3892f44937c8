using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    /// <summary>
    /// Represents interface of notifications manager for trading columns.
    /// Supports case of OrderSide-specific notifications.
    /// </summary>
    /// <remarks>
    /// Extends notifications management of regular columns.
    /// Offers working with user trades and provides information about
    /// <see cref="QUAREVIA.Monitor.Domain.Data.TradableSymbolOrderNotificationInfo"/>
    /// at the moment.
    /// </remarks>
    public interface IVisualTradingNotificationsManager
    {
        /// <summary>
        /// orderSide narrows the check to one side; null means no side filter.
        /// </summary>
        NotificationType ShallCellDrawNotificationAtCurrentMoment(string symbol, IPortfolioMonitorCell cell, OrderSide? orderSide = null);

        /// <summary>
        /// State of the cell's notification, as distinct from whether it should be drawn at this
        /// moment.
        /// </summary>
        NotificationType GetCellNotificationState(string symbol, IPortfolioMonitorCell cell, OrderSide? orderSide = null);
    }
}
