// Stands in for the DevExpress grid: the grid view, rows of cells under column headers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.Drawing;
using DevExpress.XtraGrid.Views.Grid.Handler;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>
    /// A view of rows of cells under column headers. It scrolls by whole rows vertically
    /// (<see cref="TopRowIndex"/>) and by pixels sideways (<see cref="LeftCoord"/>). Cells are
    /// painted by their column's editor, in an appearance layered from the view's appearances,
    /// the column's, the format conditions, the selection and the RowCellStyle handlers.
    /// </summary>
    public class GridView : ColumnView
    {
        private readonly GridViewAppearances _appearance;
        private readonly GridOptionsView _optionsView;
        private readonly GridOptionsCustomization _optionsCustomization;
        private int _topRowIndex;
        private int _leftCoord;
        private int _fixedLineWidth = 2;
        private int _hotTrackRow = GridControl.InvalidRowHandle;
        private DrawFocusRectStyle _focusRectStyle = DrawFocusRectStyle.CellFocus;
        private ScrollVisibility _horzScrollVisibility = ScrollVisibility.Auto;
        private ScrollVisibility _vertScrollVisibility = ScrollVisibility.Auto;

        /// <summary>Creates a view.</summary>
        public GridView()
        {
            _appearance = CreateAppearances();
            _appearance.Changed += (sender, e) => LayoutChanged();
            _optionsView = CreateOptionsView();
            _optionsCustomization = CreateOptionsCustomization();
        }

        /// <summary>Creates a view of a grid.</summary>
        public GridView(GridControl grid)
            : this()
        {
            GridControl = grid;
        }

        /// <summary>Raised before a cell is drawn; a handler may draw it or change its text.</summary>
        public event RowCellCustomDrawEventHandler CustomDrawCell;

        /// <summary>Raised before the space of an empty view is drawn; a handler may draw it.</summary>
        public event CustomDrawEventHandler CustomDrawEmptyForeground;

        /// <summary>Raised before a cell is painted; a handler may change its appearance.</summary>
        public event RowCellStyleEventHandler RowCellStyle;

        /// <summary>Raised before a row is painted; a handler may change its appearance.</summary>
        public event RowStyleEventHandler RowStyle;

        /// <summary>Raised for each row of the data source to decide whether it shows.</summary>
        public event RowFilterEventHandler CustomRowFilter;

        /// <summary>Raised to pick the editor settings that show a cell.</summary>
        public event CustomRowCellEditEventHandler CustomRowCellEdit;

        /// <summary>Raised to pick the editor settings that edit a cell.</summary>
        public event CustomRowCellEditEventHandler CustomRowCellEditForEditing;

        /// <summary>Raised before a context menu shows.</summary>
        public event PopupMenuShowingEventHandler PopupMenuShowing;

        /// <summary>Raised while a header is dragged over the view.</summary>
        public event DragObjectOverEventHandler DragObjectOver;

        /// <summary>Raised when a dragged header is dropped or the drag is cancelled.</summary>
        public event DragObjectDropEventHandler DragObjectDrop;

        /// <summary>Raised when the top row changes.</summary>
        public event EventHandler TopRowChanged;

        /// <summary>Raised when the view scrolls sideways.</summary>
        public event EventHandler LeftCoordChanged;

        /// <summary>Raised when a column's width changes.</summary>
        public event EventHandler ColumnWidthChanged;

        /// <inheritdoc />
        protected override string ViewName => "GridView";

        /// <summary>The appearances of the view's parts.</summary>
        public GridViewAppearances Appearance => _appearance;

        /// <summary>The appearances the view paints with: its own over the defaults.</summary>
        public GridViewAppearances PaintAppearance
        {
            get
            {
                GridViewAppearances paint = CreateAppearances();
                AppearanceObject[] defaults = GetDefaultAppearances(paint);
                AppearanceObject[] target = paint.All;
                AppearanceObject[] own = _appearance.All;
                for (int i = 0; i < target.Length; i++)
                {
                    GridAppearanceDefaults.Combine(target[i], defaults[i]);
                    GridAppearanceDefaults.Combine(target[i], own[i]);
                }
                return paint;
            }
        }

        /// <summary>Whether the view edits, makes its own columns and copies headers.</summary>
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();

        /// <summary>What the user may change.</summary>
        public GridOptionsCustomization OptionsCustomization => _optionsCustomization;

        /// <summary>Whether Tab moves between cells.</summary>
        public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();

        /// <summary>Whether several rows or cells may be selected.</summary>
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();

        /// <summary>What the view shows.</summary>
        public GridOptionsView OptionsView => _optionsView;

        /// <summary>The master-detail options.</summary>
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();

        /// <summary>What a saved layout keeps.</summary>
        public OptionsLayoutGrid OptionsLayout { get; } = new OptionsLayoutGrid();

        /// <summary>How the focus is marked.</summary>
        public DrawFocusRectStyle FocusRectStyle
        {
            get => _focusRectStyle;
            set { _focusRectStyle = value; Invalidate(); }
        }

        /// <summary>When the horizontal scroll bar shows.</summary>
        public ScrollVisibility HorzScrollVisibility
        {
            get => _horzScrollVisibility;
            set { _horzScrollVisibility = value; LayoutChanged(); }
        }

        /// <summary>When the vertical scroll bar shows.</summary>
        public ScrollVisibility VertScrollVisibility
        {
            get => _vertScrollVisibility;
            set { _vertScrollVisibility = value; LayoutChanged(); }
        }

        /// <summary>The width of the line between the fixed columns and those that scroll.</summary>
        public int FixedLineWidth
        {
            get => _fixedLineWidth;
            set { _fixedLineWidth = Math.Max(0, value); LayoutChanged(); }
        }

        /// <summary>The position of the top row shown.</summary>
        public int TopRowIndex
        {
            get => _topRowIndex;
            set
            {
                int top = Math.Max(0, Math.Min(value, MaxTopRowIndex));
                if (top == _topRowIndex)
                    return;
                _topRowIndex = top;
                var viewInfo = ViewInfoCore as GridViewInfo;
                if (viewInfo != null && viewInfo.IsReady)
                {
                    using (var bitmap = new Bitmap(1, 1))
                    using (Graphics g = Graphics.FromImage(bitmap))
                        viewInfo.CalcAfterVertScroll(g, viewInfo.ViewRects.Bounds, true);
                    UpdateScrollBars(viewInfo);
                }
                Invalidate();
                TopRowChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>How far the view is scrolled sideways, in pixels.</summary>
        public int LeftCoord
        {
            get => _leftCoord;
            set
            {
                int left = Math.Max(0, Math.Min(value, MaxLeftCoord));
                if (left == _leftCoord)
                    return;
                _leftCoord = left;
                LayoutChanged();
                LeftCoordChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>The row under the mouse, or <see cref="GridControl.InvalidRowHandle"/>.</summary>
        public int HotTrackRow
        {
            get => _hotTrackRow;
            internal set
            {
                if (_hotTrackRow == value)
                    return;
                int previous = _hotTrackRow;
                _hotTrackRow = value;
                InvalidateRow(previous);
                InvalidateRow(value);
            }
        }

        /// <summary>Whether lines are drawn between rows.</summary>
        public bool ShowHorizontalLines => OptionsView.ShowHorizontalLines != DefaultBoolean.False;

        /// <summary>Whether lines are drawn between columns.</summary>
        public bool ShowVerticalLines => OptionsView.ShowVerticalLines != DefaultBoolean.False;

        /// <summary>The bounds of the view in the grid.</summary>
        public Rectangle ViewRect => GridControl?.ClientRectangle ?? Rectangle.Empty;

        /// <inheritdoc />
        internal override bool AllowEditing => OptionsBehavior.Editable;

        /// <inheritdoc />
        internal override bool IsMultiSelectCore => OptionsSelection.MultiSelect;

        /// <inheritdoc />
        internal override bool IsCellSelectCore => OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect;

        /// <inheritdoc />
        internal override bool AutoPopulateColumnsCore => OptionsBehavior.AutoPopulateColumns;

        /// <inheritdoc />
        internal override bool UseTabKey => OptionsNavigation.UseTabKey;

        /// <inheritdoc />
        internal override string LayoutVersionCore => OptionsLayout.LayoutVersion;

        /// <inheritdoc />
        internal override bool RemoveOldColumnsOnRestore => OptionsLayout.Columns.RemoveOldColumns;

        /// <summary>The grid handler of the view.</summary>
        internal GridHandler GridHandler => Handler as GridHandler;

        /// <summary>The highest top row index that still fills the rows area.</summary>
        internal int MaxTopRowIndex
        {
            get
            {
                var viewInfo = ViewInfoCore as GridViewInfo;
                int perPage = viewInfo != null ? viewInfo.RowsPerPage : 1;
                return Math.Max(0, RowCount - Math.Max(1, perPage));
            }
        }

        /// <summary>The widest sideways scroll.</summary>
        internal int MaxLeftCoord
        {
            get
            {
                var viewInfo = ViewInfoCore as GridViewInfo;
                return viewInfo != null && viewInfo.IsReady ? Math.Max(0, viewInfo.TotalColumnsWidth - viewInfo.ScrollableWidth) : int.MaxValue;
            }
        }

        /// <summary>What lies at a point of the grid.</summary>
        public GridHitInfo CalcHitInfo(Point pt)
        {
            var viewInfo = GetViewInfo() as GridViewInfo;
            return viewInfo != null ? viewInfo.CalcHitInfo(pt) : new GridHitInfo { HitPoint = pt };
        }

        /// <summary>Whether a cell is selected: with cell selection the cell itself, otherwise its row.</summary>
        public bool IsCellSelected(int rowHandle, GridColumn column)
        {
            return IsCellSelectedCore(rowHandle, column);
        }

        /// <summary>Selects a cell, or its row without cell selection.</summary>
        public void SelectCell(int rowHandle, GridColumn column)
        {
            SelectCellCore(rowHandle, column);
        }

        /// <summary>Removes a cell from the selection.</summary>
        public void UnselectCell(int rowHandle, GridColumn column)
        {
            UnselectCellCore(rowHandle, column);
        }

        /// <summary>The selected cells, row by row.</summary>
        public GridCell[] GetSelectedCells()
        {
            return GetSelectedCellsCore().ToArray();
        }

        /// <summary>Copies the selected cells' text to the clipboard, tab separated, a row a line, after the captions if the options say so.</summary>
        public void CopyToClipboard()
        {
            int[] rows = GetSelectedRows();
            if (rows.Length == 0)
                return;
            List<GridColumn> columns = GetVisibleColumnsCore();
            if (IsCellSelectCore && IsMultiSelectCore)
                columns = columns.Where(column => rows.Any(row => IsCellSelected(row, column))).ToList();
            var text = new StringBuilder();
            if (OptionsBehavior.CopyToClipboardWithColumnHeaders)
                text.AppendLine(string.Join("\t", columns.Select(column => column.HeaderText)));
            foreach (int row in rows)
            {
                text.AppendLine(string.Join("\t", columns.Select(column =>
                    !IsCellSelectCore || !IsMultiSelectCore || IsCellSelected(row, column) ? GetRowCellDisplayText(row, column) : string.Empty)));
            }
            Clipboard.SetText(text.ToString());
        }

        /// <summary>Sizes every shown column that is not of fixed width to fit its header and cells.</summary>
        public void BestFitColumns()
        {
            BeginUpdate();
            try
            {
                foreach (GridColumn column in GetVisibleColumnsCore().Where(column => !column.OptionsColumn.FixedWidth))
                    column.BestFit();
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>Scrolls so that a row shows whole.</summary>
        public void MakeRowVisible(int rowHandle)
        {
            if (!IsValidRowHandle(rowHandle))
                return;
            var viewInfo = GetViewInfo() as GridViewInfo;
            if (viewInfo == null)
                return;
            if (rowHandle < TopRowIndex)
            {
                TopRowIndex = rowHandle;
                return;
            }
            int perPage = viewInfo.RowsPerPage;
            if (rowHandle >= TopRowIndex + perPage)
                TopRowIndex = rowHandle - perPage + 1;
        }

        /// <summary>Scrolls sideways so that a column shows.</summary>
        public void MakeColumnVisible(GridColumn column)
        {
            var viewInfo = GetViewInfo() as GridViewInfo;
            GridColumnInfoArgs info = viewInfo?.ColumnsInfo[column];
            if (info == null || viewInfo.IsFixedColumn(column))
                return;
            int left = viewInfo.ViewRects.ColumnPanelLeft;
            int right = viewInfo.ViewRects.Client.Right;
            if (info.Bounds.Left < left)
                LeftCoord -= left - info.Bounds.Left;
            else if (info.Bounds.Right > right)
                LeftCoord += Math.Min(info.Bounds.Right - right, info.Bounds.Left - left);
        }

        /// <summary>How much of a row shows.</summary>
        public RowVisibleState IsRowVisible(int rowHandle)
        {
            var viewInfo = GetViewInfo() as GridViewInfo;
            GridRowInfo row = viewInfo?.RowsInfo.GetInfoByHandle(rowHandle);
            if (row == null)
                return RowVisibleState.Hidden;
            return row.TotalBounds.Bottom > viewInfo.ViewRects.Rows.Bottom ? RowVisibleState.Partially : RowVisibleState.Visible;
        }

        /// <summary>Repaints a row.</summary>
        public void InvalidateRow(int rowHandle)
        {
            var viewInfo = ViewInfoCore as GridViewInfo;
            GridRowInfo row = viewInfo != null && viewInfo.IsReady ? viewInfo.RowsInfo.GetInfoByHandle(rowHandle) : null;
            if (row != null)
                InvalidateRect(row.TotalBounds);
        }

        /// <summary>Repaints the rows area.</summary>
        public void InvalidateRows()
        {
            var viewInfo = ViewInfoCore as GridViewInfo;
            if (viewInfo != null && viewInfo.IsReady)
                InvalidateRect(viewInfo.ViewRects.Rows);
            else
                Invalidate();
        }

        /// <summary>Repaints a cell.</summary>
        public void InvalidateRowCell(int rowHandle, GridColumn column)
        {
            var viewInfo = ViewInfoCore as GridViewInfo;
            GridCellInfo cell = viewInfo != null && viewInfo.IsReady ? viewInfo.GetGridCellInfo(rowHandle, column) : null;
            if (cell != null)
                InvalidateRect(cell.Bounds);
        }

        /// <summary>Reads a cell's value again and repaints it.</summary>
        public void RefreshRowCell(int rowHandle, GridColumn column)
        {
            var viewInfo = ViewInfoCore as GridViewInfo;
            GridCellInfo cell = viewInfo != null && viewInfo.IsReady ? viewInfo.GetGridCellInfo(rowHandle, column) : null;
            if (cell == null)
                return;
            viewInfo.UpdateCell(cell);
            InvalidateRect(cell.Bounds);
        }

        /// <summary>Raises <see cref="CustomDrawEmptyForeground"/> before the view draws the space of an empty view.</summary>
        protected virtual void RaiseCustomDrawEmptyForeground(CustomDrawEventArgs e)
        {
            CustomDrawEmptyForeground?.Invoke(this, e);
        }

        /// <summary>Raises <see cref="DragObjectOver"/> while a header is dragged over the view.</summary>
        protected virtual void RaiseDragObjectOver(DragObjectOverEventArgs e)
        {
            DragObjectOver?.Invoke(this, e);
        }

        /// <summary>Raises <see cref="PopupMenuShowing"/> before a context menu shows.</summary>
        protected virtual void RaisePopupMenuShowing(PopupMenuShowingEventArgs e)
        {
            PopupMenuShowing?.Invoke(this, e);
        }

        internal void DoCustomDrawEmptyForeground(CustomDrawEventArgs e)
        {
            RaiseCustomDrawEmptyForeground(e);
        }

        internal void DoDragObjectOver(DragObjectOverEventArgs e)
        {
            RaiseDragObjectOver(e);
        }

        internal void DoDragObjectDrop(DragObjectDropEventArgs e)
        {
            DragObjectDrop?.Invoke(this, e);
        }

        internal void DoPopupMenuShowing(PopupMenuShowingEventArgs e)
        {
            RaisePopupMenuShowing(e);
        }

        /// <summary>Raises <see cref="CustomDrawCell"/>.</summary>
        internal void RaiseCustomDrawCell(RowCellCustomDrawEventArgs e)
        {
            CustomDrawCell?.Invoke(this, e);
        }

        /// <summary>Makes the appearances of the view's kind.</summary>
        internal virtual GridViewAppearances CreateAppearances()
        {
            return new GridViewAppearances();
        }

        /// <summary>Makes the view options of the view's kind.</summary>
        internal virtual GridOptionsView CreateOptionsView()
        {
            return new GridOptionsView();
        }

        /// <summary>Makes the customization options of the view's kind.</summary>
        internal virtual GridOptionsCustomization CreateOptionsCustomization()
        {
            return new GridOptionsCustomization();
        }

        /// <summary>The defaults of the appearances of <see cref="GridViewAppearances.All"/>, in the same order.</summary>
        internal virtual AppearanceObject[] GetDefaultAppearances(GridViewAppearances appearances)
        {
            AppearanceObject row = GridAppearanceDefaults.Row;
            AppearanceObject header = GridAppearanceDefaults.Header;
            return new[]
            {
                row, null, null, GridAppearanceDefaults.FocusedRow, GridAppearanceDefaults.FocusedCell, GridAppearanceDefaults.SelectedRow,
                GridAppearanceDefaults.HideSelectionRow, header, header, header, header, GridAppearanceDefaults.Empty
            };
        }

        /// <summary>The appearance a row is painted with, before its cells add theirs: Row, EvenRow or OddRow, the format conditions for the row, the selection, and the RowStyle handlers.</summary>
        internal AppearanceObject GetRowAppearance(int rowHandle, GridRowCellState state, bool withSelection)
        {
            var appearance = GridAppearanceDefaults.Layer(GridAppearanceDefaults.Row, _appearance.Row);
            bool even = rowHandle % 2 == 0;
            if (even && OptionsView.EnableAppearanceEvenRow)
                GridAppearanceDefaults.Combine(appearance, _appearance.EvenRow);
            if (!even && OptionsView.EnableAppearanceOddRow)
                GridAppearanceDefaults.Combine(appearance, _appearance.OddRow);
            foreach (StyleFormatCondition condition in FormatConditions)
            {
                if (condition.ApplyToRow && condition.Column != null && condition.IsFit(GetRowCellValue(rowHandle, condition.Column)))
                    GridAppearanceDefaults.Combine(appearance, condition.Appearance);
            }
            if (withSelection)
                applySelection(appearance, state);
            if (RowStyle != null)
                RowStyle(this, new RowStyleEventArgs(rowHandle, appearance));
            return appearance;
        }

        /// <summary>The appearance a cell is painted with: the row's, the column's cell appearance, the format conditions for the cell, the selection and focus, and the RowCellStyle handlers.</summary>
        internal AppearanceObject GetCellAppearance(int rowHandle, GridColumn column, GridRowCellState state, AppearanceObject rowBase)
        {
            var appearance = new AppearanceObject();
            appearance.Assign(rowBase);
            GridAppearanceDefaults.Combine(appearance, column.AppearanceCell);
            foreach (StyleFormatCondition condition in FormatConditions)
            {
                if (!condition.ApplyToRow && condition.Column == column && condition.IsFit(GetRowCellValue(rowHandle, column)))
                    GridAppearanceDefaults.Combine(appearance, condition.Appearance);
            }
            applySelection(appearance, state);
            if ((state & GridRowCellState.CellFocused) != 0 && (state & GridRowCellState.GridFocused) != 0 && OptionsSelection.EnableAppearanceFocusedCell && !IsMultiSelectCore)
                GridAppearanceDefaults.Combine(appearance, GridAppearanceDefaults.Layer(GridAppearanceDefaults.FocusedCell, _appearance.FocusedCell));
            if (RowCellStyle != null)
                RowCellStyle(this, new RowCellStyleEventArgs(rowHandle, column, appearance));
            return appearance;
        }

        /// <summary>The appearance of a column header.</summary>
        internal AppearanceObject GetHeaderAppearance(GridColumn column)
        {
            AppearanceObject appearance = GridAppearanceDefaults.Layer(GridAppearanceDefaults.Header, _appearance.HeaderPanel);
            if (column != null)
                GridAppearanceDefaults.Combine(appearance, column.AppearanceHeader);
            return appearance;
        }

        /// <summary>The appearance of the row indicator of a row.</summary>
        internal AppearanceObject GetIndicatorAppearance(bool selected)
        {
            return GridAppearanceDefaults.Layer(GridAppearanceDefaults.Header, _appearance.RowHeader, selected ? _appearance.RowHeaderSelected : null);
        }

        /// <summary>The appearance of the space below the rows.</summary>
        internal AppearanceObject GetEmptyAppearance()
        {
            return GridAppearanceDefaults.Layer(GridAppearanceDefaults.Empty, _appearance.Empty);
        }

        /// <summary>The state flags of a row or cell.</summary>
        internal GridRowCellState GetRowCellState(int rowHandle, GridColumn column)
        {
            GridRowCellState state = GridRowCellState.Default;
            if (GridControl != null && GridControl.IsFocused)
                state |= GridRowCellState.GridFocused;
            if (rowHandle == FocusedRowHandle)
            {
                state |= GridRowCellState.RowFocused | GridRowCellState.Focused;
                if (column != null && column == FocusedColumn)
                    state |= GridRowCellState.CellFocused;
            }
            bool selected = column != null ? IsCellSelected(rowHandle, column) : IsRowSelected(rowHandle);
            if (selected)
            {
                state |= GridRowCellState.Selected;
                if (IsMultiSelectCore)
                    state |= GridRowCellState.RowMultiSelected;
            }
            return state;
        }

        /// <inheritdoc />
        internal override bool IsListSourceRowVisible(int listIndex)
        {
            if (CustomRowFilter == null)
                return true;
            var args = new RowFilterEventArgs(listIndex);
            CustomRowFilter(this, args);
            return !args.Handled || args.Visible;
        }

        /// <inheritdoc />
        internal override RepositoryItem GetRowCellRepositoryItem(int rowHandle, GridColumn column, bool forEditing)
        {
            RepositoryItem item = base.GetRowCellRepositoryItem(rowHandle, column, forEditing);
            if (CustomRowCellEdit != null && IsValidRowHandle(rowHandle))
            {
                var args = new CustomRowCellEditEventArgs(rowHandle, column, item);
                CustomRowCellEdit(this, args);
                item = args.RepositoryItem ?? item;
            }
            if (forEditing && CustomRowCellEditForEditing != null && IsValidRowHandle(rowHandle))
            {
                var args = new CustomRowCellEditEventArgs(rowHandle, column, item);
                CustomRowCellEditForEditing(this, args);
                item = args.RepositoryItem ?? item;
            }
            return item;
        }

        /// <inheritdoc />
        internal override Rectangle GetEditorBounds(int rowHandle, GridColumn column)
        {
            var viewInfo = GetViewInfo() as GridViewInfo;
            GridCellInfo cell = viewInfo?.GetGridCellInfo(rowHandle, column);
            return cell == null ? Rectangle.Empty : Rectangle.Intersect(cell.Bounds, viewInfo.ViewRects.Rows);
        }

        /// <inheritdoc />
        internal override void MakeCellVisibleCore(int rowHandle, GridColumn column)
        {
            MakeRowVisible(rowHandle);
            MakeColumnVisible(column);
        }

        /// <inheritdoc />
        internal override bool BestFitIncludesHeader => OptionsView.ShowColumnHeaders;

        /// <inheritdoc />
        internal override Font GetCellFont(GridColumn column)
        {
            return GridAppearanceDefaults.Layer(GridAppearanceDefaults.Row, _appearance.Row, column.AppearanceCell).GetFont();
        }

        /// <inheritdoc />
        internal override void OnColumnWidthChanged(GridColumn column)
        {
            base.OnColumnWidthChanged(column);
            ColumnWidthChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <inheritdoc />
        internal override void OnFocusedCellChanged()
        {
            if (IsValidRowHandle(FocusedRowHandle) && GridControl != null && ViewInfoCore.IsReady)
                MakeRowVisible(FocusedRowHandle);
            base.OnFocusedCellChanged();
        }

        /// <inheritdoc />
        internal override BaseInfoRegistrator CreateDefaultRegistrator()
        {
            return new GridInfoRegistrator();
        }

        /// <inheritdoc />
        internal override ViewDrawArgs CreateDrawArgs(GraphicsCache cache, BaseViewInfo viewInfo)
        {
            return new GridViewDrawArgs(cache, viewInfo as GridViewInfo, viewInfo.Bounds);
        }

        /// <inheritdoc />
        internal override void OnVScroll(int value)
        {
            TopRowIndex = value;
        }

        /// <inheritdoc />
        internal override void OnHScroll(int value)
        {
            LeftCoord = value;
        }

        /// <inheritdoc />
        internal override void RaiseMouseLeaveCore()
        {
            HotTrackRow = GridControl.InvalidRowHandle;
        }

        /// <summary>Shows, hides and sets the grid's scroll bars for a laid out view.</summary>
        internal void UpdateScrollBars(GridViewInfo viewInfo)
        {
            GridControl grid = GridControl;
            if (grid == null || grid.MainView != this)
                return;
            GridViewRects rects = viewInfo.ViewRects;
            VScrollBar vScroll = grid.VScrollBar;
            HScrollBar hScroll = grid.HScrollBar;
            bool showV = rects.Scroll.Width > rects.Client.Width;
            bool showH = rects.Scroll.Height > rects.Client.Height;
            if (showV)
            {
                vScroll.Bounds = new Rectangle(rects.Client.Right, rects.Client.Top, rects.Scroll.Right - rects.Client.Right, rects.Client.Height);
                int perPage = Math.Max(1, viewInfo.RowsPerPage);
                vScroll.Minimum = 0;
                vScroll.Maximum = Math.Max(0, RowCount - 1);
                vScroll.LargeChange = perPage;
                vScroll.SmallChange = 1;
                vScroll.Value = Math.Min(_topRowIndex, vScroll.Maximum);
            }
            if (showH)
            {
                hScroll.Bounds = new Rectangle(rects.Client.Left, rects.Client.Bottom, rects.Client.Width, rects.Scroll.Bottom - rects.Client.Bottom);
                hScroll.Minimum = 0;
                hScroll.Maximum = Math.Max(0, viewInfo.TotalColumnsWidth);
                hScroll.LargeChange = Math.Max(1, viewInfo.ScrollableWidth);
                hScroll.SmallChange = 10;
                hScroll.Value = Math.Min(_leftCoord, hScroll.Maximum);
            }
            if (vScroll.Visible != showV)
                vScroll.Visible = showV;
            if (hScroll.Visible != showH)
                hScroll.Visible = showH;
        }

        /// <summary>Keeps the scroll positions within the rows and columns after a layout.</summary>
        internal void ClampScrollPositions()
        {
            _topRowIndex = Math.Max(0, Math.Min(_topRowIndex, MaxTopRowIndex));
            _leftCoord = Math.Max(0, Math.Min(_leftCoord, MaxLeftCoord));
        }

        private void applySelection(AppearanceObject appearance, GridRowCellState state)
        {
            bool selected = (state & GridRowCellState.Selected) != 0;
            bool gridFocused = (state & GridRowCellState.GridFocused) != 0;
            bool rowFocused = (state & GridRowCellState.RowFocused) != 0;
            if (!selected && !(rowFocused && OptionsSelection.EnableAppearanceFocusedRow && gridFocused && !IsMultiSelectCore))
                return;
            if (!gridFocused)
            {
                if (OptionsSelection.EnableAppearanceHideSelection)
                    GridAppearanceDefaults.Combine(appearance, GridAppearanceDefaults.Layer(GridAppearanceDefaults.HideSelectionRow, _appearance.HideSelectionRow));
                return;
            }
            if (rowFocused && OptionsSelection.EnableAppearanceFocusedRow)
                GridAppearanceDefaults.Combine(appearance, GridAppearanceDefaults.Layer(GridAppearanceDefaults.FocusedRow, _appearance.FocusedRow));
            else
                GridAppearanceDefaults.Combine(appearance, GridAppearanceDefaults.Layer(GridAppearanceDefaults.SelectedRow, _appearance.SelectedRow));
        }
    }
}
