/*
 * Wraps a working-order trading cell so it can stand for either the whole cell or one specific
 * order. With no order, every member forwards to the wrapped cell. With an order, members describe
 * that single order: the text is its formatted remaining size, the count is one, the side flags
 * follow the order side and the price is NaN. In that mode histogram, heatmap, shapes and most
 * indicator and edit permission flags are off. Colors, clipboard text, the dirty flag, tooltip,
 * identity and the out-of-view and inside-market icons forward in both modes, while the order info
 * and checkmark icons are always null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ToolTip;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.Resources;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells.TradingCells
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "refactoring")]
    internal sealed class WorkingOrderTradingCellWrapper : IWorkingOrderTradingCell
    {
        /// <summary>
        /// Required; construction fails through EnsureArgumentNotNull when it is null.
        /// </summary>
        private readonly IWorkingOrderTradingCell _wrappedCell;
        /// <summary>
        /// Null selects pass-through mode; non-null makes the wrapper represent this one order.
        /// </summary>
        private readonly IOrderState _order;
        /// <summary>
        /// May be null; the order type icon is then absent.
        /// </summary>
        private readonly IOrderGraphics _orderGraphics;
        private readonly SymbolId _symbolId;
        /// <summary>
        /// Used only to format the order's remaining size for Text.
        /// </summary>
        private readonly IOrderSizeAndPositionFormatter _orderSizeAndPositionFormatter;

        #region --  Construction  ---

        #region -- Public --

        public WorkingOrderTradingCellWrapper(IWorkingOrderTradingCell wrappedCell,
            IOrderState order, IOrderGraphics orderGraphics,
            SymbolId symbolId, IOrderSizeAndPositionFormatter orderSizeAndPositionFormatter)
        {
            _wrappedCell = QUAREVIAUtils.EnsureArgumentNotNull(wrappedCell);
            _order = order;
            _orderGraphics = orderGraphics;
            _symbolId = symbolId;
            _orderSizeAndPositionFormatter = orderSizeAndPositionFormatter;
        }

        #endregion // -- Public --

        #endregion // --  Construction  ---

        #region -- Methods Definition --

        #region -- Public Instance --

        #region IWorkingOrderTradingCell Implementation

        // Interface implementation
        public int CompareTo(object obj)
        {
            // With an order the wrapper returns 0 only for itself and 1 for any other object,
            // including another wrapper, so it gives no value ordering; without an order the
            // wrapped cell compares.
            if (_order != null)
            {
                return this == obj ? 0 : 1;
            }

            return _wrappedCell.CompareTo(obj);
        }
        
        // Interface implementation
        public bool ToDrawHistogram
        {
            get
            {
                return _order == null && _wrappedCell.ToDrawHistogram;
            }
        }

        // Interface implementation
        public double? HistogramValue
        {
            get
            {
                // Order mode shows no histogram or heatmap, so both values become null.
                return _order == null
                    ? _wrappedCell.HistogramValue
                    : null;
            }
        }

        // Interface implementation
        public double? HeatmapValue
        {
            get
            {
                return _order == null
                    ? _wrappedCell.HeatmapValue
                    : null;
            }
        }

        // Interface implementation
        public Color BackgroundColor { get { return _wrappedCell.BackgroundColor; } }

        // Interface implementation
        public Color TextColor { get { return _wrappedCell.TextColor; } }

        // Interface implementation
        public string Text
        {
            get
            {
                // Order mode shows the remaining size formatted for the symbol, e.g. RemainSize 5
                // shows whatever FormatOrderSize returns for 5 on this symbol; ToDrawText is
                // forced true in this mode so the size appears.
                return _order == null
                    ? _wrappedCell.Text
                    : _orderSizeAndPositionFormatter.FormatOrderSize(_symbolId, _order.RemainSize);
            }
        }

        // Interface implementation
        public string ClipboardText { get { return _wrappedCell.ClipboardText; } }

        // Interface implementation
        public bool ToFillBackground { get { return _wrappedCell.ToFillBackground; } }

        // Interface implementation
        public bool ToDrawText { get { return _order != null || _wrappedCell.ToDrawText; } }

        // Interface implementation
        public bool ToDrawShape
        {
            get
            {
                // Shapes, modification markers and asterisks are drawn only in pass-through mode.
                return _order == null && _wrappedCell.ToDrawShape;
            }
        }

        // Interface implementation
        public bool ToDrawModificationMarker
        {
            get
            {
                return _order == null && _wrappedCell.ToDrawModificationMarker;
            }
        }

        // Interface implementation
        public bool ToDrawAsterisk
        {
            get
            {
                return _order == null && _wrappedCell.ToDrawAsterisk;
            }
        }

        // Interface implementation
        public bool IsDirty { get { return _wrappedCell.IsDirty; } set { _wrappedCell.IsDirty = value; } }

        // Interface implementation
        public bool IsEmpty { get { return _order == null && _wrappedCell.IsEmpty; } }

        // Interface implementation
        public bool IsTradeStatusHighlighted { get { return _wrappedCell.IsTradeStatusHighlighted; } }

        // Interface implementation
        public MonitorCellState CellState 
        { 
            get
            {
                // Order mode reports the ActiveOutput state regardless of the wrapped cell's
                // state.
                return _order == null
                    ? _wrappedCell.CellState
                    : MonitorUtils.GetMonitorCellState(MonitorCellStatus.ActiveOutput);
            } 
        }

        // Interface implementation
        public MonitorCellState OriginalCellState 
        { 
            get           
            {
                // Pass-through mode returns the wrapped cell's CellState here, so both state
                // properties give the same result in either mode.
                return _order == null
                    ? _wrappedCell.CellState
                    : MonitorUtils.GetMonitorCellState(MonitorCellStatus.ActiveOutput);
            } 
        }
        
        // Interface implementation
        public Image GetShape(Rectangle bounds, HorizontalAlignment alignment)
        {
            // No shape image is produced for a single order; both overloads return null in order
            // mode.
            return _order == null 
                ? _wrappedCell.GetShape(bounds, alignment)
                : null;
        }

        // Interface implementation
        public Image GetShape(Rectangle bounds, HorizontalAlignment alignment, Color shapeColor)
        {
            return _order == null 
                ? _wrappedCell.GetShape(bounds, alignment, shapeColor)
                : null;
        }

        // Interface implementation
        public ToolTipData GetToolTipData()
        {
            // The tooltip always comes from the wrapped cell, even in order mode.
            return _wrappedCell.GetToolTipData();
        }

        // Interface implementation
        public object Identity { get { return _wrappedCell.Identity; } }

        // Interface implementation
        public Image OrderInfoIcon { get { return null; } }

        // Interface implementation
        public Image OutOfViewIcon
        {
            get
            {
                return _wrappedCell.OutOfViewIcon;
            }
        }

        // Interface implementation
        public Image InsideMarketIcon
        {
            get
            {
                return _wrappedCell.InsideMarketIcon;
            }
        }

        // Interface implementation
        public Image CheckmarkIcon { get { return null; } }

        // Interface implementation
        public decimal OrderSize
        {
            get
            {
                // Order mode uses the order's remaining size, not the wrapped cell's value.
                return _order == null
                    ? _wrappedCell.OrderSize
                    : _order.RemainSize;
            }
        }

        // Interface implementation
        public int OrdersCount
        {
            get
            {
                // A single order always counts as one.
                return _order == null
                    ? _wrappedCell.OrdersCount
                    : 1;
            }
        }

        public bool IsBuyOrderAtBestBidExists
        {
            get
            {
                return _order == null && _wrappedCell.IsBuyOrderAtBestBidExists;
            }
        }

        public bool IsSellOrderAtBestAskExists
        {
            get
            {
                return _order == null && _wrappedCell.IsSellOrderAtBestAskExists;
            }
        }

        public bool IsStackedOrder
        {
            get
            {
                return _order == null && _wrappedCell.IsStackedOrder;
            }
        }

        public bool IsBuyOrdersExists
        {
            get
            {
                // A Buy order sets only this flag and a Sell order only IsSellOrdersExists; any
                // other side value leaves both false.
                return _order == null
                    ? _wrappedCell.IsBuyOrdersExists
                    : _order.Side == OrderSide.Buy;
            }
        }

        public bool IsSellOrdersExists
        {
            get
            {
                return _order == null
                    ? _wrappedCell.IsSellOrdersExists
                    : _order.Side == OrderSide.Sell;
            }
        }

        public bool IsAllowedToModifyOrderSizeInCell
        {
            get
            {
                // Size, cancel and price edits in the cell are all refused in order mode.
                return _order == null && _wrappedCell.IsAllowedToModifyOrderSizeInCell;
            }
        }

        public bool IsAllowedToCancelOrdersInCell
        {
            get
            {
                return _order == null && _wrappedCell.IsAllowedToCancelOrdersInCell;
            }
        }

        public bool IsAllowedToModifyPriceInCell
        {
            get
            {
                return _order == null && _wrappedCell.IsAllowedToModifyPriceInCell;
            }
        }

        public bool IsOutOfViewOrdersDisplayMode
        {
            get
            {
                // Out-of-view mode and inside-market flags are off in order mode, though the
                // matching icons still forward.
                return _order == null && _wrappedCell.IsOutOfViewOrdersDisplayMode;
            }
        }

        public bool IsInsideMarketOrdersExist
        {
            get
            {
                return _order == null && _wrappedCell.IsInsideMarketOrdersExist;
            }
        }

        public bool HasRunningNotification
        {
            get
            {
                // Running and checkmark notifications and delayed acknowledgement are all hidden
                // in order mode.
                return _order == null && _wrappedCell.HasRunningNotification;
            }
        }

        public bool HasCheckmarkNotification
        {
            get
            {
                return _order == null && _wrappedCell.HasCheckmarkNotification;
            }
        }

        public double Price
        {
            get
            {
                // Order mode returns NaN instead of a price, so every comparison against it is
                // false.
                return _order == null
                    ? _wrappedCell.Price
                    : double.NaN;
            }
        }

        public bool IsAcknowledgeDelayed
        {
            get
            {
                return _order == null && _wrappedCell.IsAcknowledgeDelayed;
            }
        }

        public bool HasOnlyOutputPriceOrders
        {
            get
            {
                // Order mode always reports true.
                return _order != null || _wrappedCell.HasOnlyOutputPriceOrders;
            }
        }

        public Image GetOrdersTypeIcon(Size size)
        {
            // Pass-through mode asks the wrapped cell for the icon.
            if (_order == null)
            {
                return _wrappedCell.GetOrdersTypeIcon(size);
            }

            // Without order graphics no icon can be looked up, so null is returned.
            if (_orderGraphics == null)
            {
                return null;
            }

            try
            {
                // Gets the icon accessor for the placed order with both flags false, then picks
                // the icon for the requested size.
                return _orderGraphics.GetOrderTypeIconsAccessor(_order.PlacedOrder, false, false).GetIconBySize(size);
            }
            catch (MonitorModelException)
            {
                // A MonitorModelException during the lookup yields no icon; other exceptions
                // propagate to the caller.
                return null;
            }
        }

        #endregion IWorkingOrderTradingCell Implementation

        #endregion // -- Public Instance --

        #endregion // -- Methods Definition --
    }
}
