/*
 * Layout control implementor for FxQuoteboardLayoutView whose paint style list ends with
 * FxQuoteboardLayoutViewFlatPaintStyle. That LayoutViewFlatPaintStyle subclass brings in the
 * custom card border painter.
 */
using DevExpress.XtraGrid.Views.Layout.Drawing;
using DevExpress.XtraGrid.Views.Layout.PaintStyles;
using DevExpress.XtraLayout;

namespace QUAREVIA.Trading.FxQuoteboard.UI
{
    /// <summary>
    /// Replaces standard <see cref="LayoutViewFlatPaintStyle"/> with <see cref="FxQuoteboardLayoutViewFlatPaintStyle"/>.
    /// </summary>
    internal sealed class FxQuoteboardLayoutViewLayoutControlImplementor : LayoutViewLayoutControlImplementor
    {
        #region · Constructors ·

        public FxQuoteboardLayoutViewLayoutControlImplementor(ILayoutControlOwner owner) : base(owner)
        {
        }

        #endregion

        #region · Overridden Methods ·

        protected override void InitializePaintStyles()
        {
            // Without a look-and-feel owner, no paint style is added at all.
            var supportLookAndFeelElement = owner.GetISupportLookAndFeel();
            if (supportLookAndFeelElement == null)
            {
                return;
            }

            // Each style is built with the same look-and-feel owner and view, and the order here
            // becomes the order of PaintStyles.
            PaintStyles.Add(new LayoutViewSkinPaintStyle(supportLookAndFeelElement, View));
            PaintStyles.Add(new LayoutViewWindowsXPPaintStyle(supportLookAndFeelElement, View));
            PaintStyles.Add(new LayoutViewMixedXPPaintStyle(supportLookAndFeelElement, View));
            PaintStyles.Add(new LayoutViewOffice2003PaintStyle(supportLookAndFeelElement, View));
            PaintStyles.Add(new LayoutViewStyle3DPaintStyle(supportLookAndFeelElement, View));
            PaintStyles.Add(new LayoutViewUltraFlatPaintStyle(supportLookAndFeelElement, View));
            // Selecting the flat style from this list paints cards through
            // FxQuoteboardFlatCardObjectPainter.
            PaintStyles.Add(new FxQuoteboardLayoutViewFlatPaintStyle(supportLookAndFeelElement, View));
        }

        #endregion
    }
}
