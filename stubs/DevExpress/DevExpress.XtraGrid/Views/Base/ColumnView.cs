// Stands in for the DevExpress grid: a view of columns over the rows of a data source, with row handles, focus, selection, sorting and in-place editing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>
    /// A view of columns over the rows of the grid's data source. A row handle is a row's
    /// position in the view: the rows of the data source that pass the filter, in the sort
    /// order of <see cref="SortInfo"/>. The data source row index is the row's position in the
    /// data source. Values come from the data source by field name, or for an unbound column
    /// from <see cref="CustomUnboundColumnData"/>.
    /// </summary>
    public abstract class ColumnView : BaseView
    {
        private readonly GridColumnCollection _columns;
        private readonly List<GridColumn> _shownColumns = new List<GridColumn>();
        private readonly List<int> _rows = new List<int>();
        private readonly Dictionary<int, int> _handleByListIndex = new Dictionary<int, int>();
        private readonly HashSet<int> _selectedRows = new HashSet<int>();
        private readonly HashSet<KeyValuePair<int, GridColumn>> _selectedCells = new HashSet<KeyValuePair<int, GridColumn>>();
        private readonly Dictionary<string, PropertyDescriptor> _propertyCache = new Dictionary<string, PropertyDescriptor>();
        private object _dataSource;
        private IList _list;
        private IBindingList _bindingList;
        private bool _dataDirty = true;
        private bool _buildingData;
        private int _dataUpdateCount;
        private int _selectionLockCount;
        private bool _selectionChangedWhileLocked;
        private int _focusedRowHandle = GridControl.InvalidRowHandle;
        private GridColumn _focusedColumn;
        private BaseEdit _activeEditor;
        private int _editingRowHandle = GridControl.InvalidRowHandle;
        private GridColumn _editingColumn;
        private bool _closingEditor;
        private RepositoryItemTextEdit _defaultTextItem;
        private RepositoryItemCheckEdit _defaultCheckItem;

        /// <summary>Creates a view without columns.</summary>
        protected ColumnView()
        {
            _columns = CreateColumnCollection();
            SortInfo = new GridColumnSortInfoCollection(this);
        }

        /// <summary>Raised when the focused row changes.</summary>
        public event FocusedRowChangedEventHandler FocusedRowChanged;

        /// <summary>Raised to let a handler replace the text shown in a cell.</summary>
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;

        /// <summary>Raised to get or set the value of an unbound column's cell.</summary>
        public event CustomColumnDataEventHandler CustomUnboundColumnData;

        /// <summary>Raised to compare two rows of a column whose sort mode is Custom.</summary>
        public event CustomColumnSortEventHandler CustomColumnSort;

        /// <summary>Raised before the in-place editor opens; a handler may cancel it.</summary>
        public event CancelEventHandler ShowingEditor;

        /// <summary>Raised after the in-place editor opened.</summary>
        public event EventHandler ShownEditor;

        /// <summary>Raised after the in-place editor closed.</summary>
        public event EventHandler HiddenEditor;

        /// <summary>Raised before the in-place editor's value is written to the cell; a handler may refuse or replace it.</summary>
        public event BaseContainerValidateEditorEventHandler ValidatingEditor;

        /// <summary>Raised when the selected rows or cells change.</summary>
        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>Raised after the rows were sorted again.</summary>
        public event EventHandler EndSorting;

        /// <summary>The columns.</summary>
        public GridColumnCollection Columns => _columns;

        /// <summary>The focused column.</summary>
        public virtual GridColumn FocusedColumn
        {
            get => _focusedColumn;
            set
            {
                if (_focusedColumn == value)
                    return;
                if (value != null && value.ColumnView != this)
                    return;
                CloseEditor();
                _focusedColumn = value;
                OnFocusedCellChanged();
            }
        }

        /// <summary>The focused row's handle, or <see cref="GridControl.InvalidRowHandle"/> when no row has the focus.</summary>
        public virtual int FocusedRowHandle
        {
            get
            {
                EnsureData();
                return _focusedRowHandle;
            }
            set
            {
                EnsureData();
                SetFocusedRowHandleCore(value);
            }
        }

        /// <summary>What the find panel allows.</summary>
        public ColumnViewOptionsFind OptionsFind { get; } = new ColumnViewOptionsFind();

        /// <summary>The sorting: the columns the rows are sorted by and their directions.</summary>
        public GridColumnSortInfoCollection SortInfo { get; }

        /// <summary>The appearances applied to the cells or rows whose values meet a condition.</summary>
        public StyleFormatConditionCollection FormatConditions { get; } = new StyleFormatConditionCollection();

        /// <summary>The open in-place editor, or null.</summary>
        public BaseEdit ActiveEditor => _activeEditor;

        /// <summary>Whether an in-place editor is open.</summary>
        public bool IsEditing => _activeEditor != null;

        /// <summary>The number of rows shown.</summary>
        public int RowCount
        {
            get
            {
                EnsureData();
                return _rows.Count;
            }
        }

        /// <summary>The number of data rows shown.</summary>
        public int DataRowCount => RowCount;

        /// <summary>The columns the rows are sorted by, in order.</summary>
        public GridColumnReadOnlyCollection SortedColumns => new GridColumnReadOnlyCollection(SortInfo.Select(info => info.Column).ToList());

        /// <summary>The shown columns, in the order they show.</summary>
        public GridColumnReadOnlyCollection VisibleColumns => new GridColumnReadOnlyCollection(GetVisibleColumnsCore());

        /// <summary>The number of selected rows.</summary>
        public int SelectedRowsCount => GetSelectedRows().Length;

        /// <summary>The handles of the selected rows, in order (see <see cref="GetSelectedRows"/>).</summary>
        public IList<int> SelectedRows => GetSelectedRows();

        /// <summary>Whether more than one row or cell can be selected.</summary>
        public bool IsMultiSelect => IsMultiSelectCore;

        /// <summary>Whether the focused row is the last row.</summary>
        public bool IsLastRow => RowCount > 0 && FocusedRowHandle == RowCount - 1;

        /// <summary>Whether the view shows no row.</summary>
        public bool IsEmpty => RowCount == 0;

        /// <summary>The rows of the data source, as the view reads them.</summary>
        internal IList ListSource
        {
            get
            {
                EnsureList();
                return _list;
            }
        }

        /// <summary>The number of rows of the data source.</summary>
        internal int ListSourceRowCount => ListSource?.Count ?? 0;

        /// <summary>Whether cells may be edited at all.</summary>
        internal virtual bool AllowEditing => true;

        /// <summary>Whether several rows or cells may be selected.</summary>
        internal virtual bool IsMultiSelectCore => false;

        /// <summary>Whether the selection is of cells rather than rows.</summary>
        internal virtual bool IsCellSelectCore => false;

        /// <summary>Whether columns are made from the data source's fields when the view has none.</summary>
        internal virtual bool AutoPopulateColumnsCore => false;

        /// <summary>The row handle and column of the open editor.</summary>
        internal int EditingRowHandle => _editingRowHandle;

        internal GridColumn EditingColumn => _editingColumn;

        /// <summary>The row of a row handle: a DataRowView for a DataTable, the list item otherwise; null for an invalid handle.</summary>
        public object GetRow(int rowHandle)
        {
            int listIndex = GetDataSourceRowIndex(rowHandle);
            return listIndex >= 0 ? ListSource[listIndex] : null;
        }

        /// <summary>The focused row.</summary>
        public object GetFocusedRow()
        {
            return GetRow(FocusedRowHandle);
        }

        /// <summary>The DataRow of a row handle when the data source is a DataTable or DataView; null otherwise.</summary>
        public DataRow GetDataRow(int rowHandle)
        {
            return (GetRow(rowHandle) as DataRowView)?.Row;
        }

        /// <summary>The value of a cell.</summary>
        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            int listIndex = GetDataSourceRowIndex(rowHandle);
            return listIndex >= 0 && column != null ? GetListSourceRowCellValue(listIndex, column) : null;
        }

        /// <summary>The value of a cell of the column bound to a field, or of the field itself when no column shows it.</summary>
        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            GridColumn column = _columns.ColumnByFieldName(fieldName);
            if (column != null)
                return GetRowCellValue(rowHandle, column);
            int listIndex = GetDataSourceRowIndex(rowHandle);
            return listIndex >= 0 ? GetFieldValue(ListSource[listIndex], fieldName) : null;
        }

        /// <summary>Writes the value of a cell to the data source, or hands it to <see cref="CustomUnboundColumnData"/> for an unbound column.</summary>
        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            int listIndex = GetDataSourceRowIndex(rowHandle);
            if (listIndex < 0 || column == null)
                return;
            SetListSourceRowCellValue(listIndex, column, value);
        }

        /// <summary>Writes the value of a cell of the column bound to a field.</summary>
        public void SetRowCellValue(int rowHandle, string fieldName, object value)
        {
            GridColumn column = _columns.ColumnByFieldName(fieldName);
            if (column != null)
            {
                SetRowCellValue(rowHandle, column, value);
                return;
            }
            int listIndex = GetDataSourceRowIndex(rowHandle);
            if (listIndex >= 0)
            {
                setFieldValue(ListSource[listIndex], fieldName, value);
                onValueChanged();
            }
        }

        /// <summary>The text a cell shows: the formatted value, as <see cref="CustomColumnDisplayText"/> may replace it.</summary>
        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            return GetDisplayText(rowHandle, column, GetRowCellValue(rowHandle, column));
        }

        /// <summary>The value of a cell of the focused row.</summary>
        public object GetFocusedRowCellValue(GridColumn column)
        {
            return GetRowCellValue(FocusedRowHandle, column);
        }

        /// <summary>Writes the value of a cell of the focused row.</summary>
        public void SetFocusedRowCellValue(GridColumn column, object value)
        {
            SetRowCellValue(FocusedRowHandle, column, value);
        }

        /// <summary>The data source row index of a row handle, or <see cref="GridControl.InvalidRowHandle"/>.</summary>
        public int GetDataSourceRowIndex(int rowHandle)
        {
            return IsValidRowHandle(rowHandle) ? _rows[rowHandle] : GridControl.InvalidRowHandle;
        }

        /// <summary>The data source row index of the focused row.</summary>
        public int GetFocusedDataSourceRowIndex()
        {
            return GetDataSourceRowIndex(FocusedRowHandle);
        }

        /// <summary>The row handle of a data source row, or <see cref="GridControl.InvalidRowHandle"/> when the row is not shown.</summary>
        public int GetRowHandle(int dataSourceIndex)
        {
            EnsureData();
            return _handleByListIndex.TryGetValue(dataSourceIndex, out int handle) ? handle : GridControl.InvalidRowHandle;
        }

        /// <summary>The row handle shown at a position from the top.</summary>
        public int GetVisibleRowHandle(int visibleIndex)
        {
            return IsValidRowHandle(visibleIndex) ? visibleIndex : GridControl.InvalidRowHandle;
        }

        /// <summary>The position from the top of a row handle, or -1.</summary>
        public int GetVisibleIndex(int rowHandle)
        {
            return IsValidRowHandle(rowHandle) ? rowHandle : -1;
        }

        /// <summary>Whether a handle is the handle of a data row.</summary>
        public bool IsDataRow(int rowHandle)
        {
            return IsValidRowHandle(rowHandle);
        }

        /// <inheritdoc />
        public override bool IsValidRowHandle(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < RowCount;
        }

        /// <inheritdoc />
        public override int GetNextVisibleRow(int rowHandle)
        {
            int next = rowHandle + 1;
            return IsValidRowHandle(next) ? next : GridControl.InvalidRowHandle;
        }

        /// <summary>The first row handle from a row handle on whose cell of a column equals a value, or <see cref="GridControl.InvalidRowHandle"/>.</summary>
        public int LocateByValue(int startRowHandle, GridColumn column, object value)
        {
            for (int handle = Math.Max(0, startRowHandle); handle < RowCount; handle++)
            {
                if (Equals(GetRowCellValue(handle, column), value))
                    return handle;
            }
            return GridControl.InvalidRowHandle;
        }

        /// <summary>The handles of the selected rows, in order; with cell selection, the rows with a selected cell.</summary>
        public int[] GetSelectedRows()
        {
            EnsureData();
            if (!IsMultiSelectCore)
                return IsValidRowHandle(_focusedRowHandle) ? new[] { _focusedRowHandle } : new int[0];
            IEnumerable<int> listIndices = IsCellSelectCore ? _selectedCells.Select(cell => cell.Key).Distinct() : _selectedRows;
            return listIndices.Select(GetRowHandle).Where(IsValidRowHandle).OrderBy(handle => handle).ToArray();
        }

        /// <summary>Whether a row is selected; with cell selection, whether a cell of it is.</summary>
        public bool IsRowSelected(int rowHandle)
        {
            if (!IsValidRowHandle(rowHandle))
                return false;
            if (!IsMultiSelectCore)
                return rowHandle == FocusedRowHandle;
            int listIndex = _rows[rowHandle];
            return IsCellSelectCore ? _selectedCells.Any(cell => cell.Key == listIndex) : _selectedRows.Contains(listIndex);
        }

        /// <summary>Selects a row; with cell selection, its shown cells.</summary>
        public void SelectRow(int rowHandle)
        {
            if (!IsValidRowHandle(rowHandle) || !IsMultiSelectCore)
                return;
            int listIndex = _rows[rowHandle];
            bool changed;
            if (IsCellSelectCore)
            {
                changed = false;
                foreach (GridColumn column in GetVisibleColumnsCore())
                    changed |= _selectedCells.Add(new KeyValuePair<int, GridColumn>(listIndex, column));
            }
            else
            {
                changed = _selectedRows.Add(listIndex);
            }
            if (changed)
                OnSelectionChanged(CollectionChangeAction.Add, rowHandle);
        }

        /// <summary>Removes a row and its cells from the selection.</summary>
        public void UnselectRow(int rowHandle)
        {
            if (!IsValidRowHandle(rowHandle))
                return;
            int listIndex = _rows[rowHandle];
            bool changed = _selectedRows.Remove(listIndex);
            changed |= _selectedCells.RemoveWhere(cell => cell.Key == listIndex) > 0;
            if (changed)
                OnSelectionChanged(CollectionChangeAction.Remove, rowHandle);
        }

        /// <summary>Selects every row, or every shown cell.</summary>
        public virtual void SelectAll()
        {
            if (!IsMultiSelectCore)
                return;
            BeginSelection();
            try
            {
                for (int handle = 0; handle < RowCount; handle++)
                    SelectRow(handle);
            }
            finally
            {
                EndSelection();
            }
        }

        /// <summary>Clears the selection.</summary>
        public virtual void ClearSelection()
        {
            if (_selectedRows.Count == 0 && _selectedCells.Count == 0)
                return;
            _selectedRows.Clear();
            _selectedCells.Clear();
            OnSelectionChanged(CollectionChangeAction.Refresh, GridControl.InvalidRowHandle);
        }

        /// <summary>Holds back <see cref="SelectionChanged"/> until <see cref="EndSelection"/>.</summary>
        public void BeginSelection()
        {
            _selectionLockCount++;
        }

        /// <summary>Ends a <see cref="BeginSelection"/>; the last one raises one <see cref="SelectionChanged"/> if the selection changed.</summary>
        public void EndSelection()
        {
            if (_selectionLockCount > 0 && --_selectionLockCount == 0 && _selectionChangedWhileLocked)
            {
                _selectionChangedWhileLocked = false;
                OnSelectionChanged(CollectionChangeAction.Refresh, GridControl.InvalidRowHandle);
            }
        }

        /// <summary>Holds back re-reading and sorting the rows until <see cref="EndDataUpdate"/>.</summary>
        public void BeginDataUpdate()
        {
            _dataUpdateCount++;
        }

        /// <summary>Ends a <see cref="BeginDataUpdate"/>; the last one re-reads and sorts the rows.</summary>
        public void EndDataUpdate()
        {
            if (_dataUpdateCount > 0 && --_dataUpdateCount == 0)
                RefreshData();
        }

        /// <summary>
        /// Ends a <see cref="BaseView.BeginUpdate"/>; the last one also reads the rows of the data
        /// source again, so a list refilled in between is shown.
        /// </summary>
        public override void EndUpdate()
        {
            base.EndUpdate();
            if (!IsLockUpdate)
                RefreshData();
        }

        /// <summary>Re-reads, filters and sorts the rows of the data source and repaints.</summary>
        public void RefreshData()
        {
            _dataDirty = true;
            if (_bindingList == null)
                _list = null;
            LayoutChanged();
        }

        /// <summary>Removes the sorting.</summary>
        public void ClearSorting()
        {
            SortInfo.Clear();
        }

        /// <summary>Opens the in-place editor on the focused cell, unless the column or a ShowingEditor handler forbids it.</summary>
        public virtual void ShowEditor()
        {
            if (IsEditing || GridControl == null)
                return;
            int rowHandle = FocusedRowHandle;
            GridColumn column = FocusedColumn;
            if (!IsValidRowHandle(rowHandle) || column == null || !CanEditColumn(column))
                return;
            var cancel = new CancelEventArgs();
            ShowingEditor?.Invoke(this, cancel);
            if (cancel.Cancel)
                return;
            MakeCellVisibleCore(rowHandle, column);
            Rectangle bounds = GetEditorBounds(rowHandle, column);
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            RepositoryItem item = GetRowCellRepositoryItem(rowHandle, column, true);
            BaseEdit editor = item.CreateEditor();
            editor.Properties.AutoHeight = false;
            if (column.OptionsColumn.ReadOnly)
                editor.Properties.ReadOnly = true;
            editor.EditValue = GetRowCellValue(rowHandle, column);
            editor.Bounds = bounds;
            editor.KeyDown += onEditorKeyDown;
            editor.KeyPress += onEditorKeyPress;
            editor.Leave += onEditorLeave;
            _editingRowHandle = rowHandle;
            _editingColumn = column;
            _activeEditor = editor;
            GridControl.Controls.Add(editor);
            editor.BringToFront();
            editor.Focus();
            (editor as TextEdit)?.SelectAll();
            ShownEditor?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Closes the in-place editor without keeping its value.</summary>
        public virtual void HideEditor()
        {
            BaseEdit editor = _activeEditor;
            if (editor == null || _closingEditor)
                return;
            _closingEditor = true;
            try
            {
                bool hadFocus = editor.ContainsFocus;
                _activeEditor = null;
                _editingRowHandle = GridControl.InvalidRowHandle;
                _editingColumn = null;
                editor.KeyDown -= onEditorKeyDown;
                editor.KeyPress -= onEditorKeyPress;
                editor.Leave -= onEditorLeave;
                GridControl?.Controls.Remove(editor);
                editor.Dispose();
                if (hadFocus && GridControl != null && !GridControl.IsDisposed)
                    GridControl.Focus();
            }
            finally
            {
                _closingEditor = false;
            }
            HiddenEditor?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }

        /// <summary>Writes the in-place editor's value to the cell, if the ValidatingEditor handlers accept it, and closes the editor.</summary>
        public virtual void CloseEditor()
        {
            if (!IsEditing || _closingEditor)
                return;
            if (PostEditor())
                HideEditor();
        }

        /// <summary>Drops the changes of the current row that are not yet in the data source.</summary>
        public void CancelUpdateCurrentRow()
        {
            (GetFocusedRow() as IEditableObject)?.CancelEdit();
        }

        /// <summary>Focuses the last row.</summary>
        public void MoveLast()
        {
            if (RowCount > 0)
                FocusedRowHandle = RowCount - 1;
        }

        /// <summary>Makes the columns of the view's kind.</summary>
        internal virtual GridColumnCollection CreateColumnCollection()
        {
            return new GridColumnCollection(this);
        }

        /// <summary>Makes a column of the view's kind.</summary>
        internal virtual GridColumn CreateColumn()
        {
            return new GridColumn();
        }

        /// <summary>The shown columns in the order they show.</summary>
        internal virtual List<GridColumn> GetVisibleColumnsCore()
        {
            return new List<GridColumn>(_shownColumns);
        }

        /// <summary>Puts the kept order of the shown columns in the order they show, so that a new position counts among the shown ones.</summary>
        internal virtual void NormalizeShownColumns()
        {
        }

        /// <summary>The shown columns in the order the view keeps them, before any grouping into bands.</summary>
        internal List<GridColumn> ShownColumns => _shownColumns;

        /// <summary>The editor settings of a cell: the column's, or a text editor (a check editor for a boolean field).</summary>
        internal virtual RepositoryItem GetRowCellRepositoryItem(int rowHandle, GridColumn column, bool forEditing)
        {
            if (column.ColumnEdit != null)
                return column.ColumnEdit;
            if (GetColumnType(column) == typeof(bool))
                return _defaultCheckItem ?? (_defaultCheckItem = new RepositoryItemCheckEdit());
            return _defaultTextItem ?? (_defaultTextItem = new RepositoryItemTextEdit());
        }

        /// <summary>Where the in-place editor of a cell goes, in grid coordinates; empty when the cell is not shown.</summary>
        internal abstract Rectangle GetEditorBounds(int rowHandle, GridColumn column);

        /// <summary>Scrolls a cell into view.</summary>
        internal virtual void MakeCellVisibleCore(int rowHandle, GridColumn column)
        {
        }

        /// <summary>Whether the cells of a column may be edited.</summary>
        internal bool CanEditColumn(GridColumn column)
        {
            return AllowEditing && column.OptionsColumn.AllowEdit;
        }

        /// <summary>The value of a cell of a data source row.</summary>
        internal object GetListSourceRowCellValue(int listIndex, GridColumn column)
        {
            if (!column.IsBound)
            {
                var args = new CustomColumnDataEventArgs(column, listIndex, null, true);
                CustomUnboundColumnData?.Invoke(this, args);
                return args.Value;
            }
            IList list = ListSource;
            if (list == null || listIndex < 0 || listIndex >= list.Count)
                return null;
            return GetFieldValue(list[listIndex], column.FieldName);
        }

        /// <summary>Writes the value of a cell of a data source row.</summary>
        internal void SetListSourceRowCellValue(int listIndex, GridColumn column, object value)
        {
            if (!column.IsBound)
            {
                CustomUnboundColumnData?.Invoke(this, new CustomColumnDataEventArgs(column, listIndex, value, false));
            }
            else
            {
                IList list = ListSource;
                if (list == null || listIndex < 0 || listIndex >= list.Count)
                    return;
                setFieldValue(list[listIndex], column.FieldName, value);
            }
            onValueChanged();
        }

        /// <summary>The text shown for a value of a cell.</summary>
        internal string GetDisplayText(int rowHandle, GridColumn column, object value)
        {
            string text;
            if (column.DisplayFormat.FormatType != FormatType.None && !string.IsNullOrEmpty(column.DisplayFormat.FormatString))
                text = column.DisplayFormat.GetDisplayText(value);
            else
                text = GetRowCellRepositoryItem(rowHandle, column, false).GetDisplayText(value);
            if (CustomColumnDisplayText != null)
            {
                var args = new CustomColumnDisplayTextEventArgs(rowHandle, column, value, text);
                CustomColumnDisplayText(this, args);
                text = args.DisplayText;
            }
            return text ?? string.Empty;
        }

        /// <summary>The type of a column's values, when the data source tells it.</summary>
        internal Type GetColumnType(GridColumn column)
        {
            if (!column.IsBound)
                return null;
            var view = ListSource as DataView;
            if (view != null)
                return view.Table.Columns.Contains(column.FieldName) ? view.Table.Columns[column.FieldName].DataType : null;
            IList list = ListSource;
            if (list == null || list.Count == 0 || list[0] == null)
                return null;
            return findProperty(list[0], column.FieldName)?.PropertyType;
        }

        /// <summary>The width that shows a column's header and its widest cell.</summary>
        internal virtual int CalcColumnBestWidth(GridColumn column)
        {
            using (var bitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                Font font = GetCellFont(column);
                int width = BestFitIncludesHeader ? TextRenderer.MeasureText(g, column.HeaderText, font).Width + 20 : 0;
                for (int handle = 0; handle < RowCount; handle++)
                {
                    string text = GetRowCellDisplayText(handle, column);
                    RepositoryItem item = GetRowCellRepositoryItem(handle, column, false);
                    width = Math.Max(width, item.CalcBestFitWidth(g, GetRowCellValue(handle, column), text, font));
                }
                width = Math.Max(width, column.MinWidth);
                return column.MaxWidth > 0 ? Math.Min(width, column.MaxWidth) : width;
            }
        }

        /// <summary>Whether the best width of a column fits its header too.</summary>
        internal virtual bool BestFitIncludesHeader => true;

        /// <summary>The font cells of a column are measured with.</summary>
        internal virtual Font GetCellFont(GridColumn column)
        {
            return column.AppearanceCell.GetFont();
        }

        internal void OnColumnAdded(GridColumn column)
        {
            column.ColumnView = this;
            if (column.PendingVisibleIndex >= 0)
                insertShown(column, column.PendingVisibleIndex);
            else if (column.PendingVisible)
                insertShown(column, _shownColumns.Count);
            if (column.PendingSortOrder != ColumnSortOrder.None && SortInfo[column] == null)
                SortInfo.Add(new GridColumnSortInfo(column, column.PendingSortOrder));
            OnColumnsChanged();
        }

        internal void OnColumnRemoved(GridColumn column)
        {
            _shownColumns.Remove(column);
            GridColumnSortInfo sortInfo = SortInfo[column];
            if (sortInfo != null)
                SortInfo.Remove(sortInfo);
            _selectedCells.RemoveWhere(cell => cell.Value == column);
            if (_focusedColumn == column)
                _focusedColumn = null;
            if (_editingColumn == column)
                HideEditor();
            OnColumnRemovedCore(column);
            column.ColumnView = null;
            OnColumnsChanged();
        }

        /// <summary>Lets the view's kind forget a removed column.</summary>
        internal virtual void OnColumnRemovedCore(GridColumn column)
        {
        }

        /// <summary>Lays out again after columns came or went.</summary>
        internal virtual void OnColumnsChanged()
        {
            _propertyCache.Clear();
            if (_dataSource != null && hasUnboundOrSortedColumns())
                _dataDirty = true;
            LayoutChanged();
            RaiseLayout();
        }

        internal bool IsColumnShown(GridColumn column)
        {
            return _shownColumns.Contains(column);
        }

        internal int GetColumnVisibleIndex(GridColumn column)
        {
            return GetVisibleColumnsCore().IndexOf(column);
        }

        internal void SetColumnVisible(GridColumn column, bool visible)
        {
            if (visible == _shownColumns.Contains(column))
                return;
            if (visible)
                _shownColumns.Add(column);
            else
                _shownColumns.Remove(column);
            if (!visible && _focusedColumn == column)
                _focusedColumn = null;
            OnColumnsChanged();
        }

        internal void SetColumnVisibleIndex(GridColumn column, int visibleIndex)
        {
            NormalizeShownColumns();
            _shownColumns.Remove(column);
            if (visibleIndex >= 0)
                insertShown(column, visibleIndex);
            else if (_focusedColumn == column)
                _focusedColumn = null;
            OnColumnsChanged();
        }

        internal virtual void OnColumnWidthChanged(GridColumn column)
        {
            LayoutChanged();
            RaiseLayout();
        }

        internal void OnColumnBindingChanged(GridColumn column)
        {
            _propertyCache.Clear();
            _columns.Renumber();
            RefreshData();
        }

        internal ColumnSortOrder GetColumnSortOrder(GridColumn column)
        {
            return SortInfo[column]?.SortOrder ?? ColumnSortOrder.None;
        }

        internal void SetColumnSortOrder(GridColumn column, ColumnSortOrder sortOrder)
        {
            GridColumnSortInfo info = SortInfo[column];
            if (sortOrder == ColumnSortOrder.None)
            {
                if (info != null)
                    SortInfo.Remove(info);
                return;
            }
            if (info != null)
            {
                if (info.SortOrder == sortOrder)
                    return;
                info.SortOrder = sortOrder;
                OnSortingChanged();
                return;
            }
            SortInfo.Add(new GridColumnSortInfo(column, sortOrder));
        }

        internal void OnSortingChanged()
        {
            _dataDirty = true;
            LayoutChanged();
            RaiseLayout();
        }

        /// <inheritdoc />
        internal override void SetDataSource(object dataSource)
        {
            HideEditor();
            if (_bindingList != null)
                _bindingList.ListChanged -= onListChanged;
            _dataSource = dataSource;
            _list = null;
            _bindingList = null;
            _propertyCache.Clear();
            _selectedRows.Clear();
            _selectedCells.Clear();
            _dataDirty = true;
            EnsureList();
            if (AutoPopulateColumnsCore && _columns.Count == 0)
                PopulateColumns();
            _columns.Renumber();
            LayoutChanged();
        }

        /// <summary>
        /// The handle of a column: the index of its field among the fields of the data source, as
        /// the data source's own column index; an unbound column comes after the data source's
        /// fields (054 indexes its data source columns by the handle, with its unbound row headers
        /// column first in the collection); a column with no such field yet (or no data source yet)
        /// keeps its place in the collection, which is the index 002's data source uses.
        /// </summary>
        internal int CalcColumnHandle(GridColumn column, int position)
        {
            IList list = ListSource;
            PropertyDescriptorCollection fields = list is ITypedList typed
                ? typed.GetItemProperties(null)
                : list != null && list.Count > 0 && list[0] != null ? TypeDescriptor.GetProperties(list[0]) : null;
            if (fields != null && !column.IsBound)
                return fields.Count + position;
            int index = fields == null || string.IsNullOrEmpty(column.FieldName) ? -1 : fields.IndexOf(fields.Find(column.FieldName, false));
            return index >= 0 ? index : position;
        }

        /// <summary>Makes a shown column for each field of the data source.</summary>
        internal void PopulateColumns()
        {
            IList list = ListSource;
            if (list == null)
                return;
            PropertyDescriptorCollection properties = list is ITypedList typed
                ? typed.GetItemProperties(null)
                : list.Count > 0 && list[0] != null ? TypeDescriptor.GetProperties(list[0]) : null;
            if (properties == null)
                return;
            BeginUpdate();
            try
            {
                foreach (PropertyDescriptor property in properties)
                {
                    GridColumn column = _columns.AddField(property.Name);
                    column.Caption = property.DisplayName;
                    column.Visible = true;
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>Reads the list of rows from the data source if not yet read.</summary>
        internal void EnsureList()
        {
            if (_list != null || _dataSource == null)
                return;
            object source = _dataSource;
            if (source is DataSet dataSet)
                source = dataSet.Tables.Count > 0 ? dataSet.Tables[0] : null;
            if (source is DataTable table)
                source = table.DefaultView;
            if (source is IListSource listSource)
                source = listSource.GetList();
            if (source is IList list)
            {
                _list = list;
                _bindingList = list as IBindingList;
                if (_bindingList != null)
                    _bindingList.ListChanged += onListChanged;
            }
            else if (source is IEnumerable enumerable)
            {
                _list = enumerable.Cast<object>().ToList();
            }
        }

        /// <summary>Filters and sorts the rows again if the data or the sorting changed.</summary>
        internal void EnsureData()
        {
            if (!_dataDirty || _buildingData || _dataUpdateCount > 0)
                return;
            _buildingData = true;
            try
            {
                _dataDirty = false;
                buildRows();
            }
            finally
            {
                _buildingData = false;
            }
            int previous = _focusedRowHandle;
            int focused = previous;
            if (_rows.Count == 0)
                focused = GridControl.InvalidRowHandle;
            else if (focused == GridControl.InvalidRowHandle || focused < 0)
                focused = 0;
            else if (focused >= _rows.Count)
                focused = _rows.Count - 1;
            if (focused != previous)
            {
                _focusedRowHandle = focused;
                FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(previous, focused));
            }
        }

        /// <summary>Whether a row of the data source is shown.</summary>
        internal virtual bool IsListSourceRowVisible(int listIndex)
        {
            return true;
        }

        /// <summary>Moves the focus to a row handle, raising <see cref="FocusedRowChanged"/>.</summary>
        internal void SetFocusedRowHandleCore(int value)
        {
            if (_rows.Count == 0)
                value = GridControl.InvalidRowHandle;
            else if (value != GridControl.InvalidRowHandle)
                value = Math.Max(0, Math.Min(value, _rows.Count - 1));
            int previous = _focusedRowHandle;
            if (previous == value)
                return;
            CloseEditor();
            _focusedRowHandle = value;
            FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(previous, value));
            OnFocusedCellChanged();
        }

        /// <summary>Repaints after the focused cell moved.</summary>
        internal virtual void OnFocusedCellChanged()
        {
            Invalidate();
        }

        /// <summary>Selects exactly one row, as a plain click or a move of the focus does.</summary>
        internal void SelectOnlyRow(int rowHandle)
        {
            if (!IsMultiSelectCore || !IsValidRowHandle(rowHandle))
                return;
            BeginSelection();
            try
            {
                ClearSelection();
                SelectRow(rowHandle);
            }
            finally
            {
                EndSelection();
            }
        }

        /// <summary>Whether a cell is selected: with cell selection the cell itself, otherwise its row.</summary>
        internal bool IsCellSelectedCore(int rowHandle, GridColumn column)
        {
            if (!IsValidRowHandle(rowHandle))
                return false;
            if (!IsCellSelectCore || !IsMultiSelectCore)
                return IsRowSelected(rowHandle);
            return _selectedCells.Contains(new KeyValuePair<int, GridColumn>(_rows[rowHandle], column));
        }

        /// <summary>Selects a cell, or its row without cell selection.</summary>
        internal void SelectCellCore(int rowHandle, GridColumn column)
        {
            if (!IsValidRowHandle(rowHandle) || column == null)
                return;
            if (!IsCellSelectCore)
            {
                SelectRow(rowHandle);
                return;
            }
            if (_selectedCells.Add(new KeyValuePair<int, GridColumn>(_rows[rowHandle], column)))
                OnSelectionChanged(CollectionChangeAction.Add, rowHandle);
        }

        /// <summary>Removes a cell from the selection.</summary>
        internal void UnselectCellCore(int rowHandle, GridColumn column)
        {
            if (IsValidRowHandle(rowHandle) && _selectedCells.Remove(new KeyValuePair<int, GridColumn>(_rows[rowHandle], column)))
                OnSelectionChanged(CollectionChangeAction.Remove, rowHandle);
        }

        /// <summary>The selected cells, row by row.</summary>
        internal List<GridCell> GetSelectedCellsCore()
        {
            var cells = new List<GridCell>();
            foreach (int handle in GetSelectedRows())
            {
                foreach (GridColumn column in GetVisibleColumnsCore())
                {
                    if (IsCellSelectedCore(handle, column))
                        cells.Add(new GridCell(handle, column));
                }
            }
            return cells;
        }

        /// <summary>Raises <see cref="SelectionChanged"/>, or remembers it while the selection is batched.</summary>
        internal void OnSelectionChanged(CollectionChangeAction action, int rowHandle)
        {
            if (_selectionLockCount > 0)
            {
                _selectionChangedWhileLocked = true;
                return;
            }
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(action, rowHandle));
            Invalidate();
        }

        /// <summary>Compares two data source rows by a column.</summary>
        internal int CompareRows(int listIndex1, int listIndex2, GridColumn column, ColumnSortOrder sortOrder)
        {
            object value1 = GetListSourceRowCellValue(listIndex1, column);
            object value2 = GetListSourceRowCellValue(listIndex2, column);
            if (column.SortMode == ColumnSortMode.Custom && CustomColumnSort != null)
            {
                var args = new CustomColumnSortEventArgs(column, value1, value2, listIndex1, listIndex2, sortOrder);
                CustomColumnSort(this, args);
                if (args.Handled)
                    return args.Result;
            }
            if (column.SortMode == ColumnSortMode.DisplayText)
            {
                return string.Compare(GetDisplayText(GridControl.InvalidRowHandle, column, value1),
                    GetDisplayText(GridControl.InvalidRowHandle, column, value2), StringComparison.CurrentCulture);
            }
            return CompareValues(value1, value2);
        }

        /// <summary>Compares two values: no value first, then by the values' own order.</summary>
        internal static int CompareValues(object value1, object value2)
        {
            if (value1 is DBNull)
                value1 = null;
            if (value2 is DBNull)
                value2 = null;
            if (value1 == null || value2 == null)
                return value1 == null ? (value2 == null ? 0 : -1) : 1;
            if (value1 is string text1 && value2 is string text2)
                return string.Compare(text1, text2, StringComparison.CurrentCulture);
            try
            {
                return Comparer.Default.Compare(value1, value2);
            }
            catch (ArgumentException)
            {
                return string.Compare(value1.ToString(), value2.ToString(), StringComparison.CurrentCulture);
            }
        }

        /// <summary>Raises <see cref="EndSorting"/>.</summary>
        internal void RaiseEndSorting()
        {
            EndSorting?.Invoke(this, EventArgs.Empty);
        }

        /// <inheritdoc />
        internal override void HideEditorInternal()
        {
            HideEditor();
        }

        /// <inheritdoc />
        internal override void SaveLayoutCore(Stream stream)
        {
            ViewLayoutSerializer.Save(this, stream);
        }

        /// <inheritdoc />
        internal override void RestoreLayoutCore(Stream stream)
        {
            ViewLayoutSerializer.Restore(this, stream);
        }

        /// <summary>The layout version saved with the layout.</summary>
        internal virtual string LayoutVersionCore => string.Empty;

        /// <summary>Whether a restored layout drops the columns it does not list.</summary>
        internal virtual bool RemoveOldColumnsOnRestore => true;

        /// <summary>Writes what the view's kind keeps of a column besides its position, width and sorting.</summary>
        internal virtual void SaveColumnLayout(GridColumn column, System.Xml.XmlWriter writer)
        {
        }

        /// <summary>Reads what <see cref="SaveColumnLayout"/> wrote.</summary>
        internal virtual void RestoreColumnLayout(GridColumn column, System.Xml.XmlElement element)
        {
        }

        /// <summary>Writes the view's own parts of the layout, such as bands.</summary>
        internal virtual void SaveViewLayout(System.Xml.XmlWriter writer)
        {
        }

        /// <summary>Reads what <see cref="SaveViewLayout"/> wrote, before the columns are read.</summary>
        internal virtual void RestoreViewLayout(System.Xml.XmlElement root)
        {
        }

        /// <inheritdoc />
        internal override void OnEditorKeyDown(KeyEventArgs e)
        {
            RaiseKeyDown(e);
        }

        /// <inheritdoc />
        internal override void OnEditorKeyPress(KeyPressEventArgs e)
        {
            RaiseKeyPress(e);
        }

        /// <summary>Handles a key of the in-place editor the view's handlers left: Enter keeps the value, Escape drops it.</summary>
        internal virtual void ProcessEditorKey(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    CloseEditor();
                    e.Handled = true;
                    break;
                case Keys.Escape:
                    HideEditor();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>The value of a field of a row: a column of a DataRowView, or a property, following a dotted path.</summary>
        internal object GetFieldValue(object row, string fieldName)
        {
            if (row == null || string.IsNullOrEmpty(fieldName))
                return null;
            if (row is DataRowView rowView)
            {
                DataTable table = rowView.Row.Table;
                return table.Columns.Contains(fieldName) && rowView.Row.RowState != DataRowState.Detached
                    ? rowView[fieldName]
                    : null;
            }
            PropertyDescriptor property = findProperty(row, fieldName);
            if (property != null)
                return property.GetValue(row);
            int dot = fieldName.IndexOf('.');
            if (dot <= 0)
                return null;
            object owner = GetFieldValue(row, fieldName.Substring(0, dot));
            return owner == null ? null : GetFieldValue(owner, fieldName.Substring(dot + 1));
        }

        /// <summary>Lists the rows of the data source that pass the filter, sorted, and maps them to row handles.</summary>
        private void buildRows()
        {
            _rows.Clear();
            _handleByListIndex.Clear();
            if (_bindingList == null && !(_dataSource is IList) && !(_dataSource is IListSource))
                _list = null;
            IList list = ListSource;
            int count = list?.Count ?? 0;
            for (int i = 0; i < count; i++)
            {
                if (IsListSourceRowVisible(i))
                    _rows.Add(i);
            }
            var sorting = SortInfo.Where(info => info.Column != null && info.SortOrder != ColumnSortOrder.None).ToList();
            if (sorting.Count > 0 && _rows.Count > 1)
            {
                _rows.Sort((a, b) =>
                {
                    foreach (GridColumnSortInfo info in sorting)
                    {
                        int result = CompareRows(a, b, info.Column, info.SortOrder);
                        if (info.SortOrder == ColumnSortOrder.Descending)
                            result = -result;
                        if (result != 0)
                            return result;
                    }
                    return a.CompareTo(b);
                });
            }
            for (int handle = 0; handle < _rows.Count; handle++)
                _handleByListIndex[_rows[handle]] = handle;
            if (sorting.Count > 0)
                RaiseEndSorting();
        }

        private bool hasUnboundOrSortedColumns()
        {
            return SortInfo.Count > 0 || _columns.Any(column => !column.IsBound);
        }

        private void insertShown(GridColumn column, int index)
        {
            _shownColumns.Remove(column);
            _shownColumns.Insert(Math.Max(0, Math.Min(index, _shownColumns.Count)), column);
        }

        private PropertyDescriptor findProperty(object row, string fieldName)
        {
            string key = row.GetType().FullName + "|" + fieldName;
            if (_propertyCache.TryGetValue(key, out PropertyDescriptor property))
                return property;
            PropertyDescriptorCollection properties = _list is ITypedList typed && _list.Count > 0 && ReferenceEquals(_list[0]?.GetType(), row.GetType())
                ? typed.GetItemProperties(null)
                : TypeDescriptor.GetProperties(row);
            property = properties.Find(fieldName, false);
            _propertyCache[key] = property;
            return property;
        }

        private void setFieldValue(object row, string fieldName, object value)
        {
            if (row is DataRowView rowView)
            {
                if (rowView.Row.Table.Columns.Contains(fieldName))
                    rowView.Row[fieldName] = value ?? DBNull.Value;
                return;
            }
            int dot = fieldName.IndexOf('.');
            PropertyDescriptor property = findProperty(row, fieldName);
            if (property == null && dot > 0)
            {
                object owner = GetFieldValue(row, fieldName.Substring(0, dot));
                if (owner != null)
                    setFieldValue(owner, fieldName.Substring(dot + 1), value);
                return;
            }
            if (property == null || property.IsReadOnly)
                return;
            if (value != null && !property.PropertyType.IsInstanceOfType(value))
            {
                TypeConverter converter = property.Converter;
                if (converter != null && converter.CanConvertFrom(value.GetType()))
                    value = converter.ConvertFrom(value);
            }
            property.SetValue(row, value);
        }

        private void onValueChanged()
        {
            if (SortInfo.Count > 0 || _bindingList == null)
                _dataDirty = true;
            LayoutChanged();
        }

        private void onListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged && SortInfo.Count == 0)
            {
                Invalidate();
                return;
            }
            _dataDirty = true;
            LayoutChanged();
        }

        private void onEditorKeyDown(object sender, KeyEventArgs e)
        {
            GridControl?.OnEditorKeyDown(e);
            if (!e.Handled && IsEditing)
                ProcessEditorKey(e);
        }

        private void onEditorKeyPress(object sender, KeyPressEventArgs e)
        {
            GridControl?.OnEditorKeyPress(e);
        }

        private void onEditorLeave(object sender, EventArgs e)
        {
            CloseEditor();
        }

        /// <summary>Writes the editor's value to the cell if the ValidatingEditor handlers accept it.</summary>
        private bool PostEditor()
        {
            BaseEdit editor = _activeEditor;
            var args = new BaseContainerValidateEditorEventArgs(editor.EditValue);
            ValidatingEditor?.Invoke(this, args);
            if (!args.Valid)
                return false;
            if (!editor.Properties.ReadOnly && _editingColumn != null && !Equals(GetRowCellValue(_editingRowHandle, _editingColumn), args.Value))
                SetRowCellValue(_editingRowHandle, _editingColumn, args.Value);
            return true;
        }
    }
}
