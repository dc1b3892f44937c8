// Stands in for the DevExpress grid: the MixedXP paint style of a layout view.
using DevExpress.LookAndFeel;

namespace DevExpress.XtraGrid.Views.Layout.PaintStyles
{
    /// <summary>The MixedXP paint style of a layout view; it draws cards as framed panels.</summary>
    public class LayoutViewMixedXPPaintStyle : LayoutViewPaintStyle
    {
        /// <summary>Creates the paint style of a view.</summary>
        public LayoutViewMixedXPPaintStyle(ISupportLookAndFeel owner, LayoutView view)
            : base(owner, view)
        {
        }

        /// <inheritdoc />
        internal override LookAndFeelStyle Style => LookAndFeelStyle.WindowsXP;
    }
}
