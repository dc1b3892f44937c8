// Stands in for the DevExpress grid: what a saved layout keeps of the columns.
namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>What a saved layout keeps of the columns and what restoring does with columns it does not list.</summary>
    public class OptionsColumnLayout
    {
        /// <summary>Whether restoring removes the columns the layout does not list.</summary>
        public bool RemoveOldColumns { get; set; } = true;

        /// <summary>Whether every column option is kept.</summary>
        public bool StoreAllOptions { get; set; }

        /// <summary>Whether the appearances are kept.</summary>
        public bool StoreAppearance { get; set; }

        /// <summary>Whether the positions and widths are kept.</summary>
        public bool StoreLayout { get; set; } = true;
    }
}
