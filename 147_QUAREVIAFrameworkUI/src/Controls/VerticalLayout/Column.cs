using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout
{
    /// <summary>
    /// A column of a <see cref="VerticalGridControl"/>: its header caption and its width. Column 0
    /// usually holds the row captions and the following columns the values.
    /// </summary>
    public sealed class Column
    {
        private string _caption;
        private ColumnWidth _width;
        private bool _hasGridLines = true;

        /// <summary>Creates a column.</summary>
        public Column(string caption, ColumnWidth width)
        {
            _caption = caption ?? string.Empty;
            _width = width.EnsureArgumentNotNull(nameof(width));
        }

        /// <summary>Caption shown in the grid header (when the grid displays one).</summary>
        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value ?? string.Empty;
                Grid?.Invalidate();
            }
        }

        /// <summary>Whether a vertical grid line is painted on the right side of the column.</summary>
        public bool HasGridLines
        {
            get { return _hasGridLines; }
            set
            {
                _hasGridLines = value;
                Grid?.Invalidate();
            }
        }

        /// <summary>Current width of the column.</summary>
        internal ColumnWidth Width
        {
            get { return _width; }
        }

        /// <summary>The grid the column belongs to.</summary>
        internal VerticalGridControl Grid { get; set; }

        /// <summary>Sets a new width; the grid lays itself out again.</summary>
        public void UpdateWidth(ColumnWidth width)
        {
            _width = width.EnsureArgumentNotNull(nameof(width));
            Grid?.PerformGridLayout();
        }
    }
}
