// Stands in for the DevExpress grid: a column of a view, bound to a field of the rows.
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>
    /// A column of a view: the field it shows, its header, width, editor, appearance and sort
    /// order. Its visibility and position are kept by the view; values set before the column
    /// joins a view are applied when it joins.
    /// </summary>
    public class GridColumn
    {
        private string _fieldName = string.Empty;
        private string _caption = string.Empty;
        private int _width = 75;
        private int _minWidth = 20;
        private int _maxWidth;
        private bool _visible;
        private int _visibleIndex = -1;
        private ColumnSortOrder _sortOrder;
        private RepositoryItem _columnEdit;
        private UnboundColumnType _unboundType;

        /// <summary>Creates a hidden column.</summary>
        public GridColumn()
        {
            OptionsColumn = new OptionsColumn(this);
            AppearanceCell.Changed += (sender, e) => ColumnView?.LayoutChanged();
            AppearanceHeader.Changed += (sender, e) => ColumnView?.LayoutChanged();
        }

        /// <summary>The field of the rows the column shows; a dotted name reads a nested property.</summary>
        public string FieldName
        {
            get => _fieldName;
            set { _fieldName = value ?? string.Empty; ColumnView?.OnColumnBindingChanged(this); }
        }

        /// <summary>The header text; the field name shows when it is empty.</summary>
        public string Caption
        {
            get => _caption;
            set { _caption = value ?? string.Empty; ColumnView?.LayoutChanged(); }
        }

        /// <summary>The column's name.</summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>Whether the column shows.</summary>
        public bool Visible
        {
            get => ColumnView != null ? ColumnView.IsColumnShown(this) : _visible;
            set
            {
                _visible = value;
                if (ColumnView != null)
                    ColumnView.SetColumnVisible(this, value);
                else if (!value)
                    _visibleIndex = -1;
            }
        }

        /// <summary>The column's position among the shown columns; -1 when hidden. Setting it shows the column there.</summary>
        public int VisibleIndex
        {
            get => ColumnView != null ? ColumnView.GetColumnVisibleIndex(this) : _visibleIndex;
            set
            {
                _visibleIndex = value;
                _visible = value >= 0;
                ColumnView?.SetColumnVisibleIndex(this, value);
            }
        }

        /// <summary>The width in pixels; it is never less than <see cref="MinWidth"/> nor, when set, more than <see cref="MaxWidth"/>.</summary>
        public int Width
        {
            get => _width;
            set
            {
                int width = System.Math.Max(value, _minWidth);
                if (_maxWidth > 0)
                    width = System.Math.Min(width, _maxWidth);
                if (width == _width)
                    return;
                _width = width;
                ColumnView?.OnColumnWidthChanged(this);
            }
        }

        /// <summary>The least width.</summary>
        public int MinWidth
        {
            get => _minWidth;
            set
            {
                _minWidth = System.Math.Max(0, value);
                if (_width < _minWidth)
                    Width = _minWidth;
            }
        }

        /// <summary>The greatest width; 0 is no limit.</summary>
        public int MaxWidth
        {
            get => _maxWidth;
            set
            {
                _maxWidth = System.Math.Max(0, value);
                if (_maxWidth > 0 && _width > _maxWidth)
                    Width = _maxWidth;
            }
        }

        /// <summary>The editor settings that show and edit the column's cells; null uses a text editor.</summary>
        public RepositoryItem ColumnEdit
        {
            get => _columnEdit;
            set { _columnEdit = value; ColumnView?.LayoutChanged(); }
        }

        /// <summary>The sort direction; setting it adds the column to the view's sorting or removes it.</summary>
        public ColumnSortOrder SortOrder
        {
            get => ColumnView != null ? ColumnView.GetColumnSortOrder(this) : _sortOrder;
            set
            {
                _sortOrder = value;
                ColumnView?.SetColumnSortOrder(this, value);
            }
        }

        /// <summary>How the column sorts.</summary>
        public ColumnSortMode SortMode { get; set; }

        /// <summary>When the cell editor's buttons show.</summary>
        public ShowButtonModeEnum ShowButtonMode { get; set; }

        /// <summary>Whether the values come from the view's CustomUnboundColumnData event rather than the data source, and their type.</summary>
        public UnboundColumnType UnboundType
        {
            get => _unboundType;
            set { _unboundType = value; ColumnView?.OnColumnBindingChanged(this); }
        }

        /// <summary>How values are formatted for display.</summary>
        public FormatInfo DisplayFormat { get; } = new FormatInfo();

        /// <summary>What the column allows.</summary>
        public OptionsColumn OptionsColumn { get; }

        /// <summary>The appearance of the column's cells.</summary>
        public AppearanceObjectEx AppearanceCell { get; } = new AppearanceObjectEx();

        /// <summary>The appearance of the column's header.</summary>
        public AppearanceObjectEx AppearanceHeader { get; } = new AppearanceObjectEx();

        /// <summary>The column's index in its view's columns; -1 outside a view.</summary>
        public int ColumnHandle { get; internal set; } = -1;

        /// <summary>The view of the column.</summary>
        public BaseView View => ColumnView;

        /// <summary>The column view of the column.</summary>
        internal ColumnView ColumnView { get; set; }

        /// <summary>Whether the column was made visible before it joined a view, and where.</summary>
        internal bool PendingVisible => _visible;

        internal int PendingVisibleIndex => _visibleIndex;

        internal ColumnSortOrder PendingSortOrder => _sortOrder;

        /// <summary>The header text shown.</summary>
        internal string HeaderText => string.IsNullOrEmpty(_caption) ? _fieldName : _caption;

        /// <summary>Whether the column reads its values from the data source.</summary>
        internal bool IsBound => _unboundType == UnboundColumnType.Bound;

        /// <summary>The width that shows the header and the widest cell.</summary>
        public int GetBestWidth()
        {
            return ColumnView != null ? ColumnView.CalcColumnBestWidth(this) : _width;
        }

        /// <summary>Sets the width to <see cref="GetBestWidth"/>.</summary>
        public void BestFit()
        {
            Width = GetBestWidth();
        }

        /// <summary>Sets the width without telling the view, as the view does when it lays columns out.</summary>
        internal void SetWidthCore(int width)
        {
            _width = width;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return HeaderText;
        }
    }
}
