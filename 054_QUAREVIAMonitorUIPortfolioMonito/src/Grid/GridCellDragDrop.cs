/*
 * Connects the grid view's cell drag events to the IDragDrop events that subscribers use. When a
 * drag starts, the source cell is turned into position info and the drag goes ahead only if a
 * subscriber clears Cancel. Each validation asks subscribers about the target and remembers the
 * last accepted target, and completion raises DragDropCompleted only for that target. A cancel is
 * passed on later through BeginInvoke. Drags can also begin from the stacked orders view: the
 * dragged order is stored, a grid drag is started at the focused cell, and the order travels as
 * the Tag of the start position info. Initialize must run before use, and Dispose undoes its
 * subscriptions and ends any running drag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Controls.Table.Grid;
using QUAREVIA.Framework.UI.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.DragDrop;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint;
using QUAREVIA.Monitor.UI.Utility;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using GridHitInfo=DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
    internal sealed class GridCellDragDrop : GridControlExtension, IDragDrop<IPortfolioMonitorColumn, IPortfolioMonitorRow>, IDisposable
    {
        #region Private fields
        /// <summary>
        /// The last target that subscribers accepted, or null after a rejection. It is reset at
        /// each drag start and is the only target dropToTarget is ever given.
        /// </summary>
        private GridHitInfo _validTargetHitInfo;
        /// <summary>
        /// The previous validation target. It stands in for empty-row hits and supplies the
        /// previous hit point.
        /// </summary>
        private GridHitInfo _lastTargetHitInfo;
        /// <summary>
        /// The order dragged out of the stacked orders view. It is consumed and cleared by the next
        /// tryToStartDragging.
        /// </summary>
        private object _draggedOrder;
        /// <summary>
        /// True only while DragDropCompleted handlers run, so a focus change during the drop cannot
        /// dismiss the stacked orders view.
        /// </summary>
        private bool _toPreventStackedOrdersDismiss;
        #endregion


        public GridCellDragDrop(GridControl gridControl)
            : base(gridControl)
        { }

        #region IDragDrop implementation

        public System.ComponentModel.ISynchronizeInvoke SynchronizeInvoke { get { return GridControl; } }

        public event EventHandler<DragEventArgs<IPortfolioMonitorColumn, IPortfolioMonitorRow>> DragDropStarting;

        public event EventHandler<ValidateDropEventArgs> DragDropValidating;

        public event EventHandler<DropEventArgs> DragDropCompleted;

        public event EventHandler<EventArgs> DragDropCanceled;

        public void CancelDragDrop()
        {
            GridView.CancelDraggingCell();
        }

        public GridPositionInfo<IPortfolioMonitorColumn, IPortfolioMonitorRow> GetPositionInfo(Point point)
        {
            var hitInfo = GridControl.View.CalcHitInfo(point);
            return createGridPositionInfo(hitInfo);
        }

        #endregion

        /// <summary>
        /// Base initialization runs first because the subscriptions below use GridView and
        /// GridControl.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            subscribeToGridView();
            GridView.AllowDragCell = true;

            GridControl.StackedOrdersView.DragOrder += onStackedOrdersDragOrder;
            GridControl.StackedOrdersView.DismissingByFocusChange += onStackedOrdersDismissing;
            GridControl.StackedOrdersView.Closed += onStackedOrdersViewClosed;
        }

        public void Dispose()
        {
            // releaseGridView cancels any running drag before detaching the handlers and turning
            // cell dragging off.
            releaseGridView();
            GridControl.StackedOrdersView.DragOrder -= onStackedOrdersDragOrder;
            GridControl.StackedOrdersView.DismissingByFocusChange -= onStackedOrdersDismissing;
            GridControl.StackedOrdersView.Closed -= onStackedOrdersViewClosed;
        }

        #region GridView handling

        private void subscribeToGridView()
        {
            GridView.DragDropCellStarting += onGridViewDragDropCellStarting;
            GridView.DragDropCellValidating += onGridViewDragDropCellValidating;
            GridView.DragDropCellCompleted += onGridViewDragDropCellCompleted;
            GridView.DragDropCellCanceled += onGridViewDragDropCellCanceled;
            GridView.CustomDragCellImage += onGridViewCustomDragCellImage;
        }

        private void unsubscribeFromGridView()
        {
            GridView.DragDropCellStarting -= onGridViewDragDropCellStarting;
            GridView.DragDropCellValidating -= onGridViewDragDropCellValidating;
            GridView.DragDropCellCompleted -= onGridViewDragDropCellCompleted;
            GridView.DragDropCellCanceled -= onGridViewDragDropCellCanceled;
            GridView.CustomDragCellImage -= onGridViewCustomDragCellImage;
        }

        private void releaseGridView()
        {
            CancelDragDrop();
            unsubscribeFromGridView();
            GridView.AllowDragCell = false;
        }

        #region Event handlers

        private void onGridViewDragDropCellStarting(object sender, DragCellEventArgs e)
        {
            // Clears targets left over from the previous drag, so a new drag never completes onto
            // an old target.
            _validTargetHitInfo = null;
            _lastTargetHitInfo = null;
            e.CanDrag = tryToStartDragging(e.SourceCell);
            e.DisplayOutOfView = true;
        }

        private void onGridViewDragDropCellCompleted(object sender, DragDropCellEventArgs e)
        {
            // A drop whose last validation was rejected ends without raising DragDropCompleted.
            if (_validTargetHitInfo != null)
            { 
                dropToTarget(_validTargetHitInfo);
            }
        }

        private bool isPointInStackedOrdersView(Point point)
        {
            if (!GridControl.StackedOrdersView.Visible)
            {
                return false;
            }

            Point screenPoint = GridControl.PointToScreen(point);
            return GridControl.StackedOrdersView.IsPointInView(screenPoint);
        }

        private void onGridViewDragDropCellValidating(object sender, DragDropCellEventArgs e)
        {
            // The result can be false while _validTargetHitInfo is still set, for a target that
            // lies over the stacked orders view.
            e.CanDrop = validateDropTarget(e.TargetHitInfo);
            // disables default visual indication of dragging
            e.TargetCell = null;
        }

        private void onGridViewDragDropCellCanceled(object sender, EventArgs e)
        {
            // Posting through BeginInvoke runs the cancel notification later on the control's
            // thread, after this handler has returned.
            GridControl.BeginInvoke(new MethodInvoker(cancelDragDrop));
        }

        private void cancelDragDrop()
        {
            DragDropCanceled.SafeInvoke(this, EventArgs.Empty);
            GridControl.StackedOrdersView.IsDraggingFromView = false;
        }

        private void onGridViewCustomDragCellImage(object sender, CustomDragCellImageEventArgs e)
        {
            ITradingDragDropInfo info = GridControl.ActiveTradingDragDropInfo;
            // Without active drag info, the image arguments are left as the grid view supplied
            // them.
            if (info == null)
            {
                return;
            }

            if (!info.IsDragWindowVisible)
            {
                // Opacity 0 hides the drag window without touching the image; a later call with a
                // visible window sets the opacity again.
                e.Opacity = 0;
                return;
            }

            e.Opacity = GridControl.GridStyle.TradingDragDropStyle.DragWindowStyle.Opacity;
            e.TransparencyKey = GridControl.GridStyle.TradingDragDropStyle.DragWindowStyle.TransparencyKey;

            e.Image = createOrUpdateCellDragImage(info, e.Image);
        }
        #endregion

        #endregion

        private bool tryToStartDragging(GridCell sourceCell)
        {
            var positionInfo = GridControl.GetDataSourcePositonInfo(sourceCell.Column, sourceCell.RowHandle);
            // Attaches any order coming from the stacked orders view, then clears the field so a
            // later plain cell drag does not carry it.
            positionInfo.Tag = _draggedOrder;
            _draggedOrder = null;

            // Cancel starts as true, so the drag begins only when a DragDropStarting subscriber
            // sets it to false; with no subscriber, no drag starts.
            var args = new DragEventArgs<IPortfolioMonitorColumn, IPortfolioMonitorRow>(positionInfo) { Cancel = true };
            DragDropStarting.SafeInvoke(this, args);
            
            return !args.Cancel;
        }

        private void dropToTarget(GridHitInfo targetCell)
        {
            // Cleared before subscribers run, so they see the drag as no longer coming from the
            // stacked orders view.
            GridControl.StackedOrdersView.IsDraggingFromView = false;

            var args = new DropEventArgs(targetCell.HitPoint);

            // The finally block resets the flag even if a subscriber throws, so later dismissals
            // are not blocked for good.
            _toPreventStackedOrdersDismiss = true;
            try
            {
                DragDropCompleted.SafeInvoke(this, args);
            }
            finally
            {
                _toPreventStackedOrdersDismiss = false;
            }
        }

        private bool validateDropTarget(GridHitInfo targetHitInfo)
        {
            // When the cursor is over empty space below the rows, the previous target is used
            // instead. After hovering a cell in row 5, that row's hit info, with its old hit
            // point, is validated again. On the first validation the empty-row hit itself is kept.
            if (targetHitInfo.HitTest == GridHitTest.EmptyRow)
            {
                targetHitInfo = _lastTargetHitInfo ?? targetHitInfo;
            }

            // On the first validation of a drag, the previous point equals the current one.
            Point previousHitPoint = _lastTargetHitInfo == null ? targetHitInfo.HitPoint : _lastTargetHitInfo.HitPoint;
            var args = new ValidateDropEventArgs(targetHitInfo.HitPoint, previousHitPoint);

            DragDropValidating.SafeInvoke(this, args);

            _validTargetHitInfo = args.IsValidDropTarget ? targetHitInfo : null;
            _lastTargetHitInfo = targetHitInfo;

            // Return true if we can also show preview of row data
            return _validTargetHitInfo != null && !isPointInStackedOrdersView(targetHitInfo.HitPoint);
        }

        private GridPositionInfo<IPortfolioMonitorColumn, IPortfolioMonitorRow> createGridPositionInfo(GridHitInfo targetHitInfo)
        {
            targetHitInfo.EnsureArgumentNotNull(nameof(targetHitInfo));

            var column = GridControl.GetDataSourceColumn(targetHitInfo.Column);

            // Hits outside any row give a null row handle, and then row, parent and distance are
            // all null.
            int? rowHandle = targetHitInfo.InRow ? targetHitInfo.RowHandle : (int?)null;
            IPortfolioMonitorRow row = GridControl.GetDataSourceRow(rowHandle);
            // A child row is reported as its parent row, but the distance is read from the hit row
            // itself.
            var parent = row == null || row.ParentRow == null ? row : row.ParentRow;
            int? distance = row == null ? (int?)null : row.GetDistance();

            var positionInfo = new GridPositionInfo<IPortfolioMonitorColumn, IPortfolioMonitorRow>(column, parent, distance);
            return positionInfo;
        }

        private Bitmap createOrUpdateCellDragImage(ITradingDragDropInfo dragDropInfo, Bitmap currentImage)
        {
            // An empty info produces no image.
            if (dragDropInfo.IsEmpty)
            {
                return null;
            }

            // A clean info keeps the current bitmap, so no redraw happens until the data is marked
            // dirty again.
            if (!dragDropInfo.IsDirty)
            {
                return currentImage;
            }

            // The dirty flag is cleared before drawing, and the renderer reuses currentImage when
            // the size is unchanged.
            dragDropInfo.IsDirty = false;

            return CellDragImageRenderer.Draw(dragDropInfo, currentImage, GridControl);
        }

        #region Stacked Orders related drag handling
        private void onStackedOrdersDragOrder(object sender, DataEventArgs<object> e)
        {
            // Only one drag at a time: a stacked order cannot start while the grid is already
            // dragging.
            if (GridView.IsDraggingGridObject)
            {
                Log.Warn("Can't start dragging of stacked order, grid is already in dragging mode.");
                return;
            }

            GridControl.StackedOrdersView.IsDraggingFromView = true;
            _draggedOrder = e.Data;
            int? rowHandle = GridControl.GetRowHandle(GridControl.FocusedCellData.FocusedRow);
            var column = GridControl.GetGridColumn(GridControl.FocusedCellData.FocusedColumn);
            // The flag and the dragged order are cleared when no drag starts here, so the next
            // drag that starts does not pick them up.
            if (rowHandle == null || column == null)
            {
                GridControl.StackedOrdersView.IsDraggingFromView = false;
                _draggedOrder = null;
                return;
            }

            // Builds a row-cell hit at the focused cell, with the cursor position in client
            // coordinates. _draggedOrder stays set so tryToStartDragging can attach it.
            var hitInfo = new BandedGridHitInfo()
            {
                HitPoint = GridControl.PointToClient(Cursor.Position),
                RowHandle = rowHandle.Value,
                Column = column,
                HitTest = BandedGridHitTest.RowCell,
            };
            GridView.StartDragging(hitInfo);
        }

        private void onStackedOrdersDismissing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The OR keeps a cancel already requested by other handlers.
            e.Cancel |= _toPreventStackedOrdersDismiss;
        }

        private void onStackedOrdersViewClosed(object sender, EventArgs e)
        {
            // Only drags that came from the stacked orders view end when it closes; ordinary cell
            // drags continue.
            if (GridView.IsDraggingCell && GridControl.StackedOrdersView.IsDraggingFromView)
            {
                GridView.CancelDraggingCell();
            }
        }
        #endregion

        #region IDragProvider methods
        public void NotifyDataUpdated()
        {
            ITradingDragDropInfo info = GridControl.ActiveTradingDragDropInfo;
            // Without dirty drag info, the current image is still valid and nothing is
            // invalidated.
            if (info == null || !info.IsDirty)
            {
                return;
            }

            GridView.InvalidateCellDragImage();
        }
        #endregion
    }
}
