// Stand-in for Syncfusion.Windows.Forms.Grid.GridQueryCellInfoEventArgs (Syncfusion.Grid.Windows):
// the grid asks for a cell's style and value before it shows the cell; handlers change Style.

using System;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Data of GridModel.QueryCellInfo.
    /// </summary>
    public class GridQueryCellInfoEventArgs : EventArgs
    {
        internal GridQueryCellInfoEventArgs(int rowIndex, int colIndex, GridStyleInfo style)
        {
            RowIndex = rowIndex;
            ColIndex = colIndex;
            Style = style;
        }

        public int RowIndex { get; private set; }

        public int ColIndex { get; private set; }

        /// <summary>
        /// The cell's style, holding what the column and the data give it so far.
        /// </summary>
        public GridStyleInfo Style { get; private set; }

        public bool Handled { get; set; }
    }
}
