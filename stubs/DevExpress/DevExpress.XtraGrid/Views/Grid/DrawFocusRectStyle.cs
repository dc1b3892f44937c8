// Stands in for the DevExpress grid: how a grid view marks the focus.
namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>How a grid view marks the focus when it has it.</summary>
    public enum DrawFocusRectStyle
    {
        /// <summary>With no frame.</summary>
        None,

        /// <summary>With a frame around the focused cell.</summary>
        CellFocus,

        /// <summary>With a frame around the focused row.</summary>
        RowFocus
    }
}
