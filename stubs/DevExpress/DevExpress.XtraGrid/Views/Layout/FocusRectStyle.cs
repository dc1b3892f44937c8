// Stands in for the DevExpress grid: how a layout view marks its focused card.
namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>How a layout view marks its focused card when it has the focus.</summary>
    public enum FocusRectStyle
    {
        /// <summary>With a frame inside the focused card.</summary>
        Default,

        /// <summary>With no frame.</summary>
        None
    }
}
