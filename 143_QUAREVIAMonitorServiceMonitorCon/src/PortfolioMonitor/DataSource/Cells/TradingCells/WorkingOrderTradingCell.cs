/*
 * A portfolio monitor cell for working orders. Most getters read icons, counts, sizes, prices and
 * permission flags from the latest WorkingOrderTradingCellData, and fall back to null, zero, NaN
 * or false until that data exists. It also asks a shared visual trading notifications manager,
 * keyed by the row's full symbol and this cell, whether a notification is running, whether a
 * checkmark applies, and whether text must be drawn during a notification. UpdateCellData combines
 * that notification change with the base data change.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells.TradingCells
{
    internal sealed class WorkingOrderTradingCell : NumericTradingCell<WorkingOrderTradingCellData, decimal>,
        IWorkingOrderTradingCell
    {
        /// <summary>
        /// Shared manager queried with the row's full symbol and this cell; several members below
        /// ask it for the current notification state.
        /// </summary>
        private readonly IVisualTradingNotificationsManager _visualTradingNotificationsManager;
        /// <summary>
        /// Backing flag for HasRunningNotification; it is written only while output data exists.
        /// </summary>
        private bool _isNotificationRunning;

        public WorkingOrderTradingCell(ISubscribableValueOutput<WorkingOrderTradingCellData> valueOutput, IPortfolioMonitorColumn column, IPortfolioMonitorRow row, ICellComparisonManager cellComparisonManager, IVisualTradingNotificationsManager visualTradingNotificationsManager) : base(
            valueOutput, column, row, cellComparisonManager)
        {
            _visualTradingNotificationsManager = QUAREVIAUtils.EnsureArgumentNotNull(visualTradingNotificationsManager, "visualTradingNotificationsManager");
        }

        public Image OrderInfoIcon
        {
            get
            {
                // Each getter is guarded by isOutputDataAvailable, which needs both LastOutputData
                // and its Value to be non-null before any nested data is read.
                return isOutputDataAvailable() ? LastOutputData.Value.OrdersData.OrderInfoIcon : null;
            }
        }

        public Image OutOfViewIcon
        {
            get
            {
                return isOutputDataAvailable() ? LastOutputData.Value.OrdersData.OutOfViewIcon : null;
            }
        }

        public Image InsideMarketIcon
        {
            get
            {
                // The inside-market icon comes from InsideMarketOrdersData, not from OrdersData
                // like the other icons.
                return isOutputDataAvailable() ? LastOutputData.Value.InsideMarketOrdersData.InsideMarketIcon : null;
            }
        }

        public Image CheckmarkIcon
        {
            get
            {
                return isOutputDataAvailable() ? LastOutputData.Value.OrdersData.CheckmarkIcon : null;
            }
        }

        public decimal OrderSize
        {
            get
            {
                // Shares getOrderSize with Value, so both return the same size, which is 0 without
                // data.
                return getOrderSize();
            }
        }

        public int OrdersCount
        {
            get
            {
                return (isOutputDataAvailable()) ? LastOutputData.Value.OrdersData.OrdersCount : 0;
            }
        }

        public bool IsBuyOrderAtBestBidExists
        {
            get
            {
                return isOutputDataAvailable() && LastOutputData.Value.IsBuyOrderAtBestBidExists;
            }
        }

        public bool IsSellOrderAtBestAskExists
        {
            get
            {
                return isOutputDataAvailable() && LastOutputData.Value.IsSellOrderAtBestAskExists;
            }
        }

        public bool IsStackedOrder
        {
            get
            {
                return isOutputDataAvailable() && LastOutputData.Value.OrdersData.IsStackedOrder;
            }
        }

        public bool IsBuyOrdersExists
        {
            get
            {
                return isOutputDataAvailable() && LastOutputData.Value.OrdersData.IsBuyOrdersExist;
            }
        }

        public bool IsSellOrdersExists
        {
            get
            {
                return isOutputDataAvailable() && LastOutputData.Value.OrdersData.IsSellOrdersExist;
            }
        }

        public bool IsAllowedToModifyOrderSizeInCell
        {
            get
            {
                return isOutputDataAvailable() && LastOutputData.Value.OrdersData.IsAllowedToModifyOrderSizeInCell;
            }
        }

        public bool IsAllowedToCancelOrdersInCell
        {
            get
            {
                return isOutputDataAvailable() && LastOutputData.Value.OrdersData.IsAllowedToCancelOrdersInCell;
            }
        }

        public bool IsAllowedToModifyPriceInCell
        {
            get
            {
                return isOutputDataAvailable() && LastOutputData.Value.OrdersData.IsAllowedToModifyOrdersPriceInCell;
            }
        }

        public bool IsOutOfViewOrdersDisplayMode
        {
            get
            {
                return isOutputDataAvailable() && LastOutputData.Value.OrdersData.IsOutOfViewOrdersDisplayMode;
            }
        }

        public bool IsInsideMarketOrdersExist
        {
            get
            {
                return isOutputDataAvailable() && LastOutputData.Value.InsideMarketOrdersData.IsInsideMarketOrdersExist;
            }
        }
        /// <summary>
        /// Both accessors depend on data being present. Without data, the getter returns false and
        /// the setter leaves the stored flag unchanged, so a flag that was set earlier shows again
        /// once data returns.
        /// </summary>
        public bool HasRunningNotification
        {
            get
            {
                return isOutputDataAvailable() && _isNotificationRunning;
            }
            private set
            {
                if (isOutputDataAvailable())
                {
                    _isNotificationRunning = value;
                }
            }
        }
        public bool HasCheckmarkNotification
        {
            get
            {
                if (!isOutputDataAvailable())
                {
                    return false;
                }
                // Passes null as the third argument; the checkmark applies only when the returned
                // state includes DrawCheckmark.
                var state = _visualTradingNotificationsManager.GetCellNotificationState(Row.SymbolSpecification.FullSymbol, this, null);
                return EnumUtil.Contains(state, NotificationType.DrawCheckmark);
            }
        }

        public double Price
        {
            get
            {
                // Returns NaN, not 0, when no data is present.
                return isOutputDataAvailable() ? LastOutputData.Value.Price : double.NaN;
            }
        }

        public bool IsAcknowledgeDelayed
        {
            get 
            {
                return isOutputDataAvailable() && LastOutputData.Value.OrdersData.IsAcknowledgeDelayed;   
            }
        }

        public bool HasOnlyOutputPriceOrders
        {
            get
            {
                return isOutputDataAvailable() && LastOutputData.Value.OrdersData.HasOnlyOutputPriceOrders;
            }
        }

        public Image GetOrdersTypeIcon(Size size)
        {
            // The icon is built for the requested size by the orders data; null is returned
            // without data.
            return isOutputDataAvailable() ? LastOutputData.Value.OrdersData.GetOrderTypeIcon(size) : null;
        }

        public override decimal? Value
        {
            get
            {
                  return getOrderSize();
            }
        }
        
        protected override bool UpdateCellData()
        {
            // Any state other than None marks a running notification and reports a change on every
            // call while it lasts. Once the state returns to None, one more change is reported as
            // the flag clears. Without data, the setter stores nothing, yet the change is still
            // reported.
            var state = _visualTradingNotificationsManager.GetCellNotificationState(Row.SymbolSpecification.FullSymbol, this, null);
            bool updated = false;
            if (state != NotificationType.None)
            {
                HasRunningNotification = true;
                updated = true;
            }
            else if (HasRunningNotification)
            {
                HasRunningNotification = false;
                updated = true;
            }

            // base.UpdateCellData is the left operand, so it is always called and the data refresh
            // is never skipped by short-circuiting.
            return base.UpdateCellData() || updated;
        }

        public override bool ToDrawText
        {
            get
            {
                // Text is forced visible only when the state includes DrawText and the draw state
                // for this moment includes it too. A DrawText state whose current draw state lacks
                // DrawText falls back to base.ToDrawText.
                var state = _visualTradingNotificationsManager.GetCellNotificationState(Row.SymbolSpecification.FullSymbol, this, null);
                var drawState = _visualTradingNotificationsManager.ShallCellDrawNotificationAtCurrentMoment(Row.SymbolSpecification.FullSymbol, this, null);
                
                if (EnumUtil.Contains(state, NotificationType.DrawText) && EnumUtil.Contains(drawState, NotificationType.DrawText))
                {
                    return true;
                }
                return base.ToDrawText;
            }
        }

        public override object CellValue
        {
            get
            {
                if (!isOutputDataAvailable()) return null;
                // The value is TotalOrdersSize plus the inside-market orders size, for example 5 +
                // 2 = 7. A missing TotalOrdersSize gives null even if inside-market orders exist.
                return LastOutputData.Value.TotalOrdersSize.HasValue ? LastOutputData.Value.TotalOrdersSize.Value + LastOutputData.Value.InsideMarketOrdersData.OrdersSize : null;
            }
        }

        #region Implementation

        private decimal getOrderSize()
        {
            return isOutputDataAvailable() ? LastOutputData.Value.OrdersData.OrderSize : 0;
        }

        private bool isOutputDataAvailable()
        {
            // Both checks are needed, because LastOutputData can exist while its Value is null.
            return LastOutputData != null && LastOutputData.Value != null;
        }

        /// <summary>
        /// Explicit IMonitorCell members that forward to the inherited histogram and heatmap
        /// values.
        /// </summary>
        double? IMonitorCell.HistogramValue
        {
            get
            {
                return HistogramValue;
            }
        }

        double? IMonitorCell.HeatmapValue
        {
            get
            {
                return HeatmapValue;
            }
        }
        #endregion
    }
}
