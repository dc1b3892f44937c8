/*
 * Builds arrow and list glyph bitmaps on demand and keeps them keyed by color and height, plus
 * direction for arrows, so repeated requests return the same Image instance. The cache owns every
 * image it returns. Clear and Dispose dispose all of those images and empty both maps, so callers
 * must not dispose cached images or use them after Clear.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Trading.FxQuoteboard.Domain.Exception;

namespace QUAREVIA.Trading.FxQuoteboard.UI
{
    /// <summary>
    /// Creates and caches arrow and list images by color and height.
    /// </summary>
    internal sealed class ImageCache : IDisposable
    {
        #region · Constructors ·

        public ImageCache()
        {
            // Tuple keys compare by value, but Color equality also compares the color name, so a
            // named color and the same ARGB value built with FromArgb become separate entries.
            _arrowImageMap = new Dictionary<Tuple<Color, bool, int>, Image>();
            _listImageMap = new Dictionary<Tuple<Color, int>, Image>();
        }

        #endregion

        #region · Public Members ·

        /// <summary>
        /// Builds the image for specified attributes;
        /// </summary>
        public Image GetOrCreateArrowImage(Color color, bool isUp, int height)
        {
            // Zero or negative heights are rejected before any lookup, since they would produce
            // empty or invalid bitmap sizes.
            if (height <= 0)
            {
                throw ExceptionUtility.CreateAndLog(nameof(ImageCache), nameof(GetOrCreateArrowImage), $"Image height should be positive.");
            }

            var key = new Tuple<Color, bool, int>(color, isUp, height);
            Image image;
            if (!_arrowImageMap.TryGetValue(key, out image))
            {
                image = createArrowImage(color, isUp, height);
                _arrowImageMap[key] = image;
            }
            return image;
        }

        /// <summary>
        /// Builds the image for specified attributes;
        /// </summary>
        public Image GetOrCreateListImage(Color color, int height)
        {
            if (height <= 0)
            {
                throw ExceptionUtility.CreateAndLog(nameof(ImageCache), nameof(GetOrCreateListImage), $"Image height should be positive.");
            }

            var key = new Tuple<Color, int>(color, height);
            Image image;
            if (!_listImageMap.TryGetValue(key, out image))
            {
                image = createListImage(color, height);
                _listImageMap[key] = image;
            }
            return image;
        }

        public void Clear()
        {
            foreach (var image in _arrowImageMap.Values)
            {
                image.Dispose();
            }
            _arrowImageMap.Clear();
            foreach (var image in _listImageMap.Values)
            {
                image.Dispose();
            }
            _listImageMap.Clear();
        }

        #endregion

        #region · IDisposable Members ·

        public void Dispose()
        {
            Clear();
        }

        #endregion

        #region · Private Members ·

        private readonly Dictionary<Tuple<Color, bool, int>, Image> _arrowImageMap;
        private readonly Dictionary<Tuple<Color, int>, Image> _listImageMap;

        private static Image createArrowImage(Color color, bool isUp, int height)
        {
            // The width is twice the height minus one, which keeps it odd with a single center
            // column. For example, height 5 gives a 9 by 5 image, and the up arrow uses points
            // (0,4), (4,0) and (8,4).
            var imageSize = new Size((height * 2) - 1, height);
            Point point1, point2, point3;
            if (isUp)
            {
                point1 = new Point(0, imageSize.Height - 1);
                point2 = new Point(imageSize.Width / 2, 0);
                point3 = new Point(imageSize.Width - 1, imageSize.Height - 1);
            }
            else
            {
                point1 = new Point(0, 0);
                point2 = new Point(imageSize.Width / 2, imageSize.Height - 1);
                point3 = new Point(imageSize.Width - 1, 0);
            }
            Graphics graphics = null;
            Brush fillBrush = null;
            Pen drawPen = null;
            try
            {
                var image = new Bitmap(imageSize.Width, imageSize.Height);
                graphics = Graphics.FromImage(image);
                fillBrush = new SolidBrush(color);
                drawPen = new Pen(color);
                // The outline in the same color adds the triangle's edge pixels on top of the
                // fill.
                graphics.FillPolygon(fillBrush, new[] { point1, point2, point3 });
                graphics.DrawPolygon(drawPen, new[] { point1, point2, point3 });
                // The bitmap is returned undisposed, while the graphics, brush and pen are
                // released in finally.
                return image;
            }
            finally
            {
                DisposeUtility.Dispose(ref graphics);
                DisposeUtility.Dispose(ref fillBrush);
                DisposeUtility.Dispose(ref drawPen);
            }
        }

        private static Image createListImage(Color color, int height)
        {
            var width = height;
            var dashHeight = (int)(height / 5.5f); // designer images have proportions 3,5:33,5:3,5 l.e. 1:10:1
            dashHeight = Math.Max(dashHeight, 1);
            // Worked example for height 22: dash height is (int)(22/5.5) = 4, spacing is 2 and the
            // stack is 4*4 + 3*2 = 22, so the dash tops are 0, 6, 12 and 18.
            var spaceHeight = (int)Math.Max(0.5f * dashHeight, 1);
            var dashCount = 4;
            // For small heights the stack can be taller than the image. Height 4 gives dash 1,
            // spacing 1 and stack 7, so the top offset is (4-7)/2 = -1 and part of the dashes
            // falls outside the bitmap.
            var imageHeight = dashHeight * dashCount + 3 * spaceHeight;
            // At height 22 the dash height of 4 is below 5.5, so each row is a 4-pixel left
            // square, a 2-pixel gap and a 16-pixel bar; otherwise each row is one full-width dash.
            var isDashLeftAlign = dashHeight < height * 0.25; // designer images have narrow left dash
            var dashWidthLeft = isDashLeftAlign ? dashHeight : width;
            Graphics graphics = null;
            Brush brush = null;
            try
            {
                var image = new Bitmap(width, height);
                graphics = Graphics.FromImage(image);
                brush = new SolidBrush(color);
                for (var index = 0; index < dashCount; index++)
                {
                    var dashTop = (height - imageHeight) / 2 + index * (dashHeight + spaceHeight);
                    graphics.FillRectangle(brush, 0, dashTop, dashWidthLeft, dashHeight);
                    if (isDashLeftAlign)
                    {
                        graphics.FillRectangle(brush, dashWidthLeft + spaceHeight, dashTop, width - dashWidthLeft - spaceHeight, dashHeight);
                    }
                }
                return image;
            }
            finally
            {
                DisposeUtility.Dispose(ref graphics);
                DisposeUtility.Dispose(ref brush);
            }
        }
        #endregion
    }
}
