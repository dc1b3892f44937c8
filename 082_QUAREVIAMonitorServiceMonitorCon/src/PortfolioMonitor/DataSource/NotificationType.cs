using System;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    /// <summary>
    /// Represents the type of notification used for cell and column notifications. See <see cref="QUAREVIA.Monitor.Domain.Data.Identifiers.INotificationInfo"/>.
    /// </summary>
    [Flags]
    public enum NotificationType
    {
        /// <summary>
        /// Flags enum: values combine, e.g. Background | CheckmarkIcon = 0x03. None (0) must stay
        /// zero so a HasFlag test on it is always true.
        /// </summary>
        None = 0,
        Background = 0x01,
        CheckmarkIcon = 0x02,
        RejectedOrExpired = 0x04,
        /// <summary>Used by 143's AddedColumnNotificationsManager.</summary>
        InformationNotification = 8,
        /// <summary>Used by 143's WorkingOrderTradingCell.</summary>
        DrawCheckmark = CheckmarkIcon,
        /// <summary>Used by 143's WorkingOrderTradingCell.</summary>
        DrawText = 16,
        /// <summary>Used by 143's TradingNotificationsManager.</summary>
        Checkmark = CheckmarkIcon,
        /// <summary>Used by 143's TradingNotificationsManager.</summary>
        ChangeRejectedExpired = RejectedOrExpired,
        /// <summary>Used by 143's TradeStatusNotificationState.</summary>
        RecentlyTraded = 32,
        /// <summary>Used by 054's GridPainterMonitorBase, which fills the cell with the filled-order colour.</summary>
        OrderTicketSubmission = Background,
        /// <summary>Used by 054's GridPainterMonitorBase, which draws the rejection on an order cell.</summary>
        OrderRejection = RejectedOrExpired
    }
}
