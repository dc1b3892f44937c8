// Stand-in for Syncfusion.Windows.Forms.Grid.GridCellClickEventHandler (Syncfusion.Grid.Windows).

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Handles a click on a grid cell.
    /// </summary>
    public delegate void GridCellClickEventHandler(object sender, GridCellClickEventArgs e);
}
