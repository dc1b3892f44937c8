/*
 * Card border painter for the layout view: it draws no card background and outlines each card as a
 * cut-corner polygon, using the corner radius of the hosting FxQuoteboardControl.
 */
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.Layout.Drawing;

namespace QUAREVIA.Trading.FxQuoteboard.UI
{
    internal sealed class FxQuoteboardFlatCardObjectPainter : FlatCardObjectPainter
    {
        #region · Constructor(s) ·

        public FxQuoteboardFlatCardObjectPainter(IPanelControlOwner owner, LayoutView view) : base(owner, view) { }

        #endregion

        #region · Overridden Methods ·

        protected override void DrawBackground(GroupObjectInfoArgs info)
        {
        }

        protected override void DrawBorder(GroupObjectInfoArgs info)
        {
            // The cast requires the grid control's direct parent to be an FxQuoteboardControl; a
            // parent of any other type throws here.
            var control = (FxQuoteboardControl)View.GridControl.Parent;
            var points = PaintingUtility.CalculateItemRegion(GetBorderBounds(info), control.CardPaintMetrics.CornerRadius);
            info.Graphics.DrawPolygon(info.Cache.GetPen(info.Appearance.BorderColor), points);
        }

        #endregion
    }
}
