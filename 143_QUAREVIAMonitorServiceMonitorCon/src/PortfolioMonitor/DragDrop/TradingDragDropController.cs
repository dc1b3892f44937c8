/*
 * Connects the portfolio grid's cell drag-and-drop events to trading actions. Activate takes the
 * grid's drag-drop source and subscribes to its four events. When a drag starts, the source cell
 * is checked against the trading enablements and a place-order or modify-order handler is chosen;
 * validation and drop are then forwarded to that one handler. The current handler is the only
 * per-drag state, and setDragDropManager disposes it on completion, on cancel or when the
 * controller is disposed. The dependencies are kept as properties so that the handlers, which
 * receive this controller, can reach them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.StackedOrders;
using QUAREVIA.Monitor.Service.MonitorControllerContract.DragDrop;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DragDrop
{
    /// <summary>
    /// Derives from Component so that container disposal runs Dispose(bool), which detaches from
    /// the grid and releases any live handler.
    /// </summary>
    internal sealed class TradingDragDropController : Component
    {
        #region Fields

        /// <summary>
        /// Grid drag-drop source taken in Activate. Non-null means the controller is active and
        /// subscribed; it is set back to null when unsubscribing.
        /// </summary>
        private IDragDrop<IPortfolioMonitorColumn, IPortfolioMonitorRow> _cellDragDrop;
        /// <summary>
        /// Handler for the drag in progress, created when a drag starts and null between drags. It
        /// is replaced only through setDragDropManager, so the previous handler is always disposed
        /// first.
        /// </summary>
        private TradingDragDropHandlerBase _tradingDragDropHandler;

        #endregion



        #region Ctor

        public TradingDragDropController(
            IPortfolioMonitorControl monitorControl, 
            PortfolioMonitorDataSourceManager dataSourceManager, 
            TradingController tradingController,
            ISymbolSupervisor symbolSupervisor, 
            ITradingSupervisor tradingSupervisor,
            StackedOrdersController stackedOrdersController,
            PortfolioMonitorRowStateManager rowStateManager,
            IOrdPosTrkUtility ordPosTrkUtility,
            IOrderGraphics orderGraphics,
            IPriceFormatter priceFormatter,
            ITradingEnablementsHolder tradingEnablementsHolder,
            IScaleProvider scaleProvider,
            IOrderSizeAndPositionFormatter orderSizeAndPositionFormatter)
        {
            // Each of the thirteen dependencies is null-checked up front, so the handlers can use
            // these properties without checks of their own.
            MonitorControl = QUAREVIAUtils.EnsureArgumentNotNull(monitorControl, "monitorControl");
            DataSourceManager = QUAREVIAUtils.EnsureArgumentNotNull(dataSourceManager, "dataSourceManager");
            TradingController = QUAREVIAUtils.EnsureArgumentNotNull(tradingController, "tradingController");
            SymbolSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(symbolSupervisor, "symbolSupervisor");
            TradingSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(tradingSupervisor, "tradingSupervisor");
            StackedOrdersController = QUAREVIAUtils.EnsureArgumentNotNull(stackedOrdersController, "stackedOrdersController");
            RowStateManager = QUAREVIAUtils.EnsureArgumentNotNull(rowStateManager, "rowStateManager");
            OrdPosTrkUtility = QUAREVIAUtils.EnsureArgumentNotNull(ordPosTrkUtility, "ordPosTrkUtility");
            OrderGraphics = QUAREVIAUtils.EnsureArgumentNotNull(orderGraphics, "orderGraphics");
            PriceFormatter = QUAREVIAUtils.EnsureArgumentNotNull(priceFormatter, "priceFormatter");
            TradingEnablementsHolder = QUAREVIAUtils.EnsureArgumentNotNull(tradingEnablementsHolder, "tradingEnablementsHolder");
            ScaleProvider = QUAREVIAUtils.EnsureArgumentNotNull(scaleProvider, "scaleProvider");
            OrderSizeAndPositionFormatter = QUAREVIAUtils.EnsureArgumentNotNull(orderSizeAndPositionFormatter, "orderSizeAndPositionFormatter");
        }

        #endregion


        internal IOrdPosTrkUtility OrdPosTrkUtility { get; private set; }
        internal IOrderGraphics OrderGraphics { get; private set; }
        internal ITradingEnablementsHolder TradingEnablementsHolder { get; private set; }
        internal IScaleProvider ScaleProvider { get; private set; }
        internal IOrderSizeAndPositionFormatter OrderSizeAndPositionFormatter { get; private set; }
        internal PortfolioMonitorDataSourceManager DataSourceManager { get; private set; }
        internal TradingController TradingController { get; private set; }
        internal ISymbolSupervisor SymbolSupervisor { get; private set; }
        internal ITradingSupervisor TradingSupervisor { get; private set; }
        internal IPriceFormatter PriceFormatter { get; private set; }
        internal IPortfolioMonitorControl MonitorControl { get; private set; }
        internal StackedOrdersController StackedOrdersController { get; private set; }
        internal PortfolioMonitorRowStateManager RowStateManager { get; private set; }
        internal bool IsSweepModeEnabled { get; set; }

        #region (override) Component

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes before releasing the handler, so no later grid event can reach a
            // disposed handler.
            if (disposing)
            {
                unsubscribeFromCellDragDrop();
                setDragDropManager(null);
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Methods

        internal bool IsActive
        {
            get { return _cellDragDrop != null; }
        }

        /// <summary>
        /// Does nothing while the controller is not active.
        /// </summary>
        internal void CancelDragDrop()
        {
            if (_cellDragDrop != null)
                _cellDragDrop.CancelDragDrop();
        }

        /// <summary>
        /// Converts a grid point into trading position info. Returns null when the controller is
        /// inactive or when Create rejects the cell: not a trading column, not a portfolio row, or
        /// a distance that does not resolve to a row.
        /// </summary>
        internal TradingDragDropPositionInfo GetPositionInfo(Point point)
        {
            if (_cellDragDrop != null)
                return TradingDragDropPositionInfo.Create(_cellDragDrop.GetPositionInfo(point));
            return null;
        }

        /// <summary>
        /// Marshals a call through the drag-drop source's ISynchronizeInvoke. Returns null when the
        /// controller is inactive or no synchronizer is available, so callers must handle a null
        /// result.
        /// </summary>
        internal IAsyncResult BeginInvoke(Delegate func, params object[] args)
        {
            if ((_cellDragDrop != null) && (_cellDragDrop.SynchronizeInvoke != null))
                return _cellDragDrop.SynchronizeInvoke.BeginInvoke(func, args);
            return null;
        }

        #endregion

        #region Activate/RefreshData methods

        /// <summary>
        /// Must be called before any drag is handled, and a second call while active fails
        /// verification. If the grid has no CellDragDrop, the controller stays inactive and nothing
        /// is subscribed.
        /// </summary>
        public void Activate()
        {
            QUAREVIAUtils.Verify(!IsActive, "Controller is already active!");

            _cellDragDrop = MonitorControl.GridControl.CellDragDrop;
            subscribeToCellDragDrop();
        }

        /// <summary>
        /// Forwards only while a drag handler exists, that is, while a drag is in progress.
        /// </summary>
        public void RefreshData()
        {
            if (_tradingDragDropHandler != null)
                _tradingDragDropHandler.RefreshData();
        }

        #endregion

        #region Cell drag&drop

        private void subscribeToCellDragDrop()
        {
            // Makes subscribing a no-op when the grid supplied no drag-drop source.
            if (_cellDragDrop == null)
                return;

            _cellDragDrop.DragDropStarting += onCellDragDropStarting;
            _cellDragDrop.DragDropValidating += onCellDragDropValidating;
            _cellDragDrop.DragDropCompleted += onCellDragDropCompleted;
            _cellDragDrop.DragDropCanceled += onCellDragDropCanceled;
        }

        private void unsubscribeFromCellDragDrop()
        {
            if (_cellDragDrop == null)
                return;

            _cellDragDrop.DragDropStarting -= onCellDragDropStarting;
            _cellDragDrop.DragDropValidating -= onCellDragDropValidating;
            _cellDragDrop.DragDropCompleted -= onCellDragDropCompleted;
            _cellDragDrop.DragDropCanceled -= onCellDragDropCanceled;
            // Clearing the field makes IsActive false, so Activate may be called again afterwards.
            _cellDragDrop = null;
        }

        private void onCellDragDropCanceled(object sender, EventArgs e)
        {
            Log.Info("[TradingDragDropController]: Dragging is canceled.");
            // Disposes the handler and clears it, so the next drag starts with a fresh one.
            setDragDropManager(null);
        }

        /// <summary>
        /// Runs the drop on the handler. Only MonitorModelException is logged and swallowed; other
        /// exceptions propagate. In either case the finally block disposes the handler.
        /// </summary>
        private void onCellDragDropCompleted(object sender, DropEventArgs e)
        {
            try
            {
                Log.Info("[TradingDragDropHandlerBase.DropToTarget]: Started.");
                _tradingDragDropHandler.DropToTarget(e);
                Log.Info("[TradingDragDropHandlerBase.DropToTarget]: Finished.");
            }
            catch (MonitorModelException exception)
            {
                Log.Error(exception, "[TradingDragDropController.onCellDragDropCompleted] Failed to process trading drag&drop operation.");
            }
            finally
            {
                setDragDropManager(null);
            }
        }

        private void onCellDragDropValidating(object sender, ValidateDropEventArgs e)
        {
            // Assumes a handler exists: the starting handler cancels every drag for which no
            // handler was created.
            _tradingDragDropHandler.ValidateDropTarget(e);
        }

        private void onCellDragDropStarting(object sender, DragEventArgs<IPortfolioMonitorColumn, IPortfolioMonitorRow> e)
        {
            // Null when the source cell is not a trading column on a portfolio row or its distance
            // is out of range; such drags are canceled at once.
            TradingDragDropPositionInfo dragSourceInfo = TradingDragDropPositionInfo.Create(e.DragSource);
            if (dragSourceInfo == null)
            {
                e.Cancel = true;
                return;
            }

            // Both the global trading switch and the per-symbol switch must allow trading before
            // any handler is built.
            if (!TradingEnablementsHolder.IsTradingEnabled || !TradingEnablementsHolder.IsSymbolEnabled(dragSourceInfo.SymbolId))
            {
                e.Cancel = true;
                return;
            }

            TradingDragDropHandlerBase handler = createTradingDragDropHandler(dragSourceInfo);
            // Storing the handler also disposes any previous one. When no handler fits, null is
            // stored and the drag is canceled.
            setDragDropManager(handler);
            e.Cancel = (handler == null);
            if (handler != null)
            {
                SymbolSpecification symbolSpecification = SymbolSupervisor.GetSymbolSpecification(dragSourceInfo.SymbolId);
                Log.Info("[TradingDragDropController]: Dragging is started. ActiveHandler='{0}'. Drag source: Symbol='{1}', Column='{2}', Distance='{3}'"
                    , handler.GetType().Name
                    , symbolSpecification.FullSymbol
                    , dragSourceInfo.TradingEntityType
                    , dragSourceInfo.Distance);
            }
        }

        /// <summary>
        /// Place-order takes priority. It is chosen when placement is enabled, the source qualifies
        /// and the symbol is not a synthetic strategy. Otherwise modify-order is tried if either
        /// modification or cancellation is enabled. Example: with placement disabled, cancellation
        /// enabled and a valid modify source, the result is the modify handler; if neither
        /// qualifies, the result is null.
        /// </summary>
        private TradingDragDropHandlerBase createTradingDragDropHandler(TradingDragDropPositionInfo dragSourceInfo)
        {
            SymbolSpecification spec = SymbolSupervisor.GetSymbolSpecification(dragSourceInfo.SymbolId);
            if (TradingEnablementsHolder.IsOrderPlacementEnabled && 
                TradingDragDropHandlerPlaceOrder.IsValidDragSource(this, dragSourceInfo) && !spec.IsSyntheticStrategy)
            {
                return new TradingDragDropHandlerPlaceOrder(this, dragSourceInfo);
            }

            if (TradingEnablementsHolder.IsOrderModificationEnabled || TradingEnablementsHolder.IsOrderCancellationEnabled)
            {
                if (TradingDragDropHandlerModifyOrder.IsValidDragSource(this, dragSourceInfo))
                {
                    return new TradingDragDropHandlerModifyOrder(this, dragSourceInfo);
                }
            }

            return null;
        }

        private void setDragDropManager(TradingDragDropHandlerBase newValue)
        {
            // Same-instance guard keeps the live handler from being disposed when it is set again,
            // and makes setting null twice a no-op.
            if (_tradingDragDropHandler == newValue)
                return;

            if (_tradingDragDropHandler != null)
            {
                Log.Info("[TradingDragDropHandlerBase.Dispose]: Started.");
                _tradingDragDropHandler.Dispose();
                Log.Info("[TradingDragDropHandlerBase.Dispose]: Finished.");
            }

            _tradingDragDropHandler = newValue;
        }

        #endregion
    }
}
