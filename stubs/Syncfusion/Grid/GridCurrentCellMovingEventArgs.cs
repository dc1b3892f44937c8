// Stand-in for Syncfusion.Windows.Forms.Grid.GridCurrentCellMovingEventArgs (Syncfusion.Grid.Windows):
// the current cell is about to move; cancelling keeps it where it is.

using System.ComponentModel;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Data of GridDataBoundGrid.CurrentCellMoving.
    /// </summary>
    public class GridCurrentCellMovingEventArgs : CancelEventArgs
    {
        internal GridCurrentCellMovingEventArgs(int rowIndex)
        {
            RowIndex = rowIndex;
        }

        /// <summary>
        /// The row the current cell moves to.
        /// </summary>
        public int RowIndex { get; private set; }
    }
}
