// Stands in for the DevExpress grid: when the buttons of a cell's editor show.
namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>When the buttons of a cell's editor are drawn in the cell.</summary>
    public enum ShowButtonModeEnum
    {
        /// <summary>As the view decides: in the focused cell.</summary>
        Default,

        /// <summary>In every cell.</summary>
        ShowAlways,

        /// <summary>In the cells of the focused row.</summary>
        ShowForFocusedRow,

        /// <summary>In the focused cell.</summary>
        ShowForFocusedCell,

        /// <summary>Only in the open editor.</summary>
        ShowOnlyInEditor
    }
}
