// Stands in for the DevExpress grid: when a view shows a scroll bar.
namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>When a view shows a scroll bar.</summary>
    public enum ScrollVisibility
    {
        /// <summary>Never; the view can still be scrolled by the keys.</summary>
        Never,

        /// <summary>Always.</summary>
        Always,

        /// <summary>When the content does not fit.</summary>
        Auto
    }
}
