// Stands in for the DevExpress grid: what a grid view's saved layout keeps.
namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>What a grid view's saved layout keeps, and the version it is saved under.</summary>
    public class OptionsLayoutGrid
    {
        /// <summary>What is kept of the columns.</summary>
        public OptionsColumnLayout Columns { get; } = new OptionsColumnLayout();

        /// <summary>Whether every view option is kept.</summary>
        public bool StoreAllOptions { get; set; }

        /// <summary>The version saved with the layout; restoring a layout of another version raises LayoutUpgrade.</summary>
        public string LayoutVersion { get; set; } = string.Empty;
    }
}
