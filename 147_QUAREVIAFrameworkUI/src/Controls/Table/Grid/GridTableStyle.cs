using System;
using System.Drawing;
using QUAREVIA.Framework.UI.Controls.Table.TreeList;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid
{
    /// <summary>
    /// The colours of a grid table (a themed banded view): headers and their splitters, odd and even
    /// rows, the dividers, the selection and the border. It starts with the table defaults
    /// (<see cref="TreeListTableStyle"/>) and tells the view when a value changes.
    /// </summary>
    public class GridTableStyle
    {
        private static readonly Color DefaultHeaderSplitterRightColor = Color.FromArgb(150, 150, 150);

        private Color _headerBackColor = TreeListTableStyle.DefaultNormalHeaderBackColor;
        private Color _headerTextColor = TreeListTableStyle.DefaultNormalHeaderTextColor;
        private Color _headerSplitterLeftColor = TreeListTableStyle.DefaultHeaderSplitterLeftColor;
        private Color _headerSplitterRightColor = DefaultHeaderSplitterRightColor;
        private Color _oddRowBackColor = TreeListTableStyle.DefaultOddRowBackColor;
        private Color _evenRowBackColor = TreeListTableStyle.DefaultEvenRowBackColor;
        private Color _oddRowTextColor = TreeListTableStyle.DefaultTextColor;
        private Color _evenRowTextColor = TreeListTableStyle.DefaultTextColor;
        private Color _rowColumnDividerColor = TreeListTableStyle.DefaultRowColumnDividerColor;
        private Color _selectionBackColor = TreeListTableStyle.DefaultSelectedCellBackColor;
        private Color _selectionForeColor = TreeListTableStyle.DefaultSelectedCellForeColor;
        private Color _tableBorderColor = TreeListTableStyle.DefaultTableBorderColor;
        private Color _dragRowInsertPositionColor = TreeListTableStyle.DefaultSelectedCellBackColor;

        /// <summary>Raised when a colour changes.</summary>
        public event EventHandler Changed;

        /// <summary>Background of the headers.</summary>
        public Color HeaderBackColor { get { return _headerBackColor; } set { set(ref _headerBackColor, value); } }

        /// <summary>Text of the headers.</summary>
        public Color HeaderTextColor { get { return _headerTextColor; } set { set(ref _headerTextColor, value); } }

        /// <summary>The light left edge of the splitter between headers.</summary>
        public Color HeaderSplitterLeftColor { get { return _headerSplitterLeftColor; } set { set(ref _headerSplitterLeftColor, value); } }

        /// <summary>The dark right edge of the splitter between headers.</summary>
        public Color HeaderSplitterRightColor { get { return _headerSplitterRightColor; } set { set(ref _headerSplitterRightColor, value); } }

        /// <summary>Background of odd rows.</summary>
        public Color OddRowBackColor { get { return _oddRowBackColor; } set { set(ref _oddRowBackColor, value); } }

        /// <summary>Background of even rows.</summary>
        public Color EvenRowBackColor { get { return _evenRowBackColor; } set { set(ref _evenRowBackColor, value); } }

        /// <summary>Text of odd rows.</summary>
        public Color OddRowTextColor { get { return _oddRowTextColor; } set { set(ref _oddRowTextColor, value); } }

        /// <summary>Text of even rows.</summary>
        public Color EvenRowTextColor { get { return _evenRowTextColor; } set { set(ref _evenRowTextColor, value); } }

        /// <summary>Lines between rows and columns.</summary>
        public Color RowColumnDividerColor { get { return _rowColumnDividerColor; } set { set(ref _rowColumnDividerColor, value); } }

        /// <summary>Background of the selected rows and of the focused cell.</summary>
        public Color SelectionBackColor { get { return _selectionBackColor; } set { set(ref _selectionBackColor, value); } }

        /// <summary>Text of the selected rows and of the focused cell.</summary>
        public Color SelectionForeColor { get { return _selectionForeColor; } set { set(ref _selectionForeColor, value); } }

        /// <summary>The border around the table.</summary>
        public Color TableBorderColor { get { return _tableBorderColor; } set { set(ref _tableBorderColor, value); } }

        /// <summary>The line that shows where dragged rows will be inserted.</summary>
        public Color DragRowInsertPositionColor { get { return _dragRowInsertPositionColor; } set { set(ref _dragRowInsertPositionColor, value); } }

        private void set(ref Color field, Color value)
        {
            if (field == value)
            {
                return;
            }
            field = value;
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
