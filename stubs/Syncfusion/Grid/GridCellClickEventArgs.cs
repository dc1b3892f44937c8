// Stand-in for Syncfusion.Windows.Forms.Grid.GridCellClickEventArgs (Syncfusion.Grid.Windows): a
// click on a grid cell; cancelling it stops what the click would do (select, move, sort).

using System.ComponentModel;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Data of GridDataBoundGrid.CellClick and CellDoubleClick.
    /// </summary>
    public class GridCellClickEventArgs : CancelEventArgs
    {
        internal GridCellClickEventArgs(int rowIndex, int colIndex)
        {
            RowIndex = rowIndex;
            ColIndex = colIndex;
        }

        public int RowIndex { get; private set; }

        public int ColIndex { get; private set; }
    }
}
