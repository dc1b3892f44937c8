// Stand-in for Syncfusion.Windows.Forms.Grid.GridMergeCellDirection (Syncfusion.Grid.Windows): which neighbour cells with equal values a cell merges with; the replacement stores the setting and does not merge.

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Which neighbour cells with equal values a cell merges with; the replacement stores the setting and does not merge.
    /// </summary>
    public enum GridMergeCellDirection
    {
        RowsInColumn
    }
}
