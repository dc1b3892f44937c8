// Stands in for the DevExpress library: a column of a tree list.
using System;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraTreeList.Columns
{
    /// <summary>
    /// A column of a tree list, bound to a field of the nodes' data. A new column is hidden until
    /// it gets a visible index or is made visible.
    /// </summary>
    public class TreeListColumn : IDisposable
    {
        private string _fieldName;
        private string _caption;
        private int _width = 75;
        private int _minWidth = 20;
        private int _pendingVisibleIndex = -1;
        private FixedStyle _fixed;
        private RepositoryItem _columnEdit;

        /// <summary>Creates a hidden column.</summary>
        public TreeListColumn()
        {
            AppearanceCell.Changed += onChanged;
            AppearanceHeader.Changed += onChanged;
        }

        /// <summary>The field of the nodes' data the column shows.</summary>
        public string FieldName
        {
            get => _fieldName;
            set { _fieldName = value; TreeList?.LayoutChanged(); }
        }

        /// <summary>The header text; the field name when none is set.</summary>
        public string Caption
        {
            get => _caption ?? _fieldName ?? string.Empty;
            set { _caption = value; TreeList?.LayoutChanged(); }
        }

        /// <summary>The name shown in the customization form.</summary>
        public string CustomizationCaption { get; set; }

        /// <summary>The column's name.</summary>
        public string Name { get; set; }

        /// <summary>Any object the caller keeps with the column.</summary>
        public object Tag { get; set; }

        /// <summary>The editor settings of the column's cells; null for a text editor.</summary>
        public RepositoryItem ColumnEdit
        {
            get => _columnEdit;
            set { _columnEdit = value; TreeList?.LayoutChanged(); }
        }

        /// <summary>Whether the column stays at a side when the columns scroll.</summary>
        public FixedStyle Fixed
        {
            get => _fixed;
            set { _fixed = value; TreeList?.LayoutChanged(); }
        }

        /// <summary>Whether the column shows.</summary>
        public bool Visible
        {
            get => VisibleIndex >= 0;
            set
            {
                if (value == Visible)
                    return;
                VisibleIndex = value ? int.MaxValue : -1;
            }
        }

        /// <summary>The position among the shown columns; -1 hides the column.</summary>
        public int VisibleIndex
        {
            get => TreeList != null ? TreeList.GetColumnVisibleIndex(this) : _pendingVisibleIndex;
            set
            {
                if (TreeList != null)
                    TreeList.SetColumnVisibleIndex(this, value);
                else
                    _pendingVisibleIndex = value < 0 ? -1 : value;
            }
        }

        /// <summary>The width in pixels; never less than <see cref="MinWidth"/>.</summary>
        public int Width
        {
            get => _width;
            set
            {
                int width = Math.Max(_minWidth, value);
                if (_width == width)
                    return;
                _width = width;
                TreeList?.LayoutChanged();
            }
        }

        /// <summary>The least width.</summary>
        public int MinWidth
        {
            get => _minWidth;
            set
            {
                _minWidth = Math.Max(0, value);
                if (_width < _minWidth)
                    Width = _minWidth;
            }
        }

        /// <summary>Colours, font and text options of the cells.</summary>
        public AppearanceObjectEx AppearanceCell { get; } = new AppearanceObjectEx();

        /// <summary>Colours, font and text options of the header.</summary>
        public AppearanceObjectEx AppearanceHeader { get; } = new AppearanceObjectEx();

        /// <summary>What the column allows.</summary>
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();

        /// <summary>The column's position among all columns of its tree list; -1 when it has none.</summary>
        public int AbsoluteIndex => TreeList != null ? TreeList.Columns.IndexOf(this) : -1;

        /// <summary>The tree list of the column.</summary>
        public TreeList TreeList { get; internal set; }

        /// <summary>The visible index set before the column joined a tree list.</summary>
        internal int PendingVisibleIndex => _pendingVisibleIndex;

        /// <summary>Sets the width to fit the header and the widest cell.</summary>
        public void BestFit()
        {
            if (TreeList == null)
                return;
            Width = TreeList.CalcColumnBestWidth(this);
        }

        /// <summary>Takes the column out of its tree list.</summary>
        public void Dispose()
        {
            TreeList?.Columns.Remove(this);
        }

        private void onChanged(object sender, EventArgs e)
        {
            TreeList?.LayoutChanged();
        }
    }
}
