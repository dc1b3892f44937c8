/*
 * Geometry helpers shared by the quoteboard painters: the cut-corner polygon used for cards and
 * editors, centered image drawing, and a two-line inner shadow.
 */
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.UI.Controls.Utility;
using DevExpress.Utils.Drawing;

namespace QUAREVIA.Trading.FxQuoteboard.UI
{
    internal static class PaintingUtility
    {
        #region · Public Methods ·

        public static Point[] CalculateItemRegion(Rectangle bounds, int cornerRadius)
        {
            // A 1-pixel pen gives an offset of 0 and shrinks the width and height by 1, so the
            // right and bottom edges fall on the last pixel inside bounds.
            var rect = GetAdjustedRectangle(bounds, 1.0f);
            // Eight points in clockwise order, with the corners cut by straight lines rather than
            // arcs. Bounds (0,0,100,20) with radius 3 give (3,0), (96,0), (99,3), (99,16),
            // (96,19), (3,19), (0,16) and (0,3). Radius 0 yields a rectangle with each corner
            // listed twice.
            return new List<Point>(8)
            {
                new Point(rect.Left + cornerRadius, rect.Top),
                new Point(rect.Right - cornerRadius, rect.Top),
                new Point(rect.Right, rect.Top + cornerRadius),
                new Point(rect.Right, rect.Bottom - cornerRadius),
                new Point(rect.Right - cornerRadius, rect.Bottom),
                new Point(rect.Left + cornerRadius, rect.Bottom),
                new Point(rect.Left, rect.Bottom - cornerRadius),
                new Point(rect.Left, rect.Top + cornerRadius)
            }.ToArray();
        }

        /// <summary>
        /// Draws image in an area. Calculates center coordinates and calls <see cref="Graphics.DrawImage(Image,int,int)"/>.
        /// </summary>
        public static void DrawCenteredImage(Graphics graphics, Rectangle bounds, Image image)
        {
            if (graphics == null || image == null || bounds == Rectangle.Empty)
            {
                return;
            }
            // Uses integer division; for example, bounds (10,10,20,20) and a 9 by 5 image draw at
            // (15,17). An image larger than the bounds gets a coordinate before the bounds' origin
            // and spills over the edges.
            var x = bounds.X + (bounds.Width - image.Width) / 2;
            var y = bounds.Y + (bounds.Height - image.Height) / 2;
            graphics.DrawImage(image, x, y);
        }

        /// <summary>
        /// Draws 2 lines to make top-right line bolder than canceled order area.
        /// </summary>
        public static void DrawBorderShadow(GraphicsCache cache, Rectangle bounds)
        {
            var rect = bounds;
            // Inset by one pixel so the top and left lines sit just inside the border.
            rect.Inflate(-1, -1);
            var pen = cache.GetPen(ORDER_SIZE_FIELD_SHADOW_COLOR);
            cache.Graphics.DrawLine(pen, rect.X, rect.Y, rect.Right - 1, rect.Y);
            cache.Graphics.DrawLine(pen, rect.X, rect.Y, rect.X, rect.Bottom - 1);
        }

        public static Rectangle GetAdjustedRectangle(Rectangle bounds, float penWidth)
        {
            var pixelOffset = (int)(penWidth / 2);
            bounds.Offset(-pixelOffset, -pixelOffset);
            return new Rectangle(bounds.X, bounds.Y, bounds.Width - (int)penWidth, bounds.Height - (int)penWidth);
        }

        #endregion

        #region · Private Members ·

        private static readonly Color ORDER_SIZE_FIELD_SHADOW_COLOR = Color.FromArgb(0xFF, 0xE5, 0xE5, 0xE5);

        #endregion
    }
}
