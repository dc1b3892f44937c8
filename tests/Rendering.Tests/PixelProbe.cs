/*
 * Draws into an off-screen bitmap through an IRenderer and reads the pixels back, so tests can
 * check colours and the extent of what was drawn. Render wraps the caller's drawing in BeginRender
 * and EndRender while holding the renderer's SyncRoot. InkBounds and Argb then inspect the bitmap
 * that Render returns, and the caller disposes it.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.UI.Rendering;

namespace Rendering.Tests
{
    /// <summary>
    /// Renders a drawing through the GDI+ renderer of a render manager into a bitmap, and reads
    /// the ink back.
    /// </summary>
    internal static class PixelProbe
    {
        public static Bitmap Render(IRenderer renderer, Size size, Action<IRender> draw)
        {
            var bitmap = new Bitmap(size.Width, size.Height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                // The white fill is the background that InkBounds measures against.
                graphics.Clear(System.Drawing.Color.White);
                lock (renderer.SyncRoot)
                {
                    renderer.BeginRender(graphics, null);
                    try
                    {
                        draw(renderer.RenderInterface);
                    }
                    finally
                    {
                        // EndRender sits in finally, so a draw that throws still closes the render
                        // before the lock is released.
                        renderer.EndRender();
                    }
                }
            }
            return bitmap;
        }

        /// <summary>
        /// The smallest rectangle holding every pixel that is not white; empty when there is none.
        /// </summary>
        public static Rectangle InkBounds(Bitmap bitmap)
        {
            int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    System.Drawing.Color c = bitmap.GetPixel(x, y);
                    // Any channel below 200 counts as ink, so near-white pixels are ignored, while
                    // pure red (255, 0, 0) counts through G and B.
                    if (c.R < 200 || c.G < 200 || c.B < 200)
                    {
                        left = Math.Min(left, x);
                        top = Math.Min(top, y);
                        right = Math.Max(right, x);
                        bottom = Math.Max(bottom, y);
                    }
                }
            }
            // right stays -1 only when nothing counted. FromLTRB takes exclusive edges, hence the
            // +1: ink in columns 10 to 30 gives width 21.
            return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
        }

        public static int Argb(Bitmap bitmap, int x, int y)
        {
            return bitmap.GetPixel(x, y).ToArgb();
        }
    }
}
