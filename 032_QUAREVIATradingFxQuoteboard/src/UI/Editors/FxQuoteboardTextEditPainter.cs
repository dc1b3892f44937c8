/*
 * Paints the text editor as a white polygon with cut corners, outlined in the border color. Draw
 * reads the corner size from the FxQuoteboardControl two levels above the owning control and
 * stores it in _cornerRadius. The base painter then calls DrawBorder and DrawContent, which each
 * rebuild the polygon from their own bounds.
 */
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.FxQuoteboard.Domain.Exception;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;

namespace QUAREVIA.Trading.FxQuoteboard.UI.Editors
{
    internal sealed class FxQuoteboardTextEditPainter : TextEditPainter
    {
        public override void Draw(ControlGraphicsInfoArgs info)
        {
            var cell = ((FxQuoteboardTextEditViewInfo)info.ViewInfo).OwnerControl;
            var grandParentControl = (cell == null || cell.Parent == null ? null : cell.Parent.Parent) as FxQuoteboardControl;
            // When there is no such grandparent, or no owner, the radius is 0 and the corners stay
            // square.
            _cornerRadius = grandParentControl == null ? 0 : grandParentControl.CardPaintMetrics.CornerRadius;
            base.Draw(info);
        }

        protected override void DrawBorder(ControlGraphicsInfoArgs info)
        {
            var points = PaintingUtility.CalculateItemRegion(info.Bounds, _cornerRadius);
            info.Graphics.DrawPolygon(info.Cache.GetPen(info.ViewInfo.Appearance.BorderColor), points);
        }

        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            var points = PaintingUtility.CalculateItemRegion(info.Bounds, _cornerRadius);
            info.Graphics.FillPolygon(info.Cache.GetSolidBrush(Color.White), points);
            info.ViewInfo.Appearance.BackColor = Color.Transparent; // avoid backColor paint, the backColor is already painted above
            base.DrawContent(info);
        }

        /// <summary>
        /// Shared between Draw and the border and content callbacks of the same paint pass.
        /// </summary>
        private int _cornerRadius;
    }
}
