// Stand-in for Syncfusion.Windows.Forms.Grid.GridCurrentCellActivatingEventArgs
// (Syncfusion.Grid.Windows): a cell is about to become the active current cell; cancelling leaves
// no cell active.

using System.ComponentModel;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Data of GridDataBoundGrid.CurrentCellActivating.
    /// </summary>
    public class GridCurrentCellActivatingEventArgs : CancelEventArgs
    {
        internal GridCurrentCellActivatingEventArgs(int rowIndex)
        {
            RowIndex = rowIndex;
        }

        public int RowIndex { get; private set; }
    }
}
