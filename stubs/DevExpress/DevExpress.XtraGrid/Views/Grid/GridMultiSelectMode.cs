// Stands in for the DevExpress grid: what a grid view selects when several things may be selected.
namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>Whether a multi-select grid view selects rows or cells.</summary>
    public enum GridMultiSelectMode
    {
        /// <summary>Whole rows.</summary>
        RowSelect,

        /// <summary>Single cells.</summary>
        CellSelect
    }
}
