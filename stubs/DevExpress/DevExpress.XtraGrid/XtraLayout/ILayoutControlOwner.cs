// Stands in for the DevExpress layout control: the owner of a layout, which supplies the look and feel.
using DevExpress.LookAndFeel;

namespace DevExpress.XtraLayout
{
    /// <summary>The owner of a layout; it supplies the look and feel the layout paints in.</summary>
    public interface ILayoutControlOwner
    {
        /// <summary>The object whose look and feel the layout paints in, or null.</summary>
        ISupportLookAndFeel GetISupportLookAndFeel();
    }
}
