// Stand-in for Syncfusion.Windows.Forms.Grid.QueryColumnSortOrderEventHandler (Syncfusion.Grid.Windows).

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Handles the grid's question for a column header's sort arrow.
    /// </summary>
    public delegate void QueryColumnSortOrderEventHandler(object sender, QueryColumnSortOrderEventArgs e);
}
