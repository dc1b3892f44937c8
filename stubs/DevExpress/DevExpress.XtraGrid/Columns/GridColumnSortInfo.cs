// Stands in for the DevExpress grid: a column and its sort direction.
using DevExpress.Data;

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>A column of a view's sorting and its direction.</summary>
    public class GridColumnSortInfo
    {
        /// <summary>Creates the sorting of a column.</summary>
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder)
        {
            Column = column;
            SortOrder = sortOrder;
        }

        /// <summary>The column.</summary>
        public GridColumn Column { get; }

        /// <summary>The direction.</summary>
        public ColumnSortOrder SortOrder { get; internal set; }
    }
}
