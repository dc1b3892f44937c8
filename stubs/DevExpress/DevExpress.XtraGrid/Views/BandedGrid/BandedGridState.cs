// Stands in for the DevExpress grid: what the mouse is doing in a banded grid view.
namespace DevExpress.XtraGrid.Views.BandedGrid
{
    /// <summary>What the mouse is doing in a banded view.</summary>
    public enum BandedGridState
    {
        /// <summary>Nothing in particular.</summary>
        Normal,

        /// <summary>A column header is pressed.</summary>
        ColumnDown,

        /// <summary>A column header is dragged.</summary>
        ColumnDragging,

        /// <summary>A column is sized.</summary>
        ColumnSizing,

        /// <summary>A band header is pressed.</summary>
        BandDown,

        /// <summary>A band header is dragged.</summary>
        BandDragging,

        /// <summary>A band is sized.</summary>
        BandSizing,

        /// <summary>A cell is edited.</summary>
        Editing
    }
}
