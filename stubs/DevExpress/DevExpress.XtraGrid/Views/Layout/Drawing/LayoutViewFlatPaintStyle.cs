// Stands in for the DevExpress grid: the flat paint style of a layout view.
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Views.Layout.PaintStyles;

namespace DevExpress.XtraGrid.Views.Layout.Drawing
{
    /// <summary>The flat paint style of a layout view: cards are drawn by a <see cref="FlatCardObjectPainter"/>.</summary>
    public class LayoutViewFlatPaintStyle : LayoutViewPaintStyle
    {
        /// <summary>Creates the paint style of a view.</summary>
        public LayoutViewFlatPaintStyle(ISupportLookAndFeel owner, LayoutView view)
            : base(owner, view)
        {
        }

        /// <inheritdoc />
        internal override LookAndFeelStyle Style => LookAndFeelStyle.Flat;

        /// <summary>Makes the flat painter of card borders.</summary>
        public override GroupObjectPainter CreateCardBorderPainter(IPanelControlOwner owner, LayoutView view)
        {
            return new FlatCardObjectPainter(owner, view);
        }
    }
}
