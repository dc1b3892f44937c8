// Stands in for the DevExpress grid: a data row of a laid out grid view, with its cells.
namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>A data row of a laid out grid view, with its cells.</summary>
    public class GridDataRowInfo : GridRowInfo
    {
        /// <summary>The cells, in the order of the shown columns.</summary>
        public GridCellInfoCollection Cells { get; } = new GridCellInfoCollection();
    }
}
