using System;
using System.Drawing;

namespace QUAREVIA.Framework.UI.Controls.Table.TreeList
{
    /// <summary>
    /// The colours of the client's tables. The defaults are shared by the grid and tree-list tables
    /// so that rows, headers and selection look the same everywhere. An instance is the style of one
    /// <see cref="TreeListTable"/>: it starts with the defaults and tells the table when a value
    /// changes, so the table repaints with it.
    /// </summary>
    public class TreeListTableStyle
    {
        /// <summary>Text of the cells.</summary>
        public static readonly Color DefaultTextColor = Color.FromArgb(32, 32, 32);

        /// <summary>Background of odd rows.</summary>
        public static readonly Color DefaultOddRowBackColor = Color.FromArgb(255, 255, 255);

        /// <summary>Background of even rows, a little darker so alternate rows stay apart.</summary>
        public static readonly Color DefaultEvenRowBackColor = Color.FromArgb(240, 242, 244);

        /// <summary>Lines between rows and columns.</summary>
        public static readonly Color DefaultRowColumnDividerColor = Color.FromArgb(214, 217, 220);

        /// <summary>The border around the table.</summary>
        public static readonly Color DefaultTableBorderColor = Color.FromArgb(132, 132, 132);

        /// <summary>Background of a header.</summary>
        public static readonly Color DefaultNormalHeaderBackColor = Color.FromArgb(189, 189, 189);

        /// <summary>Text of a header.</summary>
        public static readonly Color DefaultNormalHeaderTextColor = Color.FromArgb(32, 32, 32);

        /// <summary>The light left edge of the splitter between headers.</summary>
        public static readonly Color DefaultHeaderSplitterLeftColor = Color.FromArgb(224, 224, 224);

        /// <summary>Background of selected cells.</summary>
        public static readonly Color DefaultSelectedCellBackColor = Color.FromArgb(51, 153, 255);

        /// <summary>Text of selected cells.</summary>
        public static readonly Color DefaultSelectedCellForeColor = Color.White;

        /// <summary>The dark right edge of the splitter between headers.</summary>
        private static readonly Color DefaultHeaderSplitterRightColor = Color.FromArgb(150, 150, 150);

        private Color _textColor = DefaultTextColor;
        private Color _oddRowBackColor = DefaultOddRowBackColor;
        private Color _evenRowBackColor = DefaultEvenRowBackColor;
        private Color _rowColumnDividerColor = DefaultRowColumnDividerColor;
        private Color _tableBorderColor = DefaultTableBorderColor;
        private Color _normalHeaderBackColor = DefaultNormalHeaderBackColor;
        private Color _normalHeaderTextColor = DefaultNormalHeaderTextColor;
        private Color _highlightHeaderBackColor = DefaultNormalHeaderBackColor;
        private Color _highlightHeaderTextColor = DefaultNormalHeaderTextColor;
        private Color _headerSplitterLeftColor = DefaultHeaderSplitterLeftColor;
        private Color _headerSplitterRightColor = DefaultHeaderSplitterRightColor;
        private Color _selectionFrameColor = DefaultSelectedCellBackColor;
        private bool _toHighlightHeaders;
        private bool _toSelectOnHeaderClick = true;
        private bool _toDrawSelectionAroundFocusedCell = true;
        private bool _firstColumnAsRowHeaders;

        /// <summary>Raised when a value of the style changes.</summary>
        public event EventHandler Changed;

        /// <summary>Text of the cells.</summary>
        public Color TextColor
        {
            get { return _textColor; }
            set { set(ref _textColor, value); }
        }

        /// <summary>Background of odd rows.</summary>
        public Color OddRowBackColor
        {
            get { return _oddRowBackColor; }
            set { set(ref _oddRowBackColor, value); }
        }

        /// <summary>Background of even rows.</summary>
        public Color EvenRowBackColor
        {
            get { return _evenRowBackColor; }
            set { set(ref _evenRowBackColor, value); }
        }

        /// <summary>Lines between rows and columns.</summary>
        public Color RowColumnDividerColor
        {
            get { return _rowColumnDividerColor; }
            set { set(ref _rowColumnDividerColor, value); }
        }

        /// <summary>The border around the table.</summary>
        public Color TableBorderColor
        {
            get { return _tableBorderColor; }
            set { set(ref _tableBorderColor, value); }
        }

        /// <summary>Background of the headers when they are not highlighted.</summary>
        public Color NormalHeaderBackColor
        {
            get { return _normalHeaderBackColor; }
            set { set(ref _normalHeaderBackColor, value); }
        }

        /// <summary>Text of the headers when they are not highlighted.</summary>
        public Color NormalHeaderTextColor
        {
            get { return _normalHeaderTextColor; }
            set { set(ref _normalHeaderTextColor, value); }
        }

        /// <summary>Background of the headers while <see cref="ToHighlightHeaders"/> is on.</summary>
        public Color HighlightHeaderBackColor
        {
            get { return _highlightHeaderBackColor; }
            set { set(ref _highlightHeaderBackColor, value); }
        }

        /// <summary>Text of the headers while <see cref="ToHighlightHeaders"/> is on.</summary>
        public Color HighlightHeaderTextColor
        {
            get { return _highlightHeaderTextColor; }
            set { set(ref _highlightHeaderTextColor, value); }
        }

        /// <summary>Whether the headers take the highlight colours instead of the normal ones.</summary>
        public bool ToHighlightHeaders
        {
            get { return _toHighlightHeaders; }
            set { set(ref _toHighlightHeaders, value); }
        }

        /// <summary>The header background in use: the highlight one while headers are highlighted.</summary>
        public Color HeaderBackColor
        {
            get { return _toHighlightHeaders ? _highlightHeaderBackColor : _normalHeaderBackColor; }
        }

        /// <summary>The header text colour in use: the highlight one while headers are highlighted.</summary>
        public Color HeaderTextColor
        {
            get { return _toHighlightHeaders ? _highlightHeaderTextColor : _normalHeaderTextColor; }
        }

        /// <summary>The light left edge of the splitter between headers.</summary>
        public Color HeaderSplitterLeftColor
        {
            get { return _headerSplitterLeftColor; }
            set { set(ref _headerSplitterLeftColor, value); }
        }

        /// <summary>The dark right edge of the splitter between headers.</summary>
        public Color HeaderSplitterRightColor
        {
            get { return _headerSplitterRightColor; }
            set { set(ref _headerSplitterRightColor, value); }
        }

        /// <summary>The frame drawn around the focused cell (transparent: none).</summary>
        public Color SelectionFrameColor
        {
            get { return _selectionFrameColor; }
            set { set(ref _selectionFrameColor, value); }
        }

        /// <summary>Whether a click on a column header focuses that column.</summary>
        public bool ToSelectOnHeaderClick
        {
            get { return _toSelectOnHeaderClick; }
            set { set(ref _toSelectOnHeaderClick, value); }
        }

        /// <summary>Whether the focused cell gets a frame in <see cref="SelectionFrameColor"/>.</summary>
        public bool ToDrawSelectionAroundFocusedCell
        {
            get { return _toDrawSelectionAroundFocusedCell; }
            set { set(ref _toDrawSelectionAroundFocusedCell, value); }
        }

        /// <summary>Whether the cells of the first column are drawn as row headers, in the header colours.</summary>
        public bool FirstColumnAsRowHeaders
        {
            get { return _firstColumnAsRowHeaders; }
            set { set(ref _firstColumnAsRowHeaders, value); }
        }

        private void set<T>(ref T field, T value)
        {
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
