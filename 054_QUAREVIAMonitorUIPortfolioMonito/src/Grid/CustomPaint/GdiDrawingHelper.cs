/*
 * GDI helpers working on a raw device-context handle. One selects a rectangular clip region. The
 * others invert either a filled area or a rectangle's outline of a given width through PatBlt.
 */
using System.Drawing;

using QUAREVIA.Framework.UI.Controls.Utility;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint
{
    internal static class GdiDrawingHelper
    {
        /// <summary>
        /// Raster-operation code that FillInvertedRectangle passes to PatBlt.
        /// </summary>
        private const int PAT_INVERT = 5898313;

        public static void SetClippingRectangle(nint deviceContext, Rectangle rectangle)
        {
            using (var region = new Win32Region(rectangle))
                Win32.SelectClipRgn(deviceContext, region.Handle);
        }

        public static void FillInvertedRectangle(nint dc, int x, int y, int width, int height)
        {
            Win32.PatBlt(dc, x, y, width, height, PAT_INVERT);
        }

        /// <summary>
        /// Inverts four strips: left and right span the full height, while top and bottom sit
        /// between them, so no pixel is inverted twice; e.g. a 100x20 rectangle with frame 2 gets
        /// top and bottom strips 96 wide.
        /// </summary>
        public static void DrawInvertedRectangle(nint dc, Rectangle rectangle, int frameWidth)
        {
            // left
            FillInvertedRectangle(dc, rectangle.X, rectangle.Y, frameWidth, rectangle.Height);
            // top
            FillInvertedRectangle(dc, rectangle.X + frameWidth, rectangle.Y, rectangle.Width - frameWidth * 2, frameWidth);
            // bottom
            FillInvertedRectangle(dc, rectangle.X + frameWidth, rectangle.Bottom - frameWidth, rectangle.Width - frameWidth * 2, frameWidth);
            // right
            FillInvertedRectangle(dc, rectangle.Right - frameWidth, rectangle.Y, frameWidth, rectangle.Height);
        }
    }
}
