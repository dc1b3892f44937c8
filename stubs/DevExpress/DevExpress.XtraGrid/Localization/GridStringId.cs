// Stands in for the DevExpress grid: identifiers of the grid's built-in menu items.
namespace DevExpress.XtraGrid.Localization
{
    /// <summary>Identifies a built-in menu item; the item carries its identifier as its Tag.</summary>
    public enum GridStringId
    {
        /// <summary>Sort the column ascending.</summary>
        MenuColumnSortAscending,

        /// <summary>Sort the column descending.</summary>
        MenuColumnSortDescending,

        /// <summary>Clear the column's sorting.</summary>
        MenuColumnClearSorting,

        /// <summary>Size the column to fit its content.</summary>
        MenuColumnBestFit,

        /// <summary>Size every column to fit its content.</summary>
        MenuColumnBestFitAllColumns
    }
}
