/*
 * Keeps the list of limit prices that the portfolio monitor grid highlights, and fills it from one
 * of two sources. Outside a drag, a focus change on a working-order column records the trading
 * entity, symbol and row distance, and RefreshData highlights the limit price of the newest order
 * found there. When a cell drag starts, it subscribes to updates for the dragged stop-limit-market
 * orders and keeps their latest states by client id. It rebuilds the list on every update and
 * drops orders that reach a final state. Completing or cancelling the drag releases all observers
 * and returns to focus-based highlighting, while IsPricesToHighlight answers lookups against
 * whichever list is current.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.TradingSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.DragDrop;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using Column = QUAREVIA.Market.Service.ColumnManagerContract.Column;


namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    /// <summary>
    /// Hightlight price manager for Portfolio Monitor.
    /// </summary>
    internal sealed class OrderPriceHighlightingManager : IOrderPriceHighlightingManager
    {
        private readonly IGridControl _gridControl;
        private readonly ITradingSupervisor _tradingSupervisor;
        private readonly IOrderNotificationProvider _orderNotificationProvider;
        /// <summary>
        /// Rebuilt from scratch by RefreshData or updateActiveOrdersHighlightPrices; outside a drag
        /// it holds at most one price.
        /// </summary>
        private readonly IList<double> _pricesToHighlight = new List<double>();
        /// <summary>
        /// Kept in step with _activeOrdersObservers under the same ClientId keys: entries are added
        /// together in onDragDropStarted and removed together on final state or release.
        /// </summary>
        private readonly Dictionary<string, IOrderState> _activeOrdeStates = new Dictionary<string, IOrderState>();
        private readonly Dictionary<string, IObserver<IOrderState>> _activeOrdersObservers = new Dictionary<string, IObserver<IOrderState>>();
        /// <summary>
        /// Null here or in _symbolId means the focused cell is not in a working-order column, and
        /// RefreshData then leaves the list empty.
        /// </summary>
        private TradingEntityId _tradingEntityId = null;
        private SymbolId _symbolId = null;
        private int _distance;
        /// <summary>
        /// While set, RefreshData returns early, so focus changes during a drag cannot replace the
        /// drag-based prices.
        /// </summary>
        private bool _isDragActive;
        private readonly IOrdPosTrkUtility _ordPosTrkUtility;

        public OrderPriceHighlightingManager(
            IGridControl portfolioMonitorControl,
            ITradingSupervisor tradingSupervisor,
            IOrderNotificationProvider orderNotificationProvider,
            IOrdPosTrkUtility ordPosTrkUtility)
        {
            _tradingSupervisor = tradingSupervisor.EnsureArgumentNotNull("tradingSupervisor");
            _gridControl = portfolioMonitorControl.EnsureArgumentNotNull("portfolioMonitorControl");
            _orderNotificationProvider = orderNotificationProvider.EnsureArgumentNotNull("orderNotificationProvider");
            _ordPosTrkUtility = ordPosTrkUtility.EnsureArgumentNotNull("ordPosTrkUtility");
            // Completion and cancel share one handler; all four subscriptions are undone in
            // Dispose.
            _gridControl.FocusedCellDataChanged += onGridControlFocusedCellDataChanged;
            _gridControl.CellDragDrop.DragDropStarting += onDragDropStarted;
            _gridControl.CellDragDrop.DragDropCompleted += onDragDropFinished;
            _gridControl.CellDragDrop.DragDropCanceled += onDragDropFinished;
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Performs data change watcher release.
        /// </summary>
        public void Dispose()
        {
            // Observers are released first so no order update can rebuild the list after the grid
            // events are unhooked.
            releaseActiveOrders();
            _gridControl.FocusedCellDataChanged -= onGridControlFocusedCellDataChanged;
            _gridControl.CellDragDrop.DragDropStarting -= onDragDropStarted;
            _gridControl.CellDragDrop.DragDropCompleted -= onDragDropFinished;
            _gridControl.CellDragDrop.DragDropCanceled -= onDragDropFinished;
        }

        #endregion

        #region Implementation of IOrderPriceHighlightingManager

        /// <summary>
        /// A linear scan over the current list that returns false when it is empty.
        /// </summary>
        public bool IsPricesToHighlight(double price)
        {
            foreach (var priceToHighlight in _pricesToHighlight)
            {
                if (DoubleUtility.Compare(price, priceToHighlight) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion Implementation of IOrderPriceHighlightingManager

        /// <summary>
        /// Performs focused cell change actions.
        /// </summary>
        public void RefreshData()
        {
            if (_isDragActive)
            {
                return;
            }
            _pricesToHighlight.Clear();
            // Both ids are required; a focused cell without them leaves the list cleared.
            if (_tradingEntityId != null && _symbolId != null)
            {
                IOrderState targetOrder = _tradingSupervisor.TryGetNewestOrderState(_tradingEntityId, _symbolId, _distance);
                addPriceToHighlight(targetOrder);
            }
        }

        /// <summary>
        /// The focus fields are updated before the refresh because RefreshData reads them.
        /// </summary>
        private void onGridControlFocusedCellDataChanged(object sender, EventArgs e)
        {
            updateFocusedCellInfo();
            RefreshData();
        }

        private void updateFocusedCellInfo()
        {
            FocusedCellData focusedCellData = _gridControl.FocusedCellData;
            IPortfolioMonitorRow cellRow = focusedCellData.FocusedRow;
            IPortfolioMonitorColumn column = focusedCellData.FocusedColumn;
            // The reset comes first, so a focus with no row or column clears the previous entity,
            // symbol and distance.
            _tradingEntityId = null;
            _symbolId = null;
            _distance = 0;
            if (column != null && cellRow != null)
            {
                _tradingEntityId = getWorkingOrderColumnTradingEntityId(column);
                _symbolId = cellRow.SymbolId;
                _distance = cellRow.GetDistance();
            }
        }

        /// <summary>
        /// Returns null for non-trading columns and for entities that are not limit, stop,
        /// place-limit or place-stop orders; callers treat null as "no working orders here".
        /// </summary>
        private TradingEntityId getWorkingOrderColumnTradingEntityId(IPortfolioMonitorColumn column)
        {
            PortfolioMonitorTradingColumn tradingColumn = column as PortfolioMonitorTradingColumn;
            if (tradingColumn == null)
            {
                return null;
            }
            TradingEntityId tradingEntityId = tradingColumn.TradingEntityId;
            Column.TradingEntityType tradingEntityType = _tradingSupervisor.GetTradingEntityType(tradingEntityId);
            if (tradingEntityType == Column.TradingEntityType.LimitOrder
                || tradingEntityType == Column.TradingEntityType.StopOrder
                || tradingEntityType == Column.TradingEntityType.PlaceLimitOrder
                || tradingEntityType == Column.TradingEntityType.PlaceStopOrder)
            {
                return tradingEntityId;
            }
            return null;
        }

        private void addPriceToHighlight(IOrderState targetOrder)
        {
            // An order for which no limit price is returned adds nothing to the list.
            double? limitPrice = OrdersUtility.GetStopLimitOrderLimitPrice(targetOrder);
            if (limitPrice.HasValue)
            {
                _pricesToHighlight.Add(limitPrice.Value);
            }
        }

        private void onDragDropFinished(object sender, EventArgs e)
        {
            // Releasing before clearing the flag stops drag subscriptions from touching the list
            // once focus-based highlighting resumes.
            releaseActiveOrders();
            _isDragActive = false;
            RefreshData();
        }

        private void releaseActiveOrders()
        {
            foreach (var observer in _activeOrdersObservers.Values)
            {
                releaseObserver(observer);
            }
            _activeOrdeStates.Clear();
            _activeOrdersObservers.Clear();
        }

        private void releaseObserver(IObserver<IOrderState> observer)
        {
            // Handlers are detached before Release so that a released observer raises nothing into
            // this manager.
            observer.StateChanged -= orderObserverStateChanged;
            observer.LastChanged -= orderObserverLastChanged;
            observer.Release();
        }

        private void onDragDropStarted(object sender, DragEventArgs<IPortfolioMonitorColumn, IPortfolioMonitorRow> e)
        {
            // Drops any subscriptions still left from an earlier drag before new ones are added.
            releaseActiveOrders();
            foreach (IOrderState dragActiveOrderState in getDragActiveOrders(e.DragSource))
            {
                // Only StopLimitMarket orders are tracked, so other dragged orders add no price
                // during the drag.
                if (dragActiveOrderState.PlacedOrder.Type != OrderType.StopLimitMarket)
                {
                    continue;
                }
                string dragActiveOrderClientId = dragActiveOrderState.PlacedOrder.ClientId;
                IObserver<IOrderState> activeOrderObserver = _orderNotificationProvider.SubscribeOnOrderUpdates(dragActiveOrderState);
                // Keyed by client id; Add expects each id to appear once per drag source.
                _activeOrdersObservers.Add(dragActiveOrderClientId, activeOrderObserver);
                // A Ready observer already holds a state at least as current as the dragged
                // snapshot, so the snapshot is used only until StateChanged reports Ready.
                if (activeOrderObserver.GetState().Status == ObserverStatus.Ready)
                {
                    _activeOrdeStates.Add(dragActiveOrderClientId, activeOrderObserver.GetLast());
                }
                else
                {
                    _activeOrdeStates.Add(dragActiveOrderClientId, dragActiveOrderState);
                }
                activeOrderObserver.StateChanged += orderObserverStateChanged;
                activeOrderObserver.LastChanged += orderObserverLastChanged;
            }
            // The list is rebuilt even when nothing was tracked, which leaves it empty so that no
            // focus-based price stays highlighted during the drag.
            _isDragActive = true;
            updateActiveOrdersHighlightPrices();
        }

        /// <summary>
        /// Lazily yields the dragged orders: an order state in Tag means a single order was
        /// dragged. Otherwise the column, parent row and distance resolve all orders in that cell,
        /// and any missing piece yields nothing.
        /// </summary>
        private IEnumerable<IOrderState> getDragActiveOrders(GridPositionInfo<IPortfolioMonitorColumn, IPortfolioMonitorRow> dragSource)
        {
            IOrderState orderState = dragSource.Tag as IOrderState;
            if (orderState != null)
            {
                yield return orderState;
            }
            else
            {
                int? distance = dragSource.Distance;

                if (dragSource.ParentRow == null)
                {
                    yield break;
                }

                if (!distance.HasValue)
                {
                    yield break;
                }
                TradingEntityId tradingEntityId = getWorkingOrderColumnTradingEntityId(dragSource.Column);
                SymbolId symbolId = dragSource.ParentRow.SymbolId;
                if (tradingEntityId == null)
                {
                    yield break;
                }
                if (symbolId == null)
                {
                    yield break;
                }
                var orderStates = _tradingSupervisor.TryGetOrderStates(tradingEntityId, symbolId, distance.Value);
                if (orderStates == null)
                {
                    yield break;
                }
                foreach (IOrderState activeOrderState in orderStates)
                {
                    yield return activeOrderState;
                }
            }
        }

        private void orderObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            // Other statuses are ignored; on Ready the observer's last state replaces the stored
            // one.
            if (e.Data.Status == ObserverStatus.Ready)
            {
                IObserver<IOrderState> activeOrderObserver = (IObserver<IOrderState>)sender;
                updateOrderState(activeOrderObserver.GetLast());
                updateActiveOrdersHighlightPrices();
            }
        }

        private void orderObserverLastChanged(object sender, DataEventArgs<IOrderState> dataEventArgs)
        {
            IOrderState orderState = dataEventArgs.Data;
            updateOrderState(orderState);
            updateActiveOrdersHighlightPrices();
        }

        private void updateOrderState(IOrderState orderState)
        {
            string clientId = orderState.PlacedOrder.ClientId;
            // A final-state order is released and removed from both dictionaries, so it leaves the
            // highlight list on the next rebuild.
            if (_ordPosTrkUtility.IsFinalState(orderState))
            {
                releaseObserver(_activeOrdersObservers[clientId]);
                _activeOrdersObservers.Remove(clientId);
                _activeOrdeStates.Remove(clientId);
                return;
            }
            // The indexer overwrites the stored state for an id that is still tracked.
            _activeOrdeStates[clientId] = orderState;
        }

        private void updateActiveOrdersHighlightPrices()
        {
            // For example, two tracked orders with limit prices 10.5 and 10.75 produce a list
            // holding both values.
            _pricesToHighlight.Clear();
            foreach (IOrderState orderState in _activeOrdeStates.Values)
            {
                addPriceToHighlight(orderState);
            }
        }
    }
}
