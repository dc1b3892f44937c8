// Stands in for the DevExpress grid: the Skin paint style of a layout view.
using DevExpress.LookAndFeel;

namespace DevExpress.XtraGrid.Views.Layout.PaintStyles
{
    /// <summary>The Skin paint style of a layout view; it draws cards as framed panels.</summary>
    public class LayoutViewSkinPaintStyle : LayoutViewPaintStyle
    {
        /// <summary>Creates the paint style of a view.</summary>
        public LayoutViewSkinPaintStyle(ISupportLookAndFeel owner, LayoutView view)
            : base(owner, view)
        {
        }

        /// <inheritdoc />
        internal override LookAndFeelStyle Style => LookAndFeelStyle.Skin;
    }
}
