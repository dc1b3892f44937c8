using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>
    /// The selection behaviour of the themed view: the selected band or column (a click on a
    /// header), the row headers and their selection, selecting cells and rows by program, focusing
    /// without losing the selection, and the options that limit what the mouse focuses and selects.
    /// </summary>
    public partial class ThemedBandedGridViewBase
    {
        private GridColumn _selectedColumn;
        private ShowButtonModeEnum _showButtonMode;
        private int _rowHeaderCustomButtonColumnVisibleIndex;

        /// <summary>Raised when the selected band changes, with the old and the new band.</summary>
        public event EventHandler<DataChangedEventArgs<GridBand>> SelectedBandChanged;

        /// <summary>Raised when what is selected changes: the band, the column, the rows or cells.</summary>
        public event EventHandler SelectedContextChanged;

        /// <summary>Whether the last row can be selected; when false a selection never keeps it.</summary>
        public bool AllowSelectLastRow { get; set; } = true;

        /// <summary>Whether a click of the mouse wheel focuses the cell under the mouse.</summary>
        public bool AllowFocusCellOnWheelClick { get; set; }

        /// <summary>Whether the headers of the focused cell's band and row are highlighted.</summary>
        public bool HighlightFocusedRowColumn { get; set; }

        /// <summary>The least number of band rows the band panel shows.</summary>
        public int MinBandPanelRowCount
        {
            get { return OptionsView.MinBandPanelRowCount; }
            set { OptionsView.MinBandPanelRowCount = value; }
        }

        /// <summary>
        /// The visible index of the column whose cells show the custom buttons of the row headers
        /// (<see cref="RowHeaderCustomButtonRequest"/>); -1 shows none.
        /// </summary>
        public int RowHeaderCustomButtonColumnVisibleIndex
        {
            get { return _rowHeaderCustomButtonColumnVisibleIndex; }
            set
            {
                _rowHeaderCustomButtonColumnVisibleIndex = value;
                Invalidate();
            }
        }

        /// <summary>When the editor buttons of the cells show; set on every column of the view.</summary>
        public ShowButtonModeEnum ShowButtonMode
        {
            get { return _showButtonMode; }
            set
            {
                _showButtonMode = value;
                foreach (GridColumn column in Columns)
                {
                    column.ShowButtonMode = value;
                }
                LayoutChanged();
            }
        }

        /// <summary>The column selected by a click on its header, or null.</summary>
        public GridColumn SelectedColumn
        {
            get { return _selectedColumn; }
            set
            {
                if (_selectedColumn == value)
                {
                    return;
                }
                _selectedColumn = value;
                Invalidate();
                raiseSelectedContextChanged();
            }
        }

        /// <summary>The column of the row headers (the first visible column while <see cref="FirstColumnAsRowHeaders"/> is on), or null.</summary>
        public GridColumn RowHeadersColumn
        {
            get { return _firstColumnAsRowHeaders ? FirstVisibleColumn : null; }
        }

        /// <summary>The first visible column in the order the columns are shown, or null.</summary>
        public GridColumn FirstVisibleColumn
        {
            get { return firstVisibleColumn(); }
        }

        /// <summary>Whether an in-place editor is open and has the keyboard focus.</summary>
        public bool IsActiveEditorFocused
        {
            get { return ActiveEditor != null && ActiveEditor.ContainsFocus; }
        }

        /// <summary>Whether the view takes the keys itself now (editing or dragging), so its owner must not act on them.</summary>
        public bool AreSubscribersNotAllowedToHandleKeyDown
        {
            get { return IsActiveEditorFocused || IsDraggingGridObject; }
        }

        /// <summary>Whether the header cell of <paramref name="rowHandle"/> is selected (the whole row, without row headers).</summary>
        public bool IsRowHeaderSelected(int rowHandle)
        {
            var headers = RowHeadersColumn;
            if (headers != null && OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect)
            {
                return IsCellSelected(rowHandle, headers);
            }
            return IsRowSelected(rowHandle);
        }

        /// <summary>Whether the cell is selected while the header of its row is not.</summary>
        public bool IsCellSelectedAndRowHeaderDeselected(int rowHandle, GridColumn column)
        {
            return IsCellSelected(rowHandle, column) && !IsRowHeaderSelected(rowHandle);
        }

        /// <summary>Whether the focused cell lies under <paramref name="band"/> (in it or in one of its child bands).</summary>
        public bool ContainsFocusedCell(GridBand band)
        {
            var column = FocusedColumn as BandedGridColumn;
            for (var owner = column == null ? null : column.OwnerBand; owner != null; owner = owner.ParentBand)
            {
                if (owner == band)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Whether the cells of <paramref name="column"/> show the custom buttons of the row headers.</summary>
        public bool CanHaveRowHeaderCustomButton(GridColumn column)
        {
            return column != null && column == rowHeaderCustomButtonColumn();
        }

        /// <summary>The custom button the header of <paramref name="rowHandle"/> shows, as the handlers answer.</summary>
        public TableButton GetRowHeaderCustomButton(int rowHandle)
        {
            return RequestRowHeaderCustomButton(rowHandle);
        }

        /// <summary>The appearance of the header cell of <paramref name="rowHandle"/>: selected or not.</summary>
        public AppearanceObject GetRowHeaderAppearance(int rowHandle)
        {
            return IsRowHeaderSelected(rowHandle) ? PaintAppearance.RowHeaderSelected : PaintAppearance.RowHeader;
        }

        /// <summary>Copies the appearance the cells of <paramref name="rowHandle"/> are painted with (even or odd row) into <paramref name="target"/>.</summary>
        public void AssignRowInfoApperance(int rowHandle, AppearanceObject target)
        {
            bool isEvenRow = rowHandle % 2 == 1;
            target.Assign(isEvenRow ? PaintAppearance.EvenRow : PaintAppearance.OddRow);
        }

        /// <summary>Focuses <paramref name="column"/> and selects the band it is in; false when the column is not shown.</summary>
        public bool FocusAndSelectOwnerBand(GridColumn column)
        {
            var banded = column as BandedGridColumn;
            if (banded == null || !banded.Visible || banded.OwnerBand == null)
            {
                return false;
            }
            FocusedColumn = column;
            SelectedBand = banded.OwnerBand;
            return true;
        }

        /// <summary>Focuses <paramref name="column"/> in the focused row and keeps the selection; false when it cannot take the focus.</summary>
        public bool FocusColumnWithoutSelectionReset(GridColumn column)
        {
            if (column == null || !column.Visible || !column.OptionsColumn.AllowFocus)
            {
                return false;
            }
            // Moving the focus leaves the selected rows and cells as they are.
            FocusedColumn = column;
            return FocusedColumn == column;
        }

        /// <summary>Selects the given cells (nulls are skipped) instead of the current selection and focuses the first; false when none is valid.</summary>
        public bool SelectMultipleCells(GridCell[] cells)
        {
            var valid = (cells ?? new GridCell[0]).Where(cell => cell != null && cell.Column != null && IsValidRowHandle(cell.RowHandle)).ToList();
            if (valid.Count == 0)
            {
                return false;
            }
            BeginSelection();
            try
            {
                ClearSelection();
                focusCellKeepingSelection(valid[0].RowHandle, valid[0].Column);
                foreach (var cell in valid)
                {
                    SelectCell(cell.RowHandle, cell.Column);
                }
            }
            finally
            {
                EndSelection();
            }
            return true;
        }

        /// <summary>Selects the rows of the given data source indexes (unknown ones are skipped) and focuses the first; false when none is shown.</summary>
        public bool SelectMultipleRowsByDataSourceIndex(int[] dataSourceIndexes)
        {
            var handles = (dataSourceIndexes ?? new int[0]).Where(index => index >= 0).Select(GetRowHandle)
                .Where(IsValidRowHandle).Distinct().ToList();
            if (handles.Count == 0)
            {
                return false;
            }
            BeginSelection();
            try
            {
                ClearSelection();
                focusCellKeepingSelection(handles[0], FocusedColumn);
                foreach (int handle in handles)
                {
                    selectRowOrHeader(handle);
                }
            }
            finally
            {
                EndSelection();
            }
            return true;
        }

        /// <summary>Repaints the selected rows.</summary>
        public void InvalidateSelectedRows()
        {
            foreach (int rowHandle in GetSelectedRows())
            {
                InvalidateRow(rowHandle);
            }
        }

        /// <summary>Lays the rows out again at the next paint, as after a vertical scroll.</summary>
        public void MarkTopRowIndexAsDirty()
        {
            var viewInfo = GetViewInfo() as ThemedBandedGridViewInfo;
            if (viewInfo != null)
            {
                viewInfo.MarkTopRowIndexAsDirty();
            }
        }

        /// <summary>Applies the table style again and repaints with the current appearances.</summary>
        public void RefreshAppearance()
        {
            applyTableStyle();
            LayoutChanged();
        }

        /// <summary>Sorts the rows by <paramref name="column"/> alone, in <paramref name="sortOrder"/>.</summary>
        public void SortColumn(GridColumn column, ColumnSortOrder sortOrder)
        {
            if (column == null)
            {
                return;
            }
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
                column.SortOrder = sortOrder;
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>Fits the visible columns of <paramref name="band"/> to their content.</summary>
        public void BestFitBand(GridBand band)
        {
            if (band == null)
            {
                return;
            }
            BeginUpdate();
            try
            {
                foreach (var column in allColumns(band).Where(column => column.Visible))
                {
                    column.BestFit();
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Scrolls sideways so that <paramref name="column"/> shows: at the left or the right edge
        /// as <paramref name="alignment"/> says (centred for Center). Nothing moves when it shows
        /// already (at least half of it with <paramref name="enforceMinimalVisibility"/>).
        /// </summary>
        public void MakeColumnVisibleOnScreen(GridColumn column, bool enforceMinimalVisibility, HorizontalAlignment alignment)
        {
            var viewInfo = GetViewInfo() as GridViewInfo;
            if (column == null || !column.Visible || viewInfo == null || IsColumnVisibleOnScreen(column, !enforceMinimalVisibility))
            {
                return;
            }
            var bounds = columnBounds(viewInfo, column);
            var client = viewInfo.ViewRects.Client;
            int left = viewInfo.ViewRects.FixedLeft.IsEmpty ? client.Left + viewInfo.ViewRects.IndicatorWidth : viewInfo.ViewRects.FixedLeft.Right;
            int shift;
            switch (alignment)
            {
                case HorizontalAlignment.Right:
                    shift = bounds.Right - client.Right;
                    break;
                case HorizontalAlignment.Center:
                    shift = (bounds.Left + bounds.Right) / 2 - (left + client.Right) / 2;
                    break;
                default:
                    shift = bounds.Left - left;
                    break;
            }
            LeftCoord = Math.Max(0, LeftCoord + shift);
        }

        /// <summary>Raises <see cref="SelectedContextChanged"/>.</summary>
        private void raiseSelectedContextChanged()
        {
            SelectedContextChanged?.Invoke(this, EventArgs.Empty);
        }

        private void initializeSelectionBehaviour()
        {
            _showButtonMode = ShowButtonModeEnum.Default;
            SelectionChanged += onSelectionChanged;
        }

        private void onSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!AllowSelectLastRow && RowCount > 0)
            {
                int lastRow = GetVisibleRowHandle(RowCount - 1);
                if (IsRowSelected(lastRow) && IsMultiSelect)
                {
                    if (OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect)
                    {
                        foreach (GridColumn column in VisibleColumns)
                        {
                            UnselectCell(lastRow, column);
                        }
                    }
                    else
                    {
                        UnselectRow(lastRow);
                    }
                    return;
                }
            }
            raiseSelectedContextChanged();
        }

        private void selectRowOrHeader(int rowHandle)
        {
            var headers = RowHeadersColumn;
            if (headers != null && OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect)
            {
                SelectCell(rowHandle, headers);
            }
            else
            {
                SelectRow(rowHandle);
            }
        }

        private void focusCellKeepingSelection(int rowHandle, GridColumn column)
        {
            if (column != null)
            {
                FocusedColumn = column;
            }
            FocusedRowHandle = rowHandle;
        }

        private GridColumn rowHeaderCustomButtonColumn()
        {
            if (_rowHeaderCustomButtonColumnVisibleIndex < 0)
            {
                return null;
            }
            if (_rowHeaderCustomButtonColumnVisibleIndex == 0)
            {
                return firstVisibleColumn();
            }
            var columns = visibleColumnsInOrder();
            return _rowHeaderCustomButtonColumnVisibleIndex < columns.Count ? columns[_rowHeaderCustomButtonColumnVisibleIndex] : null;
        }

        private List<GridColumn> visibleColumnsInOrder()
        {
            var result = new List<GridColumn>();
            foreach (GridBand band in Bands.Cast<GridBand>().Where(band => band.Visible).OrderBy(band => band.VisibleIndex))
            {
                result.AddRange(visibleColumns(band));
            }
            return result;
        }

        private static IEnumerable<GridColumn> visibleColumns(GridBand band)
        {
            if (!band.HasChildren)
            {
                return band.Columns.Cast<BandedGridColumn>().Where(column => column.Visible).OrderBy(column => column.VisibleIndex).Cast<GridColumn>();
            }
            return band.Children.Cast<GridBand>().Where(child => child.Visible).OrderBy(child => child.VisibleIndex).SelectMany(visibleColumns);
        }

        private static IEnumerable<BandedGridColumn> allColumns(GridBand band)
        {
            return band.Columns.Cast<BandedGridColumn>().Concat(band.Children.Cast<GridBand>().SelectMany(allColumns));
        }
    }
}
