// Stands in for the DevExpress grid: the UltraFlat paint style of a layout view.
using DevExpress.LookAndFeel;

namespace DevExpress.XtraGrid.Views.Layout.PaintStyles
{
    /// <summary>The UltraFlat paint style of a layout view; it draws cards as framed panels.</summary>
    public class LayoutViewUltraFlatPaintStyle : LayoutViewPaintStyle
    {
        /// <summary>Creates the paint style of a view.</summary>
        public LayoutViewUltraFlatPaintStyle(ISupportLookAndFeel owner, LayoutView view)
            : base(owner, view)
        {
        }

        /// <inheritdoc />
        internal override LookAndFeelStyle Style => LookAndFeelStyle.UltraFlat;
    }
}
