/*
 * Runs one mouse gesture at a time through the `_gesture` state: `beginMouseGesture` records the
 * pressed hit as `Pending`, and `continueMouseGesture` waits until the mouse has moved past the
 * system drag size before `startGesture` picks a cell drag, a row drag or a cell selection, in
 * that order. Later moves go to `dragCellOver`, `dragRowsOver` or `selectTo`, and
 * `endMouseGesture` finishes the gesture while `cancelMouseGesture` drops it. A cell drag also
 * keeps the arguments of its start, its last validation, its last image and its own
 * `CellDragWindow`, all of which `endCellDrag` clears. `beginMouseGesture` must come before
 * `continueMouseGesture`, because the `Pending` case reads `_gestureStart` without a null check.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using QUAREVIA.Framework.UI.DataSource;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>
    /// What the mouse does when it is dragged from a cell of the themed view: drags the cell (with
    /// <see cref="AllowDragCell"/> and a <see cref="DragDropCellStarting"/> handler that lets it),
    /// drags the selected rows (with <see cref="AllowDragRows"/>, or from a selected row header),
    /// or selects the cells it passes over (unless <see cref="StartingMouseSelection"/> cancels).
    /// </summary>
    public partial class ThemedBandedGridViewBase
    {
        /// <summary>
        /// Opacity of the first drag image request; the handler's answer is clamped to 0..1 before
        /// it is used.
        /// </summary>
        private const double DEFAULT_DRAG_IMAGE_OPACITY = 0.8;

        /// <summary>
        /// The one state of the current gesture; it is `None` between gestures and after any
        /// gesture that found nothing to start.
        /// </summary>
        private MouseGesture _gesture;
        /// <summary>
        /// Hit at the press that began the gesture; it is the fixed corner of a selection and the
        /// cell a drag starts from, and it is null between gestures.
        /// </summary>
        private GridHitInfo _gestureStart;
        /// <summary>
        /// Arguments the `DragDropCellStarting` handler accepted; they hold the source cell and
        /// whether the image may show outside the view.
        /// </summary>
        private DragCellEventArgs _cellDragStart;
        /// <summary>
        /// Last validation of the drop position; at release it decides between completed and
        /// canceled, and it is reset at each drag start so an earlier drag cannot complete this
        /// one.
        /// </summary>
        private DragDropCellEventArgs _lastCellValidation;
        /// <summary>
        /// Last answer to `CustomDragCellImage`, which seeds the next request so a handler sees the
        /// values it gave before.
        /// </summary>
        private CustomDragCellImageEventArgs _cellDragImage;
        /// <summary>
        /// Created for each cell drag and disposed in `endCellDrag`.
        /// </summary>
        private CellDragWindow _cellDragWindow;
        /// <summary>
        /// Client point of the last drag move, reused when the image is asked for again without a
        /// move.
        /// </summary>
        private Point _lastDragPoint;

        private enum MouseGesture
        {
            None,
            /// <summary>
            /// Pressed, but the mouse has not yet moved as far as the system drag size.
            /// </summary>
            Pending,
            DraggingCell,
            DraggingRows,
            Selecting
        }

        /// <summary>Raised when the user starts dragging a cell (with <see cref="AllowDragCell"/>); the drag starts only if a handler lets it.</summary>
        public event EventHandler<DragCellEventArgs> DragDropCellStarting;

        /// <summary>Raised while a cell is dragged over the view, to say whether it may be dropped there.</summary>
        public event EventHandler<DragDropCellEventArgs> DragDropCellValidating;

        /// <summary>Raised when a dragged cell is dropped where the last validation allowed it.</summary>
        public event EventHandler<DragDropCellEventArgs> DragDropCellCompleted;

        /// <summary>Raised when a cell drag ends without a drop.</summary>
        public event EventHandler DragDropCellCanceled;

        /// <summary>Asks for the image shown next to the mouse while a cell is dragged.</summary>
        public event EventHandler<CustomDragCellImageEventArgs> CustomDragCellImage;

        /// <summary>Raised when dragged rows are dropped at a valid position.</summary>
        public event EventHandler<DragDropRowsEventArgs> DragDropRowsCompleted;

        /// <summary>Raised before the mouse starts selecting the cells it is dragged over; a handler may cancel.</summary>
        public event EventHandler<GridCellCancelEventArgs> StartingMouseSelection;

        /// <summary>Whether cells can be dragged (see <see cref="DragDropCellStarting"/>).</summary>
        public bool AllowDragCell { get; set; }

        /// <summary>Whether a cell is being dragged.</summary>
        public bool IsDraggingCell
        {
            get { return _gesture == MouseGesture.DraggingCell; }
        }

        /// <summary>Whether anything is being dragged: a cell, rows, a column or a band.</summary>
        public bool IsDraggingGridObject
        {
            get { return IsDraggingCell || IsDraggingRows() || IsDraggingState; }
        }

        /// <summary>The cell marked as the target of the dragged cell, or null.</summary>
        internal GridCell DragTargetCell { get; private set; }

        /// <summary>Whether rows are being dragged.</summary>
        public bool IsDraggingRows()
        {
            return _gesture == MouseGesture.DraggingRows;
        }

        /// <summary>Starts dragging the cell of <paramref name="hitInfo"/> as if the mouse had dragged it, if a <see cref="DragDropCellStarting"/> handler lets it.</summary>
        public void StartDragging(GridHitInfo hitInfo)
        {
            // Only a cell of a row can be dragged, and only while nothing else is dragged.
            if (hitInfo == null || !hitInfo.InRowCell || IsDraggingGridObject || GridControl == null)
            {
                return;
            }
            if (tryStartCellDrag(hitInfo))
            {
                // Capturing keeps mouse input coming to the control while the cursor is outside
                // it.
                GridControl.Capture = true;
                // Validates the start point at once, so the target and the image appear before the
                // first move.
                dragCellOver(hitInfo.HitPoint);
            }
        }

        /// <summary>Ends the cell drag without a drop (raises <see cref="DragDropCellCanceled"/>).</summary>
        public void CancelDraggingCell()
        {
            if (!IsDraggingCell)
            {
                return;
            }
            // Ends the drag before raising the event, so handlers already see `IsDraggingCell` as
            // false.
            endCellDrag();
            DragDropCellCanceled?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Asks for the drag image again (<see cref="CustomDragCellImage"/>) and shows it.</summary>
        public void InvalidateCellDragImage()
        {
            if (!IsDraggingCell)
            {
                return;
            }
            updateCellDragImage();
            // Places the window again with the last point, because the new image may differ in
            // size, or the window may now need to be shown or hidden.
            followMouse(_lastDragPoint);
        }

        private void beginMouseGesture(GridHitInfo hit)
        {
            _gesture = MouseGesture.Pending;
            _gestureStart = hit;
        }

        private void continueMouseGesture(Point point)
        {
            switch (_gesture)
            {
                case MouseGesture.Pending:
                    var start = _gestureStart.HitPoint;
                    var dragSize = SystemInformation.DragSize;
                    // With a drag size of 4×4, a press at (10,10) and a move to (13,14) starts the
                    // gesture, since the vertical distance 4 reaches the height; a move to (13,13)
                    // does not.
                    if (Math.Abs(point.X - start.X) >= dragSize.Width || Math.Abs(point.Y - start.Y) >= dragSize.Height)
                    {
                        startGesture(point);
                    }
                    break;
                case MouseGesture.DraggingCell:
                    dragCellOver(point);
                    break;
                case MouseGesture.DraggingRows:
                    dragRowsOver(point);
                    break;
                case MouseGesture.Selecting:
                    selectTo(point);
                    break;
            }
        }

        private void endMouseGesture(Point point)
        {
            var gesture = _gesture;
            // The state is reset before any event is raised; a `Pending` or `Selecting` gesture
            // simply ends here, and a selection stays as it was made.
            _gesture = MouseGesture.None;
            switch (gesture)
            {
                case MouseGesture.DraggingCell:
                    // Kept before `endCellDrag` so the completed event gets the validation that
                    // allowed the drop.
                    var validation = _lastCellValidation;
                    endCellDrag();
                    if (validation != null && validation.CanDrop)
                    {
                        DragDropCellCompleted?.Invoke(this, validation);
                    }
                    else
                    {
                        DragDropCellCanceled?.Invoke(this, EventArgs.Empty);
                    }
                    break;
                case MouseGesture.DraggingRows:
                    dropRows(point);
                    break;
            }
            _gestureStart = null;
        }

        private void cancelMouseGesture()
        {
            if (IsDraggingCell)
            {
                // A cell drag is ended with the canceled event, while a row drag only hides its
                // insert line and raises nothing.
                CancelDraggingCell();
            }
            else if (IsDraggingRows())
            {
                setRowInsertRect(Rectangle.Empty);
            }
            _gesture = MouseGesture.None;
            _gestureStart = null;
        }

        private void startGesture(Point point)
        {
            var start = _gestureStart;
            // If no branch below starts a gesture, the state stays `None`, and further moves do
            // nothing until the next press.
            _gesture = MouseGesture.None;
            // A cell drag takes precedence, and it needs both `AllowDragCell` and the consent of a
            // `DragDropCellStarting` handler.
            if (AllowDragCell && tryStartCellDrag(start))
            {
                dragCellOver(point);
                return;
            }
            bool onRowHeader = start.Column != null && start.Column == RowHeadersColumn;
            // A row drag needs the header of the start row to be selected; pressing on the row
            // header column allows it even without `AllowDragRows`.
            if ((AllowDragRows || onRowHeader) && IsRowHeaderSelected(start.RowHandle))
            {
                var args = new CancelEventArgs();
                DragDropRowsStarting?.Invoke(this, args);
                if (!args.Cancel)
                {
                    _gesture = MouseGesture.DraggingRows;
                    dragRowsOver(point);
                }
                // Returns even when the row drag is cancelled, so a refused row drag never turns
                // into a selection.
                return;
            }
            // A selection needs multi-select and a press on a column.
            if (IsMultiSelect && start.Column != null)
            {
                var args = new GridCellCancelEventArgs(new GridCell(start.RowHandle, start.Column));
                StartingMouseSelection?.Invoke(this, args);
                if (!args.Cancel)
                {
                    _gesture = MouseGesture.Selecting;
                    selectTo(point);
                }
            }
        }

        private bool tryStartCellDrag(GridHitInfo hit)
        {
            var args = new DragCellEventArgs(new GridCell(hit.RowHandle, hit.Column));
            DragDropCellStarting?.Invoke(this, args);
            if (!args.CanDrag)
            {
                return false;
            }
            // The state is set before `updateCellDragImage`, which passes the image to the window
            // created here.
            _gesture = MouseGesture.DraggingCell;
            _cellDragStart = args;
            _lastCellValidation = null;
            _cellDragImage = null;
            _cellDragWindow = new CellDragWindow();
            updateCellDragImage();
            return true;
        }

        private void dragCellOver(Point point)
        {
            _lastDragPoint = point;
            var args = new DragDropCellEventArgs(_cellDragStart.SourceCell, CalcHitInfo(point));
            DragDropCellValidating?.Invoke(this, args);
            // If a handler ended the drag during validation, nothing else is updated for it.
            if (!IsDraggingCell)
            {
                return;
            }
            _lastCellValidation = args;
            // The target is marked only where a drop is allowed, and the repaint below shows the
            // mark.
            DragTargetCell = args.CanDrop ? args.TargetCell : null;
            if (GridControl != null)
            {
                GridControl.Cursor = args.CanDrop ? Cursors.Default : Cursors.No;
            }
            followMouse(point);
            Invalidate();
        }

        private void followMouse(Point point)
        {
            if (_cellDragWindow == null || GridControl == null)
            {
                return;
            }
            bool inView = GridControl.ClientRectangle.Contains(point);
            // Outside the control's client area the image shows only when the start arguments
            // allow it with `DisplayOutOfView`.
            _cellDragWindow.Follow(GridControl.PointToScreen(point), inView || _cellDragStart.DisplayOutOfView);
        }

        private void updateCellDragImage()
        {
            var previous = _cellDragImage;
            // The first request starts from no image, the default opacity and an empty key; later
            // ones start from the previous answer.
            var args = previous == null
                ? new CustomDragCellImageEventArgs(null, DEFAULT_DRAG_IMAGE_OPACITY, Color.Empty)
                : new CustomDragCellImageEventArgs(previous.Image, previous.Opacity, previous.TransparencyKey);
            CustomDragCellImage?.Invoke(this, args);
            _cellDragImage = args;
            if (_cellDragWindow != null)
            {
                // An opacity of 1.5 becomes 1, and one of -0.2 becomes 0, which makes `Follow`
                // hide the window.
                _cellDragWindow.SetImage(args.Image, Math.Max(0, Math.Min(1, args.Opacity)), args.TransparencyKey);
            }
        }

        private void endCellDrag()
        {
            _gesture = MouseGesture.None;
            DragTargetCell = null;
            if (_cellDragWindow != null)
            {
                _cellDragWindow.Dispose();
                _cellDragWindow = null;
            }
            if (GridControl != null)
            {
                GridControl.Cursor = Cursors.Default;
                // Releases the capture and resets the cursor that `dragCellOver` switched between
                // default and no-drop.
                GridControl.Capture = false;
            }
            Invalidate();
        }

        private void dragRowsOver(Point point)
        {
            var viewInfo = GetViewInfo() as ThemedBandedGridViewInfo;
            if (viewInfo == null)
            {
                return;
            }
            var hit = CalcHitInfo(point);
            // The insert line shows only at positions the view info accepts; an empty rectangle
            // hides it.
            setRowInsertRect(viewInfo.IsValidDropPosition(hit) ? insertLine(viewInfo, hit) : Rectangle.Empty);
        }

        private void dropRows(Point point)
        {
            // The line is hidden first, so it goes away even when the drop is refused.
            setRowInsertRect(Rectangle.Empty);
            var viewInfo = GetViewInfo() as ThemedBandedGridViewInfo;
            var hit = CalcHitInfo(point);
            if (viewInfo == null || !viewInfo.IsValidDropPosition(hit))
            {
                return;
            }
            // A drop on a row puts the rows before it; anywhere else the invalid handle stands for
            // the end.
            int target = hit.InRow ? hit.RowHandle : DevExpress.XtraGrid.GridControl.InvalidRowHandle;
            // Only selected rows whose header is selected are passed, in the order
            // `GetSelectedRows` returns them.
            var rows = GetSelectedRows().Where(IsRowHeaderSelected).ToArray();
            DragDropRowsCompleted?.Invoke(this, new DragDropRowsEventArgs(target, rows));
        }

        private void setRowInsertRect(Rectangle rect)
        {
            var viewInfo = GetViewInfo() as ThemedBandedGridViewInfo;
            // Called on every move, so it repaints only when the rectangle changes.
            if (viewInfo == null || viewInfo.RowInsertRect == rect)
            {
                return;
            }
            viewInfo.RowInsertRect = rect;
            Invalidate();
        }

        private static Rectangle insertLine(ThemedBandedGridViewInfo viewInfo, GridHitInfo hit)
        {
            const int LINE_HEIGHT = 2;
            int y;
            if (hit.InRow)
            {
                var row = viewInfo.GetGridRowInfo(hit.RowHandle);
                if (row == null)
                {
                    return Rectangle.Empty;
                }
                y = row.TotalBounds.Top;
            }
            else
            {
                // Outside a row, the line goes below the last loaded row, or at the top of the
                // rows area when no rows are loaded.
                y = viewInfo.RowsInfo.Count == 0 ? viewInfo.ViewRects.Rows.Top : viewInfo.RowsInfo[viewInfo.RowsInfo.Count - 1].TotalBounds.Bottom;
            }
            var rows = viewInfo.ViewRects.Rows;
            // A row top at 100 gives a line from y 99 with height 2; clamping to the top of the
            // rows area keeps a line over the first row from going above that area.
            return new Rectangle(rows.Left, Math.Max(rows.Top, y - LINE_HEIGHT / 2), rows.Width, LINE_HEIGHT);
        }

        private void selectTo(Point point)
        {
            var hit = CalcHitInfo(point);
            var start = _gestureStart;
            if (!hit.InRowCell || start == null)
            {
                return;
            }
            int first = Math.Min(GetVisibleIndex(start.RowHandle), GetVisibleIndex(hit.RowHandle));
            // The selection is the rectangle between the start and the current cell: a start at
            // visible index 5, column 2, and a current cell at index 3, column 4, select rows 3 to
            // 5 and columns 2 to 4.
            int last = Math.Max(GetVisibleIndex(start.RowHandle), GetVisibleIndex(hit.RowHandle));
            bool cells = OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect;
            var columns = visibleColumnsInOrder();
            int from = Math.Min(columns.IndexOf(start.Column), columns.IndexOf(hit.Column));
            int to = Math.Max(columns.IndexOf(start.Column), columns.IndexOf(hit.Column));
            BeginSelection();
            try
            {
                // The selection is rebuilt on each move, so moving back towards the start
                // deselects what is left behind.
                ClearSelection();
                for (int index = first; index <= last; index++)
                {
                    int rowHandle = GetVisibleRowHandle(index);
                    if (!cells)
                    {
                        // In row selection mode whole rows are selected and the columns are
                        // ignored.
                        SelectRow(rowHandle);
                        continue;
                    }
                    // A `from` of -1, for a column missing from the visible order, is raised to 0.
                    for (int column = Math.Max(0, from); column <= to; column++)
                    {
                        SelectCell(rowHandle, columns[column]);
                    }
                }
            }
            finally
            {
                EndSelection();
            }
        }
    }
}
