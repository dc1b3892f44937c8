/*
 * Base class for drag-and-drop handlers that move trading entities between cells of a portfolio
 * monitor grid. The constructor switches the trading supervisor's button naming into a drag mode
 * for the source symbol and marks the shared drag info as in use. DropToTarget and
 * ValidateDropTarget turn grid event targets into position info through the controller and pass
 * them to the derived DoDropToTarget and DoValidateDropTarget. Edits to the drag info go through
 * UpdateDragDropInfo, which refreshes the monitor control only when an edit marks the info dirty.
 * Extra DOM rows are requested through the controller's BeginInvoke and counted, and Dispose
 * removes them, clears the drag info and restores normal button naming.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.DragDrop;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DragDrop
{
	internal abstract class TradingDragDropHandlerBase : System.ComponentModel.Component
    {
        #region Constants
        protected const string NA_TEXT = "n/a";
        protected static readonly Size DefaultIconSize = new Size(16, 16);
		#endregion

        #region Variables
        /// <summary>
        /// Total number of DOM rows added under the drag source's parent row; decreaseDomDepth
        /// removes exactly this many and resets it to zero.
        /// </summary>
        private int _increaseDomDepthCount;
        /// <summary>
        /// Handle of the queued increaseDomDepth call; while it is non-null, further
        /// BeginIncreaseDomDepth requests are ignored.
        /// </summary>
        private IAsyncResult _increaseDomDepthCall;
        /// <summary>
        /// Set once any increase finds the source parent row collapsed, so that decreaseDomDepth
        /// collapses it again after the added rows are removed.
        /// </summary>
        private bool _toCollapseDragSourceParentRowOnDecreaseDomDepth;
		#endregion

		#region Constructors
        protected TradingDragDropHandlerBase(TradingDragDropController dragDropController, TradingDragDropPositionInfo dragSource)
        {
            DragDropController = QUAREVIAUtils.EnsureArgumentNotNull(dragDropController, "dragDropController");
            DragSource = QUAREVIAUtils.EnsureArgumentNotNull(dragSource, "dragSource");
            // Order matters: DragSource must be assigned before adjustOrderTypeForDrag reads it,
            // and initializeDragDropInfo calls the derived DragDropInfo getter before the derived
            // constructor body runs, so that getter may rely only on state set here.
            adjustOrderTypeForDrag(true);
            initializeDragDropInfo();
        }
		#endregion

		#region Prorerties
        /// <summary>
        /// Checked by increaseDomDepth because a queued call can still run after the handler has
        /// been disposed.
        /// </summary>
        protected bool IsDisposed { get; private set; }

        /// <summary>
        /// May be null; UpdateDragDropInfo, initializeDragDropInfo and Dispose all skip their drag
        /// info work in that case.
        /// </summary>
        protected abstract TradingDragDropInfo DragDropInfo { get; }

        protected TradingDragDropPositionInfo DragSource { get; private set; }

        protected TradingDragDropController DragDropController { get; private set; }

        protected PortfolioMonitorDataSource DataSource 
        {
            get { return DragDropController.DataSourceManager.DataSource; } 
        }

        protected bool IsOrderTypeInverted
        {
            get { return DragDropController.TradingSupervisor.IsOrderTypeInverted(DragSource.SymbolId); }
        }
		#endregion

		#region Methods
        public void DropToTarget(DropEventArgs e)
        {
            TradingDragDropPositionInfo dropTarget = DragDropController.GetPositionInfo(e.DropTarget);
            DoDropToTarget(dropTarget);
        }

        /// <summary>
        /// Virtual so a derived handler can act on the raw event before the base resolves the
        /// target and sets IsValidDropTarget.
        /// </summary>
        public virtual void ValidateDropTarget(ValidateDropEventArgs e)
        {
            TradingDragDropPositionInfo dropTarget = DragDropController.GetPositionInfo(e.DropTarget);
            e.IsValidDropTarget = DoValidateDropTarget(dropTarget);
        }

        protected abstract void DoDropToTarget(TradingDragDropPositionInfo dropTarget);

        public virtual void RefreshData()
        { }

        /// <summary>
        /// Default rule: a target is acceptable only if it exists, belongs to the same symbol as
        /// the drag source and has a known distance.
        /// </summary>
        protected virtual bool DoValidateDropTarget(TradingDragDropPositionInfo dropTarget)
        {
            return dropTarget != null && Equals(dropTarget.SymbolId, DragSource.SymbolId) && dropTarget.Distance != null;
        }

        /// <summary>
        /// Maps a provider to a single int: null gives int.MinValue, a known distance is returned
        /// as is, and an unknown distance gives int.MaxValue when it lies beyond the maximum,
        /// otherwise int.MinValue.
        /// </summary>
        protected int GetDistance(DistanceBySymbolPrice distanceProvider)
        {
            if (distanceProvider == null)
            {
                return int.MinValue;
            }

            if (distanceProvider.IsDistanceKnown)
            {
                return distanceProvider.Distance;
            }

            return distanceProvider.IsDistanceGreaterThanMaximum ? int.MaxValue : int.MinValue;
        }

        protected IPortfolioMonitorCell GetCell(TradingDragDropPositionInfo positionInfo)
        {
            return GetCell(DragDropController, positionInfo);
        }

        protected IPortfolioMonitorCell GetCell(IPortfolioMonitorColumn column, IPortfolioMonitorRow row)
        {
            return GetCell(DragDropController, column, row);
        }

        protected static IPortfolioMonitorCell GetCell(TradingDragDropController dragDropController, TradingDragDropPositionInfo positionInfo)
        {
            if (positionInfo == null)
            {
                return null;
            }

            return GetCell(dragDropController, positionInfo.Column, positionInfo.Row);
        }

        /// <summary>
        /// A null controller or row yields null; a null column is passed on to the data source
        /// unchanged.
        /// </summary>
        protected static IPortfolioMonitorCell GetCell(TradingDragDropController dragDropController, IPortfolioMonitorColumn column, IPortfolioMonitorRow row)
        {
            return dragDropController == null || row == null ?
                null : dragDropController.DataSourceManager.DataSource.GetCell(column, row);
        }

        /// <summary>
        /// Clears IsDirty before running the action so only changes made by this action count. If
        /// the action marks the info dirty, the monitor control is refreshed once; otherwise the
        /// earlier flag is restored, so a dirty state left by an earlier edit (true before,
        /// untouched now) stays true without triggering a refresh here.
        /// </summary>
        protected void UpdateDragDropInfo(TradingDragDropInfo dragDropInfo, MethodUtil.Func action)
        {
            bool wasDragDropInfoDirty = dragDropInfo.IsDirty;
            dragDropInfo.IsDirty = false;
            action();

            if (dragDropInfo.IsDirty)
            {
                DragDropController.MonitorControl.UpdateData();
            }
            else
            {
                dragDropInfo.IsDirty = wasDragDropInfoDirty;
            }
        }

        protected void UpdateDragDropInfo(MethodUtil.Func action)
        {
            if (DragDropInfo != null)
            {
                UpdateDragDropInfo(DragDropInfo, action);
            }
        }

        /// <summary>
        /// Resolves a row from the top-level ancestor of parentRow: distance 0 is the top row
        /// itself and distance n is ChildRows[n - 1]. With 3 child rows, distance 3 returns
        /// ChildRows[2], while 4 or -1 returns null.
        /// </summary>
        protected static IPortfolioMonitorRow GetRowByDistance(IPortfolioMonitorRow parentRow, int distance)
        {
            var topLevelRow = getTopRow(parentRow);
            if (topLevelRow == null || distance < 0 || distance > topLevelRow.ChildRows.Count)
            {
                return null;
            }

            return distance == 0 ? topLevelRow : topLevelRow.ChildRows[distance - 1];
        }

        /// <summary>
        /// At most one increase is queued at a time; a request made while one is pending is dropped
        /// along with its minIncreaseDelta.
        /// </summary>
        protected void BeginIncreaseDomDepth(int minIncreaseDelta = 0)
        {
            if (_increaseDomDepthCall == null)
            {
                _increaseDomDepthCall = DragDropController.BeginInvoke(new Action<int>(increaseDomDepth), minIncreaseDelta);
            }
        }

        /// <summary>
        /// Teardown order: remove the added DOM rows, clear the drag info with a refresh if needed,
        /// then restore normal button naming. IsDisposed is set last, so a second call returns
        /// immediately.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                decreaseDomDepth();

                if (DragDropInfo != null)
                {
                    UpdateDragDropInfo(DragDropInfo.Clear);
                }

                adjustOrderTypeForDrag(false);
            }

            base.Dispose(disposing);

            IsDisposed = true;
        }

        /// <summary>
        /// Runs through the controller's BeginInvoke. The finally block clears the pending handle
        /// even on early return or exception, so later requests can queue again. Counts from
        /// successive calls add up, and the collapse flag, once set, stays set.
        /// </summary>
        private void increaseDomDepth(int minIncreaseDelta)
        {
            try
            {
                if (IsDisposed)
                {
                    return;
                }

                var dragSourceParentRow = DragSource.ParentRow;
                _toCollapseDragSourceParentRowOnDecreaseDomDepth |= dragSourceParentRow.IsCollapsed;
                _increaseDomDepthCount += DragDropController.RowStateManager.AddDomRows(dragSourceParentRow, minIncreaseDelta);
            }
            finally
            {
                _increaseDomDepthCall = null;
            }
        }

        private void initializeDragDropInfo()
        {
            if (DragDropInfo != null)
            {
                DragDropInfo.IsEmpty = false;
            }
        }

        /// <summary>
        /// Walks ParentRow links up to the root; a null input gives null.
        /// </summary>
        private static IPortfolioMonitorRow getTopRow(IPortfolioMonitorRow row)
        {
            var currRow = row;
            while (currRow != null && currRow.ParentRow != null)
            {
                currRow = currRow.ParentRow;
            }

            return currRow;
        }

        private void decreaseDomDepth()
        {
            var dragSourceParentRow = DragSource.ParentRow;
            if (_increaseDomDepthCount > 0)
            {
                DragDropController.RowStateManager.RemoveDomRows(dragSourceParentRow, _increaseDomDepthCount);
                _increaseDomDepthCount = 0;
            }

            // Collapses the parent row only if it was collapsed before rows were added and has
            // since been expanded, restoring its earlier look.
            if (_toCollapseDragSourceParentRowOnDecreaseDomDepth)
            {
                if (!dragSourceParentRow.IsCollapsed)
                {
                    DragDropController.RowStateManager.ChangeRowCollapsedExpandedState(dragSourceParentRow, 0/*depth*/);
                }

                _toCollapseDragSourceParentRowOnDecreaseDomDepth = false;
            }
        }

        /// <summary>
        /// Reads the Ctrl key state at call time. During a drag the mode is applied only to the
        /// source symbol through SpecificButtonNameMode; at the end the global mode is set and the
        /// symbol-specific one is cleared.
        /// </summary>
        private void adjustOrderTypeForDrag(bool isDragActive)
        {
            var dragSourceEntityType = DragSource.TradingEntityType;
            bool isControlPressed = (Control.ModifierKeys & Keys.Control) == Keys.Control;

            var orderButtonNameMode = getButtonNameMode(isDragActive, isControlPressed, dragSourceEntityType);

            if (isDragActive)
            {
                var specificButtonNameMode = new SpecificButtonNameMode(orderButtonNameMode, DragSource.SymbolId);
                DragDropController.TradingSupervisor.SpecificButtonNameMode = specificButtonNameMode;
            }
            else
            {
                DragDropController.TradingSupervisor.ButtonNameMode = orderButtonNameMode;
                DragDropController.TradingSupervisor.SpecificButtonNameMode = null;
            }
        }

        /// <summary>
        /// When no drag is active, the entity type is ignored and only Ctrl picks ChartTradeMode or
        /// Normal. Stop-market and stop-limit orders of one side share a mode, and unlisted types
        /// fall back to the non-drag modes.
        /// </summary>
        private static ButtonNameMode getButtonNameMode(bool isDragActive, bool isControlPressed, TradingEntityType dragSourceEntityType)
        {
            if (!isDragActive)
            {
                return isControlPressed ? ButtonNameMode.ChartTradeMode : ButtonNameMode.Normal;
            }

            switch (dragSourceEntityType)
            {
                case TradingEntityType.WorkingSellLimitOrders:
                    return isControlPressed ? ButtonNameMode.WorkingSellLimitOrdersDragSourceChartTradeMode : ButtonNameMode.WorkingSellLimitOrdersDragSourceMode;
                case TradingEntityType.WorkingBuyLimitOrders:
                    return isControlPressed ? ButtonNameMode.WorkingBuyLimitOrdersDragSourceChartTradeMode : ButtonNameMode.WorkingBuyLimitOrdersDragSourceMode;
                case TradingEntityType.WorkingSellStopMarketOrders:
                case TradingEntityType.WorkingSellStopLimitOrders:
                    return isControlPressed ? ButtonNameMode.WorkingSellStopOrdersDragSourceChartTradeMode : ButtonNameMode.WorkingSellStopOrdersDragSourceMode;
                case TradingEntityType.WorkingBuyStopMarketOrders:
                case TradingEntityType.WorkingBuyStopLimitOrders:
                    return isControlPressed ? ButtonNameMode.WorkingBuyStopOrdersDragSourceChartTradeMode : ButtonNameMode.WorkingBuyStopOrdersDragSourceMode;
                default:
                    return isControlPressed ? ButtonNameMode.ChartTradeMode : ButtonNameMode.Normal;
            }
        }
		#endregion
    }
}
