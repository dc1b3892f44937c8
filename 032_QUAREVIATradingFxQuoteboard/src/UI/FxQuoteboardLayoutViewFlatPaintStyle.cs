/*
 * Flat paint style for the layout view that hands out FxQuoteboardFlatCardObjectPainter as the
 * card border painter, so cards get the cut-corner outline and no background.
 */
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.Layout.Drawing;

namespace QUAREVIA.Trading.FxQuoteboard.UI
{
    /// <summary>
    /// Replaces standard <see cref="FlatCardObjectPainter"/> with <see cref="FxQuoteboardFlatCardObjectPainter"/>.
    /// </summary>
    internal sealed class FxQuoteboardLayoutViewFlatPaintStyle : LayoutViewFlatPaintStyle
    {
        #region · Constructors ·

        public FxQuoteboardLayoutViewFlatPaintStyle(ISupportLookAndFeel owner, LayoutView view) : base(owner, view)
        {
        }

        #endregion

        #region · Public Members ·

        /// <summary>
        /// The owner and view given to the style are passed straight to the painter.
        /// </summary>
        public override GroupObjectPainter CreateCardBorderPainter(IPanelControlOwner owner, LayoutView view)
        {
            return new FxQuoteboardFlatCardObjectPainter(owner, view);
        }

        #endregion
    }
}
