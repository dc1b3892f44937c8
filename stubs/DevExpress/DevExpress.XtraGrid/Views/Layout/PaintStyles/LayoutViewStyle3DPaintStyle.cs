// Stands in for the DevExpress grid: the Style3D paint style of a layout view.
using DevExpress.LookAndFeel;

namespace DevExpress.XtraGrid.Views.Layout.PaintStyles
{
    /// <summary>The Style3D paint style of a layout view; it draws cards as framed panels.</summary>
    public class LayoutViewStyle3DPaintStyle : LayoutViewPaintStyle
    {
        /// <summary>Creates the paint style of a view.</summary>
        public LayoutViewStyle3DPaintStyle(ISupportLookAndFeel owner, LayoutView view)
            : base(owner, view)
        {
        }

        /// <inheritdoc />
        internal override LookAndFeelStyle Style => LookAndFeelStyle.Style3D;
    }
}
