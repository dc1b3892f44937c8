// Stands in for the DevExpress grid: a cell, named by its row handle and column.
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>A cell: a row handle and a column.</summary>
    public class GridCell
    {
        /// <summary>Creates a cell.</summary>
        public GridCell(int rowHandle, GridColumn column)
        {
            RowHandle = rowHandle;
            Column = column;
        }

        /// <summary>The row handle.</summary>
        public int RowHandle { get; }

        /// <summary>The column.</summary>
        public GridColumn Column { get; }
    }
}
