using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.UI.Controls.Table.CellEditors;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>
    /// The table behaviour of the themed view: its <see cref="TableStyle"/>, band selection and
    /// sorting by a click on a band, fitting a band on a double click on its edge, the focused-cell
    /// event, row dragging, the custom buttons of the row headers and batched repainting.
    /// </summary>
    public partial class ThemedBandedGridViewBase
    {
        /// <summary>Side of the square of a row header's custom button.</summary>
        internal const int ROW_HEADER_BUTTON_SIZE = 9;

        private readonly GridTableStyle _tableStyle = new GridTableStyle();
        private GridBand _selectedBand;
        private GridCell _lastFocusedCell;
        private int _invalidateLockCount;
        private bool _isInvalidatePending;
        private bool _firstColumnAsRowHeaders;
        private TableDrawingObjects _drawingObjects;

        /// <summary>Raised when a click on a band header has changed the sorting.</summary>
        public event EventHandler<EventArgs> SortedBandChanged;

        /// <summary>Raised when the user asks a band to fit its content.</summary>
        public event EventHandler<BestFitBandRequestedEventArgs> BestFitBandRequested;

        /// <summary>Raised when the focused row or column changes, with the old and the new focused cell.</summary>
        public event EventHandler<DataChangedEventArgs<GridCell>> FocusedCellChanged;

        /// <summary>Raised when the user starts dragging rows (with <see cref="AllowDragRows"/>); a handler may cancel.</summary>
        public event CancelEventHandler DragDropRowsStarting;

        /// <summary>Asks which custom button the header of a row shows.</summary>
        public event EventHandler<RowHeaderCustomButtonRequestEventArgs> RowHeaderCustomButtonRequest;

        /// <summary>Raised when the custom button of a row header is clicked.</summary>
        public event EventHandler<RowEventArgs> RowHeaderCustomButtonClicked;

        /// <summary>Raised after a row has been painted, to draw over it.</summary>
        public event EventHandler<CustomDrawRowEventArgs> CustomDrawRow;

        /// <summary>Raised to paint a band header; without a handler the band is painted as usual.</summary>
        public event EventHandler<ThemedBandedGridViewCustomDrawArgs<BandedGridViewDrawArgs>> CustomDrawBandPanel;

        /// <summary>Asks for the captions of a band header before it is drawn.</summary>
        public event EventHandler<CustomCaptionRequestEventArgs> CustomCaptionRequest;

        /// <summary>Asks for the image of the sort direction of a band header.</summary>
        public event EventHandler<CustomSortingShapeRequestEventArgs> CustomSortingShapeRequest;

        /// <summary>Asks whether a cell is drawn by the owner (as text) rather than by its editor.</summary>
        public event EventHandler<CustomDrawnCellRequestEventArgs> CustomDrawnCellRequest;

        /// <summary>Raised when an in-place editor opens in a cell, before it shows, to set its properties and bounds.</summary>
        public event EventHandler<CellEditorEventArgs> UpdatingEditorProperties;

        /// <summary>The colours the view paints with.</summary>
        public GridTableStyle TableStyle
        {
            get { return _tableStyle; }
        }

        /// <summary>Whether a click on a band header selects the band (<see cref="SelectedBand"/>).</summary>
        public bool AllowSelectHeadersOnClick { get; set; }

        /// <summary>Whether rows can be dragged out of the view (see <see cref="DragDropRowsStarting"/>).</summary>
        public bool AllowDragRows { get; set; }

        /// <summary>Whether the focused cell is painted in the selection colours of the style.</summary>
        public bool DrawFocusedCellSelection { get; set; }

        /// <summary>Whether a click on a band header sorts the rows by the band's first visible column.</summary>
        public bool AllowSortUsingBands { get; set; }

        /// <summary>Whether a band whose column sorts the rows shows the sort direction.</summary>
        public bool DrawSortingShape { get; set; }

        /// <summary>Whether the focused row is reset when the data is reloaded; the view keeps it when false.</summary>
        public bool AllowAutoResetFocusedRow { get; set; } = true;

        /// <summary>Whether moving the focus to another row clears the selection; the view keeps it when false.</summary>
        public bool AllowResetSelectionOnFocusedRowChange { get; set; } = true;

        /// <summary>Whether the first visible column is drawn and treated as the row headers.</summary>
        public bool FirstColumnAsRowHeaders
        {
            get { return _firstColumnAsRowHeaders; }
            set
            {
                _firstColumnAsRowHeaders = value;
                Invalidate();
            }
        }

        /// <summary>Whether the painter leaves out the line under the header panels.</summary>
        public bool SupressDefaultHeaderBottomLineDrawing { get; set; }

        /// <summary>Whether repainting is held back (while the owner paints or changes many things); a repaint asked for meanwhile is dropped.</summary>
        public bool IsInvalidateLocked { get; set; }

        /// <summary>The images the view draws its table buttons with.</summary>
        public TableDrawingObjects DrawingObjects
        {
            get { return _drawingObjects; }
        }

        /// <summary>The band selected by a click on its header, or null.</summary>
        public GridBand SelectedBand
        {
            get { return _selectedBand; }
            set
            {
                if (_selectedBand == value)
                {
                    return;
                }
                var old = _selectedBand;
                _selectedBand = value;
                if (value != null)
                {
                    _selectedColumn = null;
                }
                Invalidate();
                SelectedBandChanged?.Invoke(this, new DataChangedEventArgs<GridBand>(old, value));
                raiseSelectedContextChanged();
            }
        }

        /// <summary>Whether a column or a band is being dragged.</summary>
        public bool IsDraggingState
        {
            get { return State == BandedGridState.ColumnDragging || State == BandedGridState.BandDragging; }
        }

        /// <summary>Whether a column or a band is being sized.</summary>
        public bool IsSizingState
        {
            get { return State == BandedGridState.ColumnSizing || State == BandedGridState.BandSizing; }
        }

        /// <inheritdoc/>
        public override GridColumn FocusedColumn
        {
            get { return base.FocusedColumn; }
            set
            {
                base.FocusedColumn = value;
                raiseFocusedCellChangedIfMoved();
            }
        }

        /// <summary>The first visible column of <paramref name="band"/>, looking into its child bands in order; null if there is none.</summary>
        public static BandedGridColumn GetFirstChildVisibleColumn(GridBand band)
        {
            if (band == null)
            {
                return null;
            }
            if (!band.HasChildren)
            {
                return band.Columns.Cast<BandedGridColumn>().Where(column => column.Visible).FirstOrDefault();
            }
            foreach (GridBand child in band.Children.Cast<GridBand>().Where(child => child.Visible).OrderBy(child => child.VisibleIndex))
            {
                var column = GetFirstChildVisibleColumn(child);
                if (column != null)
                {
                    return column;
                }
            }
            return null;
        }

        /// <summary>Whether <paramref name="column"/> holds the row headers (the first visible column while <see cref="FirstColumnAsRowHeaders"/> is on).</summary>
        public bool IsHeaderColumn(GridColumn column)
        {
            return _firstColumnAsRowHeaders && column != null && column.Visible && column == firstVisibleColumn();
        }

        /// <summary>
        /// Whether the header of <paramref name="column"/> lies in the visible part of the view:
        /// with <paramref name="enforceMinimalVisibility"/>, at least half of it (or 10 pixels)
        /// must show; otherwise any part will do.
        /// </summary>
        public bool IsColumnVisibleOnScreen(GridColumn column, bool enforceMinimalVisibility = false)
        {
            var viewInfo = GetViewInfo() as GridViewInfo;
            if (column == null || !column.Visible || viewInfo == null)
            {
                return false;
            }
            var bounds = columnBounds(viewInfo, column);
            var visible = Rectangle.Intersect(bounds, viewInfo.ViewRects.Client);
            if (visible.Width <= 0)
            {
                return false;
            }
            return !enforceMinimalVisibility || visible.Width >= Math.Min(10, bounds.Width) || visible.Width * 2 >= bounds.Width;
        }

        /// <summary>The size the view needs to show every visible column and <paramref name="rowCount"/> rows without scrolling.</summary>
        public Size GetFitSize(int rowCount)
        {
            var viewInfo = GetViewInfo() as GridViewInfo;
            if (viewInfo == null)
            {
                return Size.Empty;
            }
            var rects = viewInfo.ViewRects;
            int border = rects.Bounds.Width - rects.Client.Width;
            int width = rects.IndicatorWidth + VisibleColumns.Cast<GridColumn>().Sum(column => column.Width) + border;
            // A row takes its height and the horizontal line under it.
            int rowHeight = Math.Max(1, viewInfo.MinRowHeight) + (ShowHorizontalLines ? 1 : 0);
            int headers = rects.Rows.Top - rects.Client.Top;
            int height = headers + Math.Max(0, rowCount) * rowHeight + (rects.Bounds.Height - rects.Client.Height);
            return new Size(width, height);
        }

        /// <summary>Holds repainting back until the matching <see cref="EndInvalidate"/>.</summary>
        public void BeginInvalidate()
        {
            _invalidateLockCount++;
        }

        /// <summary>Ends a <see cref="BeginInvalidate"/>; the last one repaints if a repaint was asked for meanwhile.</summary>
        public void EndInvalidate()
        {
            if (_invalidateLockCount == 0)
            {
                return;
            }
            _invalidateLockCount--;
            if (_invalidateLockCount == 0 && _isInvalidatePending)
            {
                _isInvalidatePending = false;
                base.Invalidate();
            }
        }

        /// <inheritdoc/>
        public override void Invalidate()
        {
            if (IsInvalidateLocked)
            {
                return;
            }
            if (_invalidateLockCount > 0)
            {
                _isInvalidatePending = true;
                return;
            }
            base.Invalidate();
        }

        /// <summary>
        /// The custom button the header (first visible cell) of <paramref name="rowHandle"/> shows,
        /// as the handlers answer; none unless the view's options show row header buttons.
        /// </summary>
        internal TableButton RequestRowHeaderCustomButton(int rowHandle)
        {
            var handler = RowHeaderCustomButtonRequest;
            if (handler == null || !OptionsView.ShowRowHeaderCustomButtons || rowHeaderCustomButtonColumn() == null)
            {
                return TableButton.None;
            }
            var args = new RowHeaderCustomButtonRequestEventArgs(rowHandle);
            handler(this, args);
            return args.Button;
        }

        /// <summary>Where the custom button sits in a row header cell.</summary>
        internal static Rectangle GetRowHeaderButtonBounds(Rectangle headerCell)
        {
            return new Rectangle(headerCell.X + 3, headerCell.Y + (headerCell.Height - ROW_HEADER_BUTTON_SIZE) / 2,
                ROW_HEADER_BUTTON_SIZE, ROW_HEADER_BUTTON_SIZE);
        }

        /// <summary>Raises <see cref="CustomDrawRow"/>.</summary>
        internal void RaiseCustomDrawRow(CustomDrawRowEventArgs e)
        {
            CustomDrawRow?.Invoke(this, e);
        }

        /// <summary>Raises <see cref="CustomDrawBandPanel"/>; false when nobody handles it.</summary>
        internal bool RaiseCustomDrawBandPanel(ThemedBandedGridViewCustomDrawArgs<BandedGridViewDrawArgs> e)
        {
            var handler = CustomDrawBandPanel;
            if (handler == null)
            {
                return false;
            }
            handler(this, e);
            return true;
        }

        /// <summary>Raises <see cref="CustomCaptionRequest"/>; false when no handler replaced the captions.</summary>
        internal bool RaiseCustomCaptionRequest(CustomCaptionRequestEventArgs e)
        {
            CustomCaptionRequest?.Invoke(this, e);
            return e.Handled;
        }

        /// <summary>Raises <see cref="CustomSortingShapeRequest"/>; the image to draw, or null for the default shape.</summary>
        internal Image RequestSortingShapeImage(CustomSortingShapeRequestEventArgs e)
        {
            CustomSortingShapeRequest?.Invoke(this, e);
            return e.Handled ? e.SortingShapeImage : null;
        }

        /// <summary>Whether the cell is drawn by the owner as text, as the <see cref="CustomDrawnCellRequest"/> handlers answer.</summary>
        internal bool IsCellCustomDrawn(int rowHandle, GridColumn column)
        {
            var handler = CustomDrawnCellRequest;
            if (handler == null || column == null)
            {
                return false;
            }
            var args = new CustomDrawnCellRequestEventArgs(new GridCell(rowHandle, column));
            handler(this, args);
            return args.IsCustomDrawn;
        }

        /// <summary>The column whose cells carry the row header buttons, or null.</summary>
        internal GridColumn RowHeaderCustomButtonColumn
        {
            get { return rowHeaderCustomButtonColumn(); }
        }

        /// <summary>The first visible column in the order the columns are shown.</summary>
        internal GridColumn firstVisibleColumn()
        {
            foreach (GridBand band in Bands.Cast<GridBand>().Where(band => band.Visible).OrderBy(band => band.VisibleIndex))
            {
                var column = GetFirstChildVisibleColumn(band);
                if (column != null)
                {
                    return column;
                }
            }
            return VisibleColumns.Cast<GridColumn>().FirstOrDefault();
        }

        private void initializeTableBehaviour()
        {
            _drawingObjects = new TableDrawingObjects(_tableStyle);
            _tableStyle.Changed += (sender, e) =>
            {
                applyTableStyle();
                Invalidate();
            };
            FocusedRowChanged += (sender, e) => raiseFocusedCellChangedIfMoved();
            MouseDown += onMouseDown;
            MouseMove += (sender, e) => continueMouseGesture(e.Location);
            MouseUp += (sender, e) => endMouseGesture(e.Location);
            KeyDown += onKeyDown;
            DoubleClick += onDoubleClick;
            ShownEditor += onShownEditor;
            initializeSelectionBehaviour();
        }

        private void applyTableStyle()
        {
            Appearance.BeginUpdate();
            try
            {
                Appearance.EvenRow.BackColor = _tableStyle.EvenRowBackColor;
                Appearance.EvenRow.ForeColor = _tableStyle.EvenRowTextColor;
                Appearance.OddRow.BackColor = _tableStyle.OddRowBackColor;
                Appearance.OddRow.ForeColor = _tableStyle.OddRowTextColor;
                Appearance.Row.ForeColor = _tableStyle.OddRowTextColor;
                Appearance.HeaderPanel.BackColor = _tableStyle.HeaderBackColor;
                Appearance.HeaderPanel.ForeColor = _tableStyle.HeaderTextColor;
                Appearance.BandPanel.BackColor = _tableStyle.HeaderBackColor;
                Appearance.BandPanel.ForeColor = _tableStyle.HeaderTextColor;
                Appearance.FocusedRow.BackColor = _tableStyle.SelectionBackColor;
                Appearance.FocusedRow.ForeColor = _tableStyle.SelectionForeColor;
                Appearance.SelectedRow.BackColor = _tableStyle.SelectionBackColor;
                Appearance.SelectedRow.ForeColor = _tableStyle.SelectionForeColor;
            }
            finally
            {
                Appearance.EndUpdate();
            }
        }

        private void raiseFocusedCellChangedIfMoved()
        {
            var column = base.FocusedColumn;
            int rowHandle = FocusedRowHandle;
            var old = _lastFocusedCell;
            if (old != null && old.RowHandle == rowHandle && old.Column == column)
            {
                return;
            }
            var current = new GridCell(rowHandle, column);
            _lastFocusedCell = current;
            FocusedCellChanged?.Invoke(this, new DataChangedEventArgs<GridCell>(old, current));
        }

        private void onMouseDown(object sender, MouseEventArgs e)
        {
            cancelMouseGesture();
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            var hit = CalcHitInfo(e.Location);
            if (hit.HitTest == BandedGridHitTest.Band && hit.Band != null)
            {
                if (AllowSelectHeadersOnClick)
                {
                    SelectedBand = hit.Band;
                }
                if (AllowSortUsingBands)
                {
                    sortByBand(hit.Band);
                }
                return;
            }
            if (hit.HitTest == BandedGridHitTest.Column && hit.Column != null)
            {
                if (AllowSelectHeadersOnClick)
                {
                    SelectedBand = null;
                    SelectedColumn = hit.Column;
                }
                return;
            }
            if (hit.HitTest == BandedGridHitTest.RowCell && hit.Column != null && hit.Column == rowHeaderCustomButtonColumn() &&
                isOnRowHeaderButton(hit.RowHandle, hit.Column, e.Location))
            {
                RowHeaderCustomButtonClicked?.Invoke(this, new RowEventArgs(hit.RowHandle));
                return;
            }
            if (hit.HitTest == BandedGridHitTest.RowCell)
            {
                SelectedBand = null;
                SelectedColumn = null;
                beginMouseGesture(hit);
            }
        }

        private void onKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape && _gesture != MouseGesture.None)
            {
                cancelMouseGesture();
                e.Handled = true;
            }
        }

        private void onShownEditor(object sender, EventArgs e)
        {
            var editor = ActiveEditor;
            if (editor != null)
            {
                UpdatingEditorProperties?.Invoke(this, new CellEditorEventArgs(FocusedRowHandle, FocusedColumn, editor));
            }
        }

        private void onDoubleClick(object sender, EventArgs e)
        {
            if (GridControl == null)
            {
                return;
            }
            var hit = CalcHitInfo(GridControl.PointToClient(Control.MousePosition));
            if (hit.HitTest != BandedGridHitTest.BandEdge || hit.Band == null)
            {
                return;
            }
            var args = new BestFitBandRequestedEventArgs(hit.Band);
            BestFitBandRequested?.Invoke(this, args);
            if (args.IsHandled)
            {
                return;
            }
            BestFitBand(hit.Band);
        }

        private void sortByBand(GridBand band)
        {
            var column = GetFirstChildVisibleColumn(band);
            if (column == null || column.OptionsColumn.AllowSort == DevExpress.Utils.DefaultBoolean.False)
            {
                return;
            }
            var order = column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            BeginUpdate();
            try
            {
                foreach (GridColumn other in Columns)
                {
                    if (other != column && other.SortOrder != ColumnSortOrder.None)
                    {
                        other.SortOrder = ColumnSortOrder.None;
                    }
                }
                column.SortOrder = order;
            }
            finally
            {
                EndUpdate();
            }
            SortedBandChanged?.Invoke(this, EventArgs.Empty);
        }

        private bool isOnRowHeaderButton(int rowHandle, GridColumn column, Point point)
        {
            var viewInfo = GetViewInfo() as GridViewInfo;
            var cell = viewInfo == null ? null : viewInfo.GetGridCellInfo(rowHandle, column);
            if (cell == null || RequestRowHeaderCustomButton(rowHandle) == TableButton.None)
            {
                return false;
            }
            return GetRowHeaderButtonBounds(cell.Bounds).Contains(point);
        }

        private static Rectangle columnBounds(GridViewInfo viewInfo, GridColumn column)
        {
            foreach (GridColumnInfoArgs info in viewInfo.ColumnsInfo)
            {
                if (info.Column == column)
                {
                    return info.Bounds;
                }
            }
            return Rectangle.Empty;
        }
    }
}
