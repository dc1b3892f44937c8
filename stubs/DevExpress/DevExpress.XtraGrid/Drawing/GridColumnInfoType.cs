// Stands in for the DevExpress grid: what a header of the layout stands for.
namespace DevExpress.XtraGrid.Drawing
{
    /// <summary>What a column or band header of a view's layout stands for.</summary>
    public enum GridColumnInfoType
    {
        /// <summary>A column or band of data.</summary>
        ColumnBody,

        /// <summary>The row indicator at the left.</summary>
        Indicator,

        /// <summary>The space right of the last column.</summary>
        EmptyColumn,

        /// <summary>A header of row headers.</summary>
        RowHeader
    }
}
