// Stand-in for Syncfusion.Windows.Forms.Grid.QueryColumnSortOrderEventArgs (Syncfusion.Grid.Windows):
// the grid asks which sort arrow a column header shows.

using System;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Data of GridDataBoundGrid.QueryColumnSortOrder.
    /// </summary>
    public class QueryColumnSortOrderEventArgs : EventArgs
    {
        internal QueryColumnSortOrderEventArgs(int colIndex, SortOrder sortOrder)
        {
            ColIndex = colIndex;
            SortOrder = sortOrder;
        }

        public int ColIndex { get; private set; }

        /// <summary>
        /// The arrow shown; the sort of the bound list until a handler sets it.
        /// </summary>
        public SortOrder SortOrder { get; set; }

        public bool Handled { get; set; }
    }
}
