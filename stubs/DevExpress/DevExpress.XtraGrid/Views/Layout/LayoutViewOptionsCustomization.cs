// Stands in for the DevExpress grid: what the user may change in a layout view.
namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>Whether the user may filter and sort a layout view.</summary>
    public class LayoutViewOptionsCustomization
    {
        /// <summary>Whether the user may filter.</summary>
        public bool AllowFilter { get; set; } = true;

        /// <summary>Whether the user may sort.</summary>
        public bool AllowSort { get; set; } = true;
    }
}
