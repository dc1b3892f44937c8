/*
 * Drags working orders to a new price, or drops them elsewhere to cancel them. The dragged item is
 * either one stacked order, carried as an IOrderState in the source Tag, or all orders at a price
 * distance from the source row. A DistanceBySymbolPrice tracks the dragged price; its
 * DistanceChanged event refreshes the source cell and can request more DOM rows. Each validation
 * stores the current drop target and updates the shown target cell, and the drop either changes
 * order prices or falls through to cancellation. RefreshData keeps the state current and cancels
 * the drag once the source order or cell is no longer valid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.DragDrop;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DragDrop
{
	internal sealed class TradingDragDropHandlerModifyOrder : TradingDragDropHandlerBase
    {
		#region Constructors
		public TradingDragDropHandlerModifyOrder(TradingDragDropController dragDropController, TradingDragDropPositionInfo dragSource)
			: base(dragDropController, dragSource)
        {
            // A non-null order state means the drag started from stacked orders;
            // isDraggedFromStackedOrders depends on this.
            _orderState = dragSource.Tag as Market.Service.OrdPosTrkAdapterContract.IOrderState;

            // When no provider can be built, Verify reports it and the handler keeps a null
            // provider, which RefreshData and Dispose check for.
            _distanceProviderOfDraggedPrice = createDistanceProviderOfDraggedPrice(dragDropController, dragSource, _orderState);
            if (_distanceProviderOfDraggedPrice == null)
            {
                QUAREVIAUtils.Verify(false, "Drag source is not valid for dragging operation.");
            }
            else
            {
                // This subscription is removed in Dispose before the provider is disposed.
                _distanceProviderOfDraggedPrice.DistanceChanged += onDistanceProviderOfDraggedPriceDistanceChanged;
                UpdateDragDropInfo(doUpdateDragSourceCell);
            }
        }
		#endregion

		#region Prorerties
        protected override DataSource.TradingDragDropInfo DragDropInfo
        {
            get { return DataSource.ModifyOrderDragDropInfo; }
        }
		#endregion

		#region Methods
        protected override void DoDropToTarget(TradingDragDropPositionInfo dropTarget)
        {
            // Modification path: a second provider is built for the target position and disposed
            // by the using block, and its last price becomes the new order price.
            if (isValidDropTarget(dropTarget) && canDropOrder(dropTarget))
            {
                using (var dropTargetDistanceProvider = createDistanceProviderOfDraggedPrice(DragDropController, dropTarget, _orderState))
                {
                    // A missing provider or price ends the drop without modifying or cancelling
                    // anything.
                    double? dropOrderPrice = dropTargetDistanceProvider == null ? null : dropTargetDistanceProvider.GetLastPrice(dropTarget.Distance);
                    if (dropOrderPrice == null)
                    {
                        return;
                    }

                    // A stacked order is modified alone, with PriceAndDelta, and only if its
                    // current price differs from the drop price.
                    if (isDraggedFromStackedOrders())
                    {
                        var draggedOrderPrice = DragDropController.StackedOrdersController.TryGetOrderPrice(_orderState);
                        if (draggedOrderPrice != null && dropOrderPrice.Value.Compare(draggedOrderPrice.Value.PriceValue) != 0)
                        {
                            DragDropController.TradingSupervisor.ModifyOrder(dropTarget.SymbolId, _orderState, dropOrderPrice, null/*sizeDelta*/, OrderModificationType.PriceAndDelta);
                        }
                    }
                    else
                    {
                        // Orders at a distance are modified only if the distance or price type
                        // changed; then every order at the original distance that may be modified
                        // and repriced gets a Price modification.
                        if (_distanceProviderOfDraggedPrice.Distance != dropTargetDistanceProvider.Distance ||
                            _distanceProviderOfDraggedPrice.PriceType != dropTargetDistanceProvider.PriceType)
                        {
                            var orderStates = DragDropController.TradingSupervisor.GetOrderStates
                            (DragSource.Column.TradingEntityId, DragSource.Row.SymbolId, _distanceProviderOfDraggedPrice.Distance);

                            foreach (var orderState in orderStates)
                            {
                                if (DragDropController.OrdPosTrkUtility.CanOrderBeModified(orderState) &&
                                    DragDropController.OrdPosTrkUtility.CanOrderPriceBeModified(orderState))
                                {
                                    DragDropController.TradingSupervisor.ModifyOrder(dropTarget.SymbolId, orderState, dropOrderPrice, null/*sizeDelta*/, OrderModificationType.Price);
                                }
                            }
                        }
                    }
                }

                // Returns so that a successful modification path never reaches the cancellation
                // below.
                return;
            }

            // Reached when the target is invalid or the orders can't be moved there. If
            // cancellation is enabled and the source cell still holds orders, it cancels the
            // single stacked order or all orders at the dragged distance.
            if (DragDropController.TradingEnablementsHolder.IsOrderCancellationEnabled && validateWorkingOrderTradingCell(_sourceCell))
            {
                if (isDraggedFromStackedOrders())
                {
                    DragDropController.TradingSupervisor.CancelOrder(DragSource.SymbolId, _orderState, OrderCancellationType.OneForTrader);
                }
                else
                {
                    DragDropController.TradingSupervisor.CancelOrder(DragSource.TradingEntityId, DragSource.SymbolId, _distanceProviderOfDraggedPrice.Distance, OrderCancellationType.OneForDistance);
                }
            }
        }

        /// <summary>
        /// Stores the target for later display. A target that is valid but can't accept the orders
        /// keeps a non-null entry with its distance changed to int.MinValue and reports false, so
        /// the drag window stays hidden while the drop is refused.
        /// </summary>
        protected override bool DoValidateDropTarget(TradingDragDropPositionInfo dropTarget)
        {
            _dropTarget = this.isValidDropTarget(dropTarget) ? dropTarget : null;

            bool isValidDropTarget = true;
            if (_dropTarget != null && !canDropOrder(_dropTarget))
            {
                _dropTarget = TradingDragDropPositionInfo.ChangeDistance(_dropTarget, int.MinValue);
                isValidDropTarget = false;
            }

            UpdateDragDropInfo(doUpdateDropTargetCell);
            return isValidDropTarget;
        }

        /// <summary>
        /// Moving downwards while the last validated target sat at MaxDistance, and the pointer is
        /// now on a different position, asks for more DOM rows before the normal validation runs.
        /// </summary>
        public override void ValidateDropTarget(ValidateDropEventArgs e)
        {
            if (e.DropTarget.Y > e.PrevDropTarget.Y && this._dropTarget != null &&
                this._dropTarget.Distance == this.DragSource.MaxDistance &&
                !Equals(this.DragDropController.GetPositionInfo(e.DropTarget), this._dropTarget))
            {
                this.BeginIncreaseDomDepth(0/*minIncreaseDelta*/);
            }

            base.ValidateDropTarget(e);
        }

        /// <summary>
        /// Syncs the provider's MaxDistance with the source. A stacked order is looked up again,
        /// and the drag is cancelled if it is gone. A source cell that has data but no longer holds
        /// valid orders also cancels the drag, unless the cell is in out-of-view display mode.
        /// </summary>
        public override void RefreshData()
        {
            if (_distanceProviderOfDraggedPrice == null)
            {
                return;
            }

            _distanceProviderOfDraggedPrice.MaxDistance = DragSource.MaxDistance;

            if (isDraggedFromStackedOrders())
            {
                var selectedOrderState = DragDropController.StackedOrdersController.GetOrderState(_orderState);
                if (selectedOrderState == null)
                {
                    DragDropController.CancelDragDrop();
                    return;
                }

                _orderState = selectedOrderState;
            }

            UpdateDragDropInfo(doUpdateDragDropInfo);

            if (_sourceCell != null && _sourceCell.CellState.HasData)
            {
                if (!validateWorkingOrderTradingCell(_sourceCell) && !_sourceCell.IsOutOfViewOrdersDisplayMode)
                {
                    DragDropController.CancelDragDrop();
                }
            }
        }

        /// <summary>
        /// Unhooks and disposes the provider before the base Dispose removes DOM rows and clears
        /// the drag info.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_distanceProviderOfDraggedPrice != null)
                {
                    _distanceProviderOfDraggedPrice.DistanceChanged -= onDistanceProviderOfDraggedPriceDistanceChanged;
                    _distanceProviderOfDraggedPrice.Dispose();
                    _distanceProviderOfDraggedPrice = null;
                }

                _dropTarget = null;
                _sourceCell = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Static check made before a handler is created: both arguments must be non-null, the
        /// wrapped source cell must hold only output-price orders, and a price must be resolvable
        /// for the source.
        /// </summary>
        public static bool IsValidDragSource(TradingDragDropController dragDropController, TradingDragDropPositionInfo dragSource)
        {
            if (dragDropController == null || dragSource == null)
            {
                return false;
            }

            var sourceCell = wrapDragCell(GetCell(dragDropController, dragSource) as IWorkingOrderTradingCell, dragDropController, dragSource.Tag as Market.Service.OrdPosTrkAdapterContract.IOrderState, dragSource.SymbolId);
            if (!validateWorkingOrderTradingCell(sourceCell))
            {
                return false;
            }

            if (!validateWorkingOrderTradingEntityTypeAndOrderPrice(dragDropController, dragSource))
            {
                return false;
            }

            return true;
        }

        private void doUpdateDropTargetCell()
        {
            // GetCell returns null when there is no drop target, which clears the shown target
            // cell.
            DragDropInfo.TargetCell = this.GetCell(_dropTarget);
            doUpdateDragWindow();
        }

        private void doUpdateDragSourceCell()
        {
            _sourceCell = getDragSourceCell();
            DragDropInfo.SourceCell = _sourceCell;
            doUpdateDragWindow();
        }

        private void doUpdateDragWindow()
        {
            // The drag window and cross marker are shown only while a source cell exists and no
            // drop target is set; the text falls back to NA_TEXT.
            DragDropInfo.IsDragWindowVisible = _sourceCell != null && _dropTarget == null;
            DragDropInfo.IsCrossMarkerVisible = DragDropInfo.IsDragWindowVisible;
            DragDropInfo.Text = _sourceCell == null ? NA_TEXT : _sourceCell.Text;
            DragDropInfo.Icon = getOrderTypeIcon(_sourceCell);
        }

        private static Image getOrderTypeIcon(IWorkingOrderTradingCell cell)
        {
            // No icon for a missing cell or one without orders.
            if (cell == null || cell.OrdersCount == 0)
            {
                return null;
            }

            return cell.GetOrdersTypeIcon(DefaultIconSize);
        }

        private void doUpdateDragDropInfo()
        {
            DragDropInfo.TargetCell = this.GetCell(_dropTarget);
            doUpdateDragSourceCell();
        }

        /// <summary>
        /// Combines the base symbol and distance rule with a check that the source cell is still
        /// valid and that the target's entity type maps to Bid or Offer.
        /// </summary>
        private bool isValidDropTarget(TradingDragDropPositionInfo dropTarget)
        {
            return
                base.DoValidateDropTarget(dropTarget) &&
                validateWorkingOrderTradingCell(_sourceCell) &&
                validateTradingEntityTypeAndGetPriceType(dropTarget.TradingEntityType) != PriceType.Undefined;
        }

        private bool canDropOrder(TradingDragDropPositionInfo dropTarget)
        {
            if (dropTarget == null)
            {
                return false;
            }

            // Outside working-order columns, whether the drop is accepted depends only on
            // cancellation being enabled.
            if (!dropTarget.Column.Match(ColumnTypeFilter.WorkingOrdersColumnFilter))
            {
                return DragDropController.TradingEnablementsHolder.IsOrderCancellationEnabled;
            }

            if (!DragDropController.TradingEnablementsHolder.IsOrderModificationEnabled)
            {
                return false;
            }

            var tradingSupervisor = DragDropController.TradingSupervisor;
            IList<Market.Service.OrdPosTrkAdapterContract.IOrderState> orderStates;

            // For a stacked drag only that order is checked; otherwise all orders at the dragged
            // distance in the source column and symbol are checked, and one modifiable,
            // repriceable order is enough.
            if (isDraggedFromStackedOrders())
            {
                orderStates = new List<Market.Service.OrdPosTrkAdapterContract.IOrderState>() { _orderState };
            }
            else
            {
                orderStates = tradingSupervisor.GetOrderStates
                (DragSource.Column.TradingEntityId, DragSource.Row.SymbolId, _distanceProviderOfDraggedPrice.Distance);
            }

            foreach (var orderState in orderStates)
            {
                if (DragDropController.OrdPosTrkUtility.CanOrderBeModified(orderState) &&
                    DragDropController.OrdPosTrkUtility.CanOrderPriceBeModified(orderState))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool validateWorkingOrderTradingCell(IWorkingOrderTradingCell workingOrderTradingCell)
        {
            // A usable cell is non-empty, has at least one order and holds only output-price
            // orders.
            return workingOrderTradingCell != null && !workingOrderTradingCell.IsEmpty &&
                   workingOrderTradingCell.OrdersCount != 0 && workingOrderTradingCell.HasOnlyOutputPriceOrders;
        }

        private static bool validateWorkingOrderTradingEntityTypeAndOrderPrice(TradingDragDropController dragDropController, TradingDragDropPositionInfo dragSource)
        {
            // The provider is built only to test that a price can be resolved, and the using block
            // disposes it at once.
            using (var distanceProvider = createDistanceProviderOfDraggedPrice(dragDropController, dragSource, dragSource.Tag as Market.Service.OrdPosTrkAdapterContract.IOrderState))
            {
                return distanceProvider != null;
            }
        }

        private static PriceType validateTradingEntityTypeAndGetPriceType(TradingEntityType tradingEntityType)
        {
            // Sell-order labels and bid confirm lines give Bid, buy-order labels and offer confirm
            // lines give Offer, and every other type gives Undefined, which rejects the position.
            switch (tradingEntityType)
            {
                case TradingEntityType.BarChartTradeConfirmLineBid:
                case TradingEntityType.ModifyWorkingSellOrderLabel:
                    return PriceType.Bid;
                case TradingEntityType.BarChartTradeConfirmLineOffer:
                case TradingEntityType.ModifyWorkingBuyOrderLabel:
                    return PriceType.Offer;
            }

            return PriceType.Undefined;
        }

        /// <summary>
        /// Undefined price types give null. A provider comes from the stacked order's price when an
        /// order is given, otherwise from the source distance. A provider that ends up with no
        /// Price is disposed and null is returned.
        /// </summary>
        private static DistanceBySymbolPrice createDistanceProviderOfDraggedPrice(TradingDragDropController dragDropController, TradingDragDropPositionInfo dragSource, Market.Service.OrdPosTrkAdapterContract.IOrderState orderState)
        {
            PriceType priceType = validateTradingEntityTypeAndGetPriceType(dragSource.TradingEntityType);
            if (priceType == PriceType.Undefined)
            {
                return null;
            }

            var distanceProvider = orderState != null ?
                createDistanceProviderByOrder(dragDropController, dragSource, priceType, orderState) :
                createDistanceProviderByDistance(dragDropController, dragSource, priceType);

            if (distanceProvider != null && distanceProvider.Price == null)
            {
                distanceProvider.Dispose();
                return null;
            }

            return distanceProvider;
        }

        private static DistanceBySymbolPrice createDistanceProviderByOrder(TradingDragDropController dragDropController, TradingDragDropPositionInfo dragSource, PriceType priceType, Market.Service.OrdPosTrkAdapterContract.IOrderState orderState)
        {
            var price = dragDropController.StackedOrdersController.TryGetOrderPrice(orderState);
            // An order that the stacked orders controller can't price gives no provider.
            if (price == null)
            {
                return null;
            }

            return new DistanceBySymbolPrice(dragDropController.TradingSupervisor.GetPriceCalculator(dragSource.SymbolId, priceType),
                dragSource.SymbolId, priceType, price.Value, dragSource.MaxDistance, dragDropController.PriceFormatter);
        }

        private static DistanceBySymbolPrice createDistanceProviderByDistance(TradingDragDropController dragDropController, TradingDragDropPositionInfo dragSource, PriceType priceType)
        {
            // A source without a distance gives no provider.
            if (dragSource.Distance == null)
            {
                return null;
            }

            return new DistanceBySymbolPrice(dragDropController.TradingSupervisor.GetPriceCalculator(dragSource.SymbolId, priceType),
                    dragSource.SymbolId, priceType, dragSource.Distance.Value, dragSource.MaxDistance, dragDropController.PriceFormatter);
        }

        private static IWorkingOrderTradingCell wrapDragCell(IWorkingOrderTradingCell cell, TradingDragDropController dragDropController, Market.Service.OrdPosTrkAdapterContract.IOrderState orderState, Monitor.Domain.Data.Identifiers.SymbolId symbolId)
        {
            // A null cell stays null; otherwise the wrapper adds the order state, graphics, symbol
            // and formatter to it.
            return cell == null ? null :
                new DataSource.Cells.TradingCells.WorkingOrderTradingCellWrapper(cell, orderState, dragDropController.OrderGraphics, symbolId, dragDropController.OrderSizeAndPositionFormatter);
        }

        private bool isDraggedFromStackedOrders()
        {
            return _orderState != null;
        }

        private IWorkingOrderTradingCell getDragSourceCell()
        {
            // With a known distance, the cell is taken from the source column in the row at that
            // distance below the top-level row, so it follows the dragged price. With an unknown
            // distance, only a stacked drag falls back to the original source cell.
            if (_distanceProviderOfDraggedPrice.IsDistanceKnown)
            {
                var topDraggedRow = TradingDragDropHandlerBase.GetRowByDistance(DragSource.ParentRow, _distanceProviderOfDraggedPrice.Distance);
                return wrapDragCell(GetCell(DragSource.Column, topDraggedRow) as IWorkingOrderTradingCell, DragDropController, _orderState, DragSource.SymbolId);
            }

            return isDraggedFromStackedOrders() ? wrapDragCell(GetCell(DragSource) as IWorkingOrderTradingCell, 
                DragDropController, _orderState, DragSource.SymbolId) : null;
        }

        private void onDistanceProviderOfDraggedPriceDistanceChanged(object sender, EventArgs e)
        {
            UpdateDragDropInfo(doUpdateDragSourceCell);

            // A price beyond the shown maximum, or a source cell shown out of view, requests more
            // DOM rows, asking for at least the amount by which the maximum is exceeded.
            if (_distanceProviderOfDraggedPrice.IsDistanceGreaterThanMaximum || isSourceCellInOutOfViewMode())
            {
                BeginIncreaseDomDepth(_distanceProviderOfDraggedPrice.MaximumDistanceExcess);
            }
        }

        private bool isSourceCellInOutOfViewMode()
        {
            var sourceCell = getDragSourceCell();
            return sourceCell != null && sourceCell.IsOutOfViewOrdersDisplayMode;
        }
		#endregion

        #region Variables
        private DistanceBySymbolPrice _distanceProviderOfDraggedPrice;
        /// <summary>
        /// Last target accepted by DoValidateDropTarget, or null when there is none; a non-null
        /// value hides the drag window.
        /// </summary>
        private TradingDragDropPositionInfo _dropTarget;
        /// <summary>
        /// Source cell cached by doUpdateDragSourceCell and checked again by drop and refresh.
        /// </summary>
        private IWorkingOrderTradingCell _sourceCell;
        private Market.Service.OrdPosTrkAdapterContract.IOrderState _orderState;
		#endregion
    }
}
