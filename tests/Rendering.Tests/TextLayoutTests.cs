/*
 * Checks text measurement through FontHelper and FontDescription, and horizontal alignment through
 * the GDI+ renderer, using one shared font of size 14. Alignment is judged from the ink bounds of
 * "WWW" drawn at x 100 in a 200 by 40 bitmap, and the ranges leave a few pixels of slack.
 */
using System;
using System.Drawing;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Rendering;
using RColor = QUAREVIA.Framework.UI.Rendering.Color;

namespace Rendering.Tests
{
    /// <summary>
    /// How text is measured and placed: widths grow with the text, a width limit wraps it onto
    /// more lines, and the horizontal alignment puts the text after, around or before its point.
    /// </summary>
    [TestFixture]
    public class TextLayoutTests
    {
        private static readonly FontDescription _font = new FontDescription("DejaVu Sans", 14);

        [Test]
        public void MeasuredWidthGrowsWithTheTextAndAWidthLimitWrapsIt()
        {
            SizeD shortText = FontHelper.MeasureString("Bid", _font);
            SizeD longText = FontHelper.MeasureString("Bid Ask Last", _font);
            Assert.Greater(longText.Width, shortText.Width);
            Assert.AreEqual(shortText.Height, longText.Height, 0.5);
            // FontHelper and FontDescription.MeasureString must agree to within 0.001 for the same
            // text.
            Assert.AreEqual(shortText.Width, _font.MeasureString("Bid").Width, 0.001);

            using (var format = new StringFormat())
            {
                // A limit of half the one-line width forces a wrap. The result may exceed that
                // limit by at most one pixel and must be more than one and a half lines tall.
                SizeD wrapped = FontHelper.MeasureString("Bid Ask Last", _font, (int)(longText.Width / 2), format);
                Assert.LessOrEqual(wrapped.Width, longText.Width / 2 + 1);
                Assert.Greater(wrapped.Height, longText.Height * 1.5);
            }
        }

        [Test]
        public void HorizontalAlignmentPlacesTheTextAfterAroundOrBeforeItsPoint()
        {
            IRenderer renderer = new RenderManagerImpl(null).GetRenderer(RenderTargetType.WINFORMS);

            Rectangle near = inkOf(renderer, FontAlignment.Near);
            Rectangle center = inkOf(renderer, FontAlignment.Center);
            Rectangle far = inkOf(renderer, FontAlignment.Far);

            // Near ink starts at or just after x 100, Far ink ends at or about x 100, and the
            // midpoint of Center's ink lies within 4 pixels of it.
            Assert.That(near.Left, Is.InRange(100, 106));
            Assert.That(far.Right, Is.InRange(94, 101));
            Assert.That((center.Left + center.Right) / 2, Is.InRange(96, 104));
            // The same text, so the same width wherever it goes.
            Assert.AreEqual(near.Width, far.Width, 1);
            Assert.AreEqual(near.Width, center.Width, 1);
        }

        /// <summary>
        /// Renders "WWW" with the given alignment and returns its ink rectangle; the assertion
        /// fails the test if nothing was drawn.
        /// </summary>
        private static Rectangle inkOf(IRenderer renderer, FontAlignment alignment)
        {
            using (Bitmap bitmap = PixelProbe.Render(renderer, new Size(200, 40), render =>
            {
                render.Font(_font);
                render.FontColor(RColor.Black);
                render.FontHorizontalAlignment(alignment);
                render.DrawString("WWW", new PointD(100, 10));
            }))
            {
                Rectangle ink = PixelProbe.InkBounds(bitmap);
                Assert.IsFalse(ink.IsEmpty, "no text drawn");
                return ink;
            }
        }
    }
}
