/*
 * Supplies a hand icon bitmap recolored to a requested color and keeps a single cached copy. The
 * first call copies the resource into a 32-bit ARGB bitmap and tints it. Later calls with a
 * different color recolor that same bitmap in place, and calls with the same color return it
 * untouched. The returned bitmap stays owned by this builder and is disposed by Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using PortfolioMonitorResources = QUAREVIA.Monitor.Service.Resources.PortfolioMonitor;
using DColor = System.Drawing.Color;
using DImage = System.Drawing.Image;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Layout
{
    internal sealed class CustomSortingShapeBuilder : IDisposable
    {
        /// <summary>
        /// Cached bitmap paired with the color it was last tinted to; it is null until the first
        /// successful call and again after Dispose.
        /// </summary>
        private TypedPair<Bitmap, DColor> _lastUsedSortingShapeImage;

        public DImage GetOrCreateLastUsedRowsOrderImage(DColor color)
        {
            if (_lastUsedSortingShapeImage == null)
            {
                try
                {
                    var image = PortfolioMonitorResources.HandIcon;
                    // Drawing into a new 32bpp ARGB bitmap gives a writable copy with an alpha
                    // channel, so the resource image itself is never altered.
                    var bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
                    Graphics.FromImage(bitmap).DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
                    changeBitmapColor(bitmap, color);
                    _lastUsedSortingShapeImage = new TypedPair<Bitmap, DColor>(bitmap, color);
                }
                catch(Exception)
                {
                    Log.Error("Failed to create hand icon image from resource");
                    QUAREVIAUtils.Verify(false, "Failed to create hand icon image from resource");
                    // On failure the error is logged and verified, and null is returned with
                    // nothing cached, so the next call tries again.
                    return null;
                }
            }
            else if(_lastUsedSortingShapeImage.Second != color)
            {
                changeBitmapColor(_lastUsedSortingShapeImage.First, color);
                _lastUsedSortingShapeImage = new TypedPair<Bitmap, DColor>(_lastUsedSortingShapeImage.First, color);
            }

            return _lastUsedSortingShapeImage.First;
        }

        public void Dispose()
        {
            if (_lastUsedSortingShapeImage != null)
            {
                _lastUsedSortingShapeImage.First.Dispose();
                _lastUsedSortingShapeImage = null;
            }
        }

        /// <summary>
        /// Replaces the RGB of every visible pixel with the given color while keeping its alpha;
        /// fully transparent pixels stay as they are. Example: a pixel with alpha 128 tinted red
        /// becomes (128, 255, 0, 0).
        /// </summary>
        private static void changeBitmapColor(Bitmap bitmap, DColor color)
        {
            for (var x = 0; x < bitmap.Width; x++)
            {
                for (var y = 0; y < bitmap.Height; y++)
                {
                    var pixel = bitmap.GetPixel(x, y);
                    if (pixel.A > 0)
                    {
                        bitmap.SetPixel(x, y, DColor.FromArgb(pixel.A, color));
                    }
                }
            }
        }
    }
}
