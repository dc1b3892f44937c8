// Stands in for the DevExpress grid: the master-detail options of a grid view.
namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>Whether rows may open detail views; this stand-in shows none.</summary>
    public class GridOptionsDetail
    {
        /// <summary>Whether rows may show details.</summary>
        public bool EnableMasterViewMode { get; set; } = true;

        /// <summary>Whether detail tabs show.</summary>
        public bool ShowDetailTabs { get; set; } = true;

        /// <summary>Whether details open where they fit.</summary>
        public bool SmartDetailExpand { get; set; } = true;
    }
}
