// Stands in for the DevExpress grid: the layout and paint data of a column header.
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Drawing
{
    /// <summary>A column header of a view's layout: its column, bounds, caption, appearance and state.</summary>
    public class GridColumnInfoArgs : HeaderObjectInfoArgs
    {
        /// <summary>Creates the header of a column; null for the indicator or the empty space.</summary>
        public GridColumnInfoArgs(GridColumn column)
        {
            Column = column;
        }

        /// <summary>The column.</summary>
        public GridColumn Column { get; }

        /// <summary>What the header stands for.</summary>
        public GridColumnInfoType Type { get; set; }
    }
}
