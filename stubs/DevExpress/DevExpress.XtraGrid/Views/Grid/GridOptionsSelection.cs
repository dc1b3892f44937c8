// Stands in for the DevExpress grid: the selection options of a grid view.
namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>Whether several rows or cells may be selected, and how selection and focus are painted.</summary>
    public class GridOptionsSelection
    {
        /// <summary>Whether the focused cell is painted with the FocusedCell appearance.</summary>
        public bool EnableAppearanceFocusedCell { get; set; } = true;

        /// <summary>Whether the focused row is painted with the FocusedRow appearance.</summary>
        public bool EnableAppearanceFocusedRow { get; set; } = true;

        /// <summary>Whether selected rows of an unfocused grid are painted with the HideSelectionRow appearance.</summary>
        public bool EnableAppearanceHideSelection { get; set; } = true;

        /// <summary>Whether several rows or cells may be selected.</summary>
        public bool MultiSelect { get; set; }

        /// <summary>Whether rows or cells are selected.</summary>
        public GridMultiSelectMode MultiSelectMode { get; set; }

        /// <summary>Whether the focused cell is painted as not selected.</summary>
        public bool InvertSelection { get; set; }

        /// <summary>Whether a click on the row indicator selects the row.</summary>
        public bool UseIndicatorForSelection { get; set; } = true;
    }
}
