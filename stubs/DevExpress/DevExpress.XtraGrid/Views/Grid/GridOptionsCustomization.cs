// Stands in for the DevExpress grid: what the user may change in a grid view.
namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>What the user may change: filtering, grouping, sorting by a header click, moving and hiding columns.</summary>
    public class GridOptionsCustomization
    {
        /// <summary>Whether the user may filter.</summary>
        public bool AllowFilter { get; set; } = true;

        /// <summary>Whether the user may group.</summary>
        public bool AllowGroup { get; set; } = true;

        /// <summary>Whether a header click sorts.</summary>
        public bool AllowSort { get; set; } = true;

        /// <summary>Whether the user may drag column headers to other places.</summary>
        public bool AllowColumnMoving { get; set; } = true;

        /// <summary>Whether dragging a header off the view hides its column.</summary>
        public bool AllowQuickHideColumns { get; set; } = true;
    }
}
