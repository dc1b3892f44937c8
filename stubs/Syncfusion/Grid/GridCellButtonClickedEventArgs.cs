// Stand-in for Syncfusion.Windows.Forms.Grid.GridCellButtonClickedEventArgs (Syncfusion.Grid.Windows):
// a click on the button a cell model draws in a cell.

using System;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Data of GridDataBoundGrid.CellButtonClicked.
    /// </summary>
    public class GridCellButtonClickedEventArgs : EventArgs
    {
        internal GridCellButtonClickedEventArgs(int rowIndex)
        {
            RowIndex = rowIndex;
        }

        public int RowIndex { get; private set; }
    }
}
