// Stands in for the DevExpress grid: the cells of a row of a laid out grid view.
using System.Collections.ObjectModel;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>The cells of a row, in the order of the shown columns.</summary>
    public class GridCellInfoCollection : Collection<GridCellInfo>
    {
    }
}
