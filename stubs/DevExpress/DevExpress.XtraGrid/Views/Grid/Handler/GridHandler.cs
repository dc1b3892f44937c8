// Stands in for the DevExpress grid: the mouse and key handler of a grid view.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Dragging;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Grid.Drawing;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid.Handler
{
    /// <summary>
    /// Handles the mouse and keys of a grid view: a click on a cell focuses and selects it (a
    /// right click only moves the focus), a
    /// click on a focused cell opens its editor, a header click sorts, dragging a header edge
    /// sizes the column, dragging a header moves it (through the drag manager that
    /// <see cref="CreateDragManager"/> makes), a right click on a header shows the column menu,
    /// the arrow, page, Home, End and Tab keys move the focus, Ctrl+A selects all and Ctrl+C copies.
    /// </summary>
    public class GridHandler : BaseViewHandler
    {
        private HandlerState _state;
        private GridHitInfo _downHitInfo;
        private bool _downOnFocusedCell;
        private GridColumn _sizingColumn;
        private int _sizingStartX;
        private int _sizingStartWidth;
        private int _sizingLeft;
        private int _sizingMinWidth;
        private GridDragManager _dragManager;

        /// <summary>Creates the handler of a grid view.</summary>
        public GridHandler(GridView view)
            : base(view)
        {
        }

        /// <summary>What the mouse is doing.</summary>
        internal enum HandlerState
        {
            Normal,
            HeaderDown,
            HeaderDragging,
            Sizing
        }

        /// <summary>The view handled.</summary>
        public new GridView View => (GridView)base.View;

        /// <summary>Whether a column or band edge is being dragged.</summary>
        internal bool IsSizing => _state == HandlerState.Sizing;

        /// <summary>Whether a header is being dragged.</summary>
        internal bool IsDragging => _state == HandlerState.HeaderDragging;

        /// <summary>Whether a header is pressed and not yet dragged.</summary>
        internal bool IsHeaderDown => _state == HandlerState.HeaderDown;

        /// <summary>Where the edge being dragged is.</summary>
        internal int SizingX { get; private set; }

        /// <summary>The drag manager of the header being dragged, or null.</summary>
        internal GridDragManager DragManager => _dragManager;

        /// <summary>The hit info of the last mouse press.</summary>
        internal GridHitInfo DownHitInfo => _downHitInfo;

        /// <summary>Handles a mouse press: sizing, header press, focus and selection, or opening the editor.</summary>
        protected override bool OnMouseDown(MouseEventArgs ev)
        {
            GridView view = View;
            if (view == null)
                return false;
            GridHitInfo hit = CalcHitInfo(ev.Location);
            _downHitInfo = hit;
            _downOnFocusedCell = false;
            if (ev.Button == MouseButtons.Left)
            {
                if (StartSizing(hit, ev.Location))
                    return true;
                if (IsHeaderHit(hit))
                {
                    _state = HandlerState.HeaderDown;
                    return true;
                }
            }
            if (hit.HitTest == GridHitTest.RowCell || hit.HitTest == GridHitTest.RowIndicator || hit.HitTest == GridHitTest.Row)
            {
                _downOnFocusedCell = hit.RowHandle == view.FocusedRowHandle && hit.Column != null && hit.Column == view.FocusedColumn;
                if (ev.Button != MouseButtons.Left)
                {
                    if (hit.Column != null && hit.Column.OptionsColumn.AllowFocus)
                        view.FocusedColumn = hit.Column;
                    view.FocusedRowHandle = hit.RowHandle;
                    return true;
                }
                focusAndSelect(hit, Control.ModifierKeys);
                if (hit.HitTest == GridHitTest.RowCell)
                {
                    EditorShowMode mode = view.OptionsBehavior.EditorShowMode;
                    if (mode == EditorShowMode.MouseDown || ((mode == EditorShowMode.Default) && _downOnFocusedCell))
                        showEditorByMouse(ev);
                }
                return true;
            }
            return false;
        }

        /// <summary>Handles a mouse move: sizing, header dragging, or hot tracking and the sizing cursor.</summary>
        protected override bool OnMouseMove(MouseEventArgs ev)
        {
            GridView view = View;
            if (view == null)
                return false;
            switch (_state)
            {
                case HandlerState.Sizing:
                    UpdateSizing(ev.Location);
                    return true;
                case HandlerState.HeaderDown:
                    Size drag = SystemInformation.DragSize;
                    if (Math.Abs(ev.X - _downHitInfo.HitPoint.X) > drag.Width || Math.Abs(ev.Y - _downHitInfo.HitPoint.Y) > drag.Height)
                        StartDragging(_downHitInfo, ev.Location);
                    return true;
                case HandlerState.HeaderDragging:
                    _dragManager?.DoDrag(ev.Location);
                    return true;
            }
            GridHitInfo hit = CalcHitInfo(ev.Location);
            view.HotTrackRow = hit.InRow ? hit.RowHandle : GridControl.InvalidRowHandle;
            if (view.GridControl != null)
                view.GridControl.Cursor = IsSizingEdge(hit) ? Cursors.VSplit : Cursors.Default;
            return false;
        }

        /// <summary>Handles a mouse release: ends sizing or dragging, sorts on a header click, shows menus, opens the editor.</summary>
        protected override bool OnMouseUp(MouseEventArgs ev)
        {
            GridView view = View;
            if (view == null)
                return false;
            HandlerState state = _state;
            if (state == HandlerState.Sizing)
            {
                EndSizing(ev.Location);
                _state = HandlerState.Normal;
                return true;
            }
            _state = HandlerState.Normal;
            switch (state)
            {
                case HandlerState.HeaderDragging:
                    GridDragManager manager = _dragManager;
                    _dragManager = null;
                    manager?.EndDrag(false);
                    return true;
                case HandlerState.HeaderDown:
                    OnHeaderClick(_downHitInfo);
                    return true;
            }
            GridHitInfo hit = CalcHitInfo(ev.Location);
            if (ev.Button == MouseButtons.Right)
            {
                showMenu(hit, ev.Location);
                return true;
            }
            if (ev.Button == MouseButtons.Left && hit.HitTest == GridHitTest.RowCell && _downHitInfo != null && _downHitInfo.RowHandle == hit.RowHandle && _downHitInfo.Column == hit.Column)
            {
                EditorShowMode mode = view.OptionsBehavior.EditorShowMode;
                if (mode == EditorShowMode.MouseUp || (mode == EditorShowMode.Click && _downOnFocusedCell))
                    showEditorByMouse(ev);
            }
            return false;
        }

        /// <summary>Scrolls the rows by the wheel.</summary>
        protected override bool OnMouseWheel(MouseEventArgs ev)
        {
            GridView view = View;
            if (view == null)
                return false;
            view.CloseEditor();
            int lines = Math.Max(1, SystemInformation.MouseWheelScrollLines);
            view.TopRowIndex -= Math.Sign(ev.Delta) * lines;
            return true;
        }

        /// <summary>Moves the focus by the navigation keys, opens the editor by F2 or Enter, selects all by Ctrl+A and copies by Ctrl+C.</summary>
        protected override bool OnKeyDown(KeyEventArgs e)
        {
            GridView view = View;
            if (view == null)
                return false;
            int focused = view.FocusedRowHandle;
            int page = view.ViewInfoCore is GridViewInfo viewInfo && viewInfo.IsReady ? viewInfo.RowsPerPage : 10;
            switch (e.KeyCode)
            {
                case Keys.Up:
                    return moveFocus(focused - 1, e);
                case Keys.Down:
                    return moveFocus(focused + 1, e);
                case Keys.PageUp:
                    return moveFocus(focused - page, e);
                case Keys.PageDown:
                    return moveFocus(focused + page, e);
                case Keys.Home:
                    if (e.Control)
                        return moveFocus(0, e);
                    return moveColumn(int.MinValue, e);
                case Keys.End:
                    if (e.Control)
                        return moveFocus(view.RowCount - 1, e);
                    return moveColumn(int.MaxValue, e);
                case Keys.Left:
                    return moveColumn(-1, e);
                case Keys.Right:
                    return moveColumn(1, e);
                case Keys.Tab:
                    if (!view.OptionsNavigation.UseTabKey)
                        return false;
                    return moveColumn(e.Shift ? -1 : 1, e);
                case Keys.F2:
                case Keys.Enter:
                    if (view.IsEditing)
                        return false;
                    view.ShowEditor();
                    e.Handled = view.IsEditing;
                    return e.Handled;
                case Keys.A:
                    if (!e.Control)
                        return false;
                    view.SelectAll();
                    e.Handled = true;
                    return true;
                case Keys.C:
                case Keys.Insert:
                    if (!e.Control)
                        return false;
                    view.CopyToClipboard();
                    e.Handled = true;
                    return true;
            }
            return false;
        }

        /// <summary>Opens the editor of the focused cell by a typed character and hands the character to it.</summary>
        protected override bool OnKeyPress(KeyPressEventArgs e)
        {
            GridView view = View;
            if (view == null || view.IsEditing || char.IsControl(e.KeyChar) || view.FocusedColumn == null)
                return false;
            view.ShowEditor();
            BaseEdit editor = view.ActiveEditor;
            if (editor == null)
                return false;
            editor.SendKey(new Message(), e);
            e.Handled = true;
            return true;
        }

        /// <summary>Creates the manager that drags a header and shows where it would drop.</summary>
        protected virtual GridDragManager CreateDragManager()
        {
            return new GridDragManager(View);
        }

        /// <summary>What lies at a point; a banded handler answers with band hit info.</summary>
        internal virtual GridHitInfo CalcHitInfo(Point pt)
        {
            return View.CalcHitInfo(pt);
        }

        /// <summary>Whether a hit is on a header that can be clicked or dragged.</summary>
        internal virtual bool IsHeaderHit(GridHitInfo hit)
        {
            return hit.HitTest == GridHitTest.Column;
        }

        /// <summary>What the mouse is doing.</summary>
        internal HandlerState State => _state;

        /// <summary>Whether a hit is on an edge that can be dragged to size.</summary>
        internal virtual bool IsSizingEdge(GridHitInfo hit)
        {
            return hit.HitTest == GridHitTest.ColumnEdge;
        }

        /// <summary>Starts sizing when the press is on an edge.</summary>
        internal virtual bool StartSizing(GridHitInfo hit, Point pt)
        {
            if (hit.HitTest != GridHitTest.ColumnEdge || hit.Column == null || !hit.Column.OptionsColumn.AllowSize)
                return false;
            var viewInfo = View.GetViewInfo() as GridViewInfo;
            GridColumnInfo(viewInfo, hit.Column, out Rectangle bounds);
            _sizingColumn = hit.Column;
            BeginSizing(pt, bounds, hit.Column.MinWidth);
            return true;
        }

        /// <summary>Enters the sizing state for the header of bounds pressed at a point, with the sizer line at its right edge.</summary>
        internal void BeginSizing(Point pt, Rectangle bounds, int minWidth)
        {
            View.CloseEditor();
            _state = HandlerState.Sizing;
            _sizingStartX = pt.X;
            _sizingStartWidth = bounds.Width;
            _sizingLeft = bounds.Left;
            _sizingMinWidth = minWidth;
            SizingX = bounds.Right;
            (View.Painter as GridPainter)?.ShowSizerLine();
        }

        /// <summary>The width the sized header gets for a mouse position.</summary>
        internal int GetSizedWidth(Point pt)
        {
            return Math.Max(_sizingMinWidth, _sizingStartWidth + (pt.X - _sizingStartX));
        }

        /// <summary>The width the sized header had when sizing began.</summary>
        internal int SizingStartWidth => _sizingStartWidth;

        /// <summary>Moves the sizer line with the mouse.</summary>
        internal void UpdateSizing(Point pt)
        {
            var painter = View.Painter as GridPainter;
            painter?.HideSizerLine();
            SizingX = _sizingLeft + GetSizedWidth(pt);
            painter?.ShowSizerLine();
        }

        /// <summary>Ends sizing and applies the new width: the shown width changes by the distance dragged.</summary>
        internal virtual void EndSizing(Point pt)
        {
            (View.Painter as GridPainter)?.HideSizerLine();
            GridColumn column = _sizingColumn;
            _sizingColumn = null;
            if (column != null)
                column.Width = Math.Max(column.MinWidth, column.Width + GetSizedWidth(pt) - _sizingStartWidth);
        }

        /// <summary>Starts dragging the pressed header.</summary>
        internal void StartDragging(GridHitInfo hit, Point pt)
        {
            object dragObject = GetDragObject(hit);
            if (dragObject == null || !CanDrag(dragObject))
            {
                _state = HandlerState.Normal;
                return;
            }
            View.CloseEditor();
            _state = HandlerState.HeaderDragging;
            _dragManager = CreateDragManager();
            _dragManager.StartDrag(dragObject, pt);
        }

        /// <summary>The column or band a hit would drag.</summary>
        internal virtual object GetDragObject(GridHitInfo hit)
        {
            return hit.Column;
        }

        /// <summary>Whether an object may be dragged.</summary>
        internal virtual bool CanDrag(object dragObject)
        {
            return View.OptionsCustomization.AllowColumnMoving;
        }

        /// <summary>Cancels a header drag.</summary>
        internal void CancelDragging()
        {
            if (_state != HandlerState.HeaderDragging)
                return;
            _state = HandlerState.Normal;
            GridDragManager manager = _dragManager;
            _dragManager = null;
            manager?.EndDrag(true);
        }

        /// <summary>Sorts by a clicked column header: ascending, or the other way when it already sorts; without Ctrl the other sorting goes.</summary>
        internal virtual void OnHeaderClick(GridHitInfo hit)
        {
            GridColumn column = hit?.Column;
            if (column == null || !canSort(column))
                return;
            GridView view = View;
            view.CloseEditor();
            ColumnSortOrder current = column.SortOrder;
            ColumnSortOrder next = current == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            view.BeginDataUpdate();
            try
            {
                if ((Control.ModifierKeys & Keys.Control) != 0)
                {
                    column.SortOrder = ColumnSortOrder.None;
                    return;
                }
                if ((Control.ModifierKeys & Keys.Shift) == 0)
                {
                    foreach (GridColumn other in view.SortedColumns.Where(other => other != column).ToList())
                        other.SortOrder = ColumnSortOrder.None;
                }
                column.SortOrder = next;
            }
            finally
            {
                view.EndDataUpdate();
            }
        }

        /// <summary>The bounds of a column's header.</summary>
        internal static void GridColumnInfo(GridViewInfo viewInfo, GridColumn column, out Rectangle bounds)
        {
            bounds = viewInfo?.ColumnsInfo[column]?.Bounds ?? Rectangle.Empty;
        }

        private bool canSort(GridColumn column)
        {
            if (column.OptionsColumn.AllowSort == DefaultBoolean.True)
                return true;
            if (column.OptionsColumn.AllowSort == DefaultBoolean.False)
                return false;
            return View.OptionsCustomization.AllowSort;
        }

        private void focusAndSelect(GridHitInfo hit, Keys modifiers)
        {
            GridView view = View;
            int previous = view.FocusedRowHandle;
            if (hit.Column != null && hit.Column.OptionsColumn.AllowFocus)
                view.FocusedColumn = hit.Column;
            else if (view.FocusedColumn == null)
                view.FocusedColumn = view.GetVisibleColumnsCore().FirstOrDefault(column => column.OptionsColumn.AllowFocus);
            view.FocusedRowHandle = hit.RowHandle;
            if (!view.OptionsSelection.MultiSelect)
                return;
            bool cells = view.OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect && hit.Column != null;
            view.BeginSelection();
            try
            {
                if ((modifiers & Keys.Control) != 0)
                {
                    if (cells)
                    {
                        if (view.IsCellSelected(hit.RowHandle, hit.Column))
                            view.UnselectCell(hit.RowHandle, hit.Column);
                        else
                            view.SelectCell(hit.RowHandle, hit.Column);
                    }
                    else if (view.IsRowSelected(hit.RowHandle))
                    {
                        view.UnselectRow(hit.RowHandle);
                    }
                    else
                    {
                        view.SelectRow(hit.RowHandle);
                    }
                    return;
                }
                view.ClearSelection();
                if ((modifiers & Keys.Shift) != 0 && view.IsValidRowHandle(previous))
                {
                    selectRange(previous, hit.RowHandle, cells ? hit.Column : null);
                    return;
                }
                if (cells)
                    view.SelectCell(hit.RowHandle, hit.Column);
                else
                    view.SelectRow(hit.RowHandle);
            }
            finally
            {
                view.EndSelection();
            }
        }

        private void selectRange(int from, int to, GridColumn column)
        {
            GridView view = View;
            for (int handle = Math.Min(from, to); handle <= Math.Max(from, to); handle++)
            {
                if (column != null)
                    view.SelectCell(handle, column);
                else
                    view.SelectRow(handle);
            }
        }

        private bool moveFocus(int rowHandle, KeyEventArgs e)
        {
            GridView view = View;
            if (view.RowCount == 0)
                return false;
            int previous = view.FocusedRowHandle;
            int target = Math.Max(0, Math.Min(rowHandle, view.RowCount - 1));
            view.CloseEditor();
            view.FocusedRowHandle = target;
            if (view.OptionsSelection.MultiSelect)
            {
                view.BeginSelection();
                try
                {
                    view.ClearSelection();
                    GridColumn column = view.OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect ? view.FocusedColumn : null;
                    if (e.Shift && view.IsValidRowHandle(previous))
                        selectRange(previous, target, column);
                    else if (column != null)
                        view.SelectCell(target, column);
                    else
                        view.SelectRow(target);
                }
                finally
                {
                    view.EndSelection();
                }
            }
            e.Handled = true;
            return true;
        }

        private bool moveColumn(int step, KeyEventArgs e)
        {
            GridView view = View;
            var columns = view.GetVisibleColumnsCore().Where(column => column.OptionsColumn.AllowFocus && (e.KeyCode != Keys.Tab || column.OptionsColumn.TabStop)).ToList();
            if (columns.Count == 0)
                return false;
            int index = columns.IndexOf(view.FocusedColumn);
            int target;
            if (step == int.MinValue)
                target = 0;
            else if (step == int.MaxValue)
                target = columns.Count - 1;
            else
                target = index < 0 ? 0 : index + step;
            if (target < 0 || target >= columns.Count)
            {
                if (e.KeyCode != Keys.Tab)
                    return false;
                int row = view.FocusedRowHandle + (target < 0 ? -1 : 1);
                if (!view.IsValidRowHandle(row))
                    return false;
                view.CloseEditor();
                view.FocusedRowHandle = row;
                target = target < 0 ? columns.Count - 1 : 0;
            }
            view.CloseEditor();
            view.FocusedColumn = columns[target];
            view.MakeColumnVisible(columns[target]);
            e.Handled = true;
            return true;
        }

        private void showEditorByMouse(MouseEventArgs ev)
        {
            GridView view = View;
            view.ShowEditor();
            BaseEdit editor = view.ActiveEditor;
            if (editor == null)
                return;
            Point local = new Point(ev.X - editor.Left, ev.Y - editor.Top);
            editor.SendMouse(new MouseEventArgs(ev.Button, ev.Clicks, local.X, local.Y, ev.Delta));
        }

        private void showMenu(GridHitInfo hit, Point location)
        {
            GridView view = View;
            DXPopupMenu menu = null;
            GridMenuType type = GridMenuType.Row;
            if (hit.InColumn && hit.Column != null)
            {
                type = GridMenuType.Column;
                menu = createColumnMenu(hit.Column);
            }
            var args = new PopupMenuShowingEventArgs(type, menu, hit);
            view.DoPopupMenuShowing(args);
            if (!args.Allow || args.Menu == null || view.GridControl == null)
                return;
            // This stub copies the visible items into a WinForms ContextMenuStrip, with separators
            // before BeginGroup items, and shows that. DevExpress instead shows the DXPopupMenu
            // itself through its own menu manager, so the menu here may look different from the
            // real one.
            var strip = new ContextMenuStrip();
            foreach (DXMenuItem item in args.Menu.Items)
            {
                if (!item.Visible)
                    continue;
                if (item.BeginGroup && strip.Items.Count > 0)
                    strip.Items.Add(new ToolStripSeparator());
                DXMenuItem menuItem = item;
                var stripItem = new ToolStripMenuItem(item.Caption, item.Image);
                stripItem.Click += (sender, e) => menuItem.OnClick();
                strip.Items.Add(stripItem);
            }
            if (strip.Items.Count == 0)
            {
                strip.Dispose();
                return;
            }
            strip.Closed += (sender, e) => strip.BeginInvoke(new Action(strip.Dispose));
            strip.Show(view.GridControl, location);
        }

        /// <summary>
        /// This stub's column menu holds only Sort Ascending, Sort Descending and Clear Sorting
        /// (when the column can sort), then Best Fit and Best Fit (all columns); the DevExpress
        /// column header menu also offers items such as grouping by the column, hiding it and
        /// opening the column chooser, which clicking a header never shows here.
        /// </summary>
        private DXPopupMenu createColumnMenu(GridColumn column)
        {
            GridView view = View;
            var menu = new DXPopupMenu();
            if (canSort(column))
            {
                menu.Items.Add(new DXMenuItem("Sort Ascending", (s, e) => sortOnly(column, ColumnSortOrder.Ascending), GridStringId.MenuColumnSortAscending));
                menu.Items.Add(new DXMenuItem("Sort Descending", (s, e) => sortOnly(column, ColumnSortOrder.Descending), GridStringId.MenuColumnSortDescending));
                menu.Items.Add(new DXMenuItem("Clear Sorting", (s, e) => column.SortOrder = ColumnSortOrder.None, GridStringId.MenuColumnClearSorting));
            }
            menu.Items.Add(new DXMenuItem("Best Fit", (s, e) => column.BestFit(), GridStringId.MenuColumnBestFit) { BeginGroup = true });
            menu.Items.Add(new DXMenuItem("Best Fit (all columns)", (s, e) => view.BestFitColumns(), GridStringId.MenuColumnBestFitAllColumns));
            return menu;
        }

        private void sortOnly(GridColumn column, ColumnSortOrder sortOrder)
        {
            GridView view = View;
            view.BeginDataUpdate();
            try
            {
                foreach (GridColumn other in view.SortedColumns.Where(other => other != column).ToList())
                    other.SortOrder = ColumnSortOrder.None;
                column.SortOrder = sortOrder;
            }
            finally
            {
                view.EndDataUpdate();
            }
        }
    }
}
