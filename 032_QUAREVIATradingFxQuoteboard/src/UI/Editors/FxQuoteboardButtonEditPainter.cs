/*
 * Paints the button editor as a polygon with cut corners, taking the corner size from the
 * FxQuoteboardControl two levels above the owning control. Draw computes the polygon once into
 * _points and then hands over to the base painter. The base painter's border, content and button
 * callbacks all reuse those points, so Draw must run before them. The button fills the whole
 * polygon, using BackColor2 when pressed, and its glyph and caption are centered in the editor's
 * border rectangle.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.FxQuoteboard.Domain.Exception;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace QUAREVIA.Trading.FxQuoteboard.UI.Editors
{
    internal sealed class FxQuoteboardButtonEditPainter : ButtonEditPainter
    {
        #region · Overridden Methods ·

        protected override void DrawBorder(ControlGraphicsInfoArgs info)
        {
            info.Graphics.DrawPolygon(info.Cache.GetPen(info.ViewInfo.Appearance.BorderColor), _points);
        }

        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            info.ViewInfo.Appearance.BackColor = Color.Transparent; // avoid backColor paint, the backColor is already painted in Draw(ControlGraphicsInfoArgs)
            base.DrawContent(info);
        }

        #endregion

        #region · Overridden Methods ·

        /// <summary>
        /// Takes the corner radius from the control two levels above the editor. It falls back to 0
        /// when there is no such control, including when the owner has no parent.
        /// </summary>
        public override void Draw(ControlGraphicsInfoArgs info)
        {
            var cell = ((FxQuoteboardButtonEditViewInfo)info.ViewInfo).OwnerControl;
            var grandParentControl = (cell == null || cell.Parent == null ? null : cell.Parent.Parent) as FxQuoteboardControl;
            var cornerRadius = grandParentControl == null ? 0 : grandParentControl.CardPaintMetrics.CornerRadius;
            _points = PaintingUtility.CalculateItemRegion(info.Bounds, cornerRadius);
            base.Draw(info);
        }

        protected override void DrawButton(ButtonEditViewInfo viewInfo, EditorButtonObjectInfoArgs info)
        {
            // The background is drawn first so that the glyph and caption land on top of it.
            drawButtonBackground(info);
            drawButtonForeground(viewInfo.BorderRect, info);
        }

        #endregion

        #region · Private Members ·

        /// <summary>
        /// Polygon of the current editor bounds, set by Draw and read by DrawBorder and
        /// drawButtonBackground; it is null until the first Draw.
        /// </summary>
        private Point[] _points;

        private static void drawButtonForeground(Rectangle bounds, EditorButtonObjectInfoArgs info)
        {
            if (info.Button.Kind == ButtonPredefines.Glyph && info.IsImageExists)
            {
                PaintingUtility.DrawCenteredImage(info.Graphics, bounds, info.Button.Image);
            }
            if (!string.IsNullOrEmpty(info.Button.Caption))
            {
                var labelSize = info.Graphics.MeasureString(info.Button.Caption, info.Appearance.Font);
                // Centering uses float sizes and rounds by adding 0.5 before truncating; for
                // example, a 25.4-pixel-wide caption in a 60-wide rectangle at left 10 gives x
                // 27.3, which is drawn at 27 with width 26.
                var x = bounds.Left + (bounds.Width - labelSize.Width) / 2.0f;
                var y = bounds.Y + (bounds.Height - labelSize.Height) / 2.0f;
                var rect = new Rectangle((int)(x + 0.5f), (int)(y + 0.5f), (int)Math.Ceiling(labelSize.Width), (int)(labelSize.Height + 0.5f));
                info.Graphics.DrawString(info.Button.Caption, info.Appearance.Font, info.Cache.GetSolidBrush(info.Appearance.ForeColor), rect);
            }
        }

        private void drawButtonBackground(StyleObjectInfoArgs info)
        {
            var color = EnumUtil.Contains(info.State, ObjectState.Pressed) ? info.Appearance.BackColor2 : info.Appearance.BackColor;
            info.Graphics.FillPolygon(info.Cache.GetSolidBrush(color), _points);
        }
        #endregion
    }
}
