// Stands in for the DevExpress grid: the behaviour options of a layout view.
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>When a layout view shows its scroll bar.</summary>
    public class LayoutViewOptionsBehavior
    {
        /// <summary>When the scroll bar shows.</summary>
        public ScrollVisibility ScrollVisibility { get; set; } = ScrollVisibility.Auto;
    }
}
