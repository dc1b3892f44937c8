// Stands in for the DevExpress grid: how much of a row a view shows.
namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>How much of a row the view shows.</summary>
    public enum RowVisibleState
    {
        /// <summary>None of it.</summary>
        Hidden,

        /// <summary>All of it.</summary>
        Visible,

        /// <summary>Part of it.</summary>
        Partially
    }
}
