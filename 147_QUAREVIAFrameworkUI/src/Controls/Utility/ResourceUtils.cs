using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Theming;

namespace QUAREVIA.Framework.UI.Controls.Utility
{
    /// <summary>
    /// Images of the framework: images read from manifest resources and the small glyph images
    /// (plus, gear) drawn in a given colour.
    /// </summary>
    public static class ResourceUtils
    {
        /// <summary>Side of the glyph images, in pixels.</summary>
        private const int GLYPH_SIZE = 16;

        /// <summary>Side of a placeholder image, in pixels.</summary>
        private const int PLACEHOLDER_SIZE = 16;

        /// <summary>
        /// Reads the image of the manifest resource <paramref name="resourceName"/> from
        /// <paramref name="assembly"/> (this framework assembly when null). A resource that the
        /// assembly does not hold gives a blank placeholder image, and a warning in the log.
        /// </summary>
        public static Image CreateImageFromResource(string resourceName, Assembly assembly)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(resourceName, "resourceName");
            Assembly source = assembly ?? typeof(ResourceUtils).Assembly;

            using (Stream stream = source.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    Log.Warn("[ResourceUtils.CreateImageFromResource] Resource {0} is not in {1}; a blank image is used.",
                        resourceName, source.GetName().Name);
                    return new Bitmap(PLACEHOLDER_SIZE, PLACEHOLDER_SIZE);
                }

                if (resourceName.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
                {
                    using (var icon = new Icon(stream))
                    {
                        return icon.ToBitmap();
                    }
                }

                // The bitmap is copied so that it does not depend on the stream after it is closed.
                using (Image image = Image.FromStream(stream))
                {
                    return new Bitmap(image);
                }
            }
        }

        /// <summary>
        /// Draws a "+" glyph in the default text colour.
        /// </summary>
        public static Image CreatePlusButtonImage()
        {
            return CreatePlusButtonImage(DefaultColors.TEXT_GLOBAL_COLOR);
        }

        /// <summary>
        /// Draws a "+" glyph in <paramref name="color"/> on a transparent background.
        /// </summary>
        public static Image CreatePlusButtonImage(Color color)
        {
            var image = new Bitmap(GLYPH_SIZE, GLYPH_SIZE);
            using (Graphics graphics = Graphics.FromImage(image))
            using (var brush = new SolidBrush(color))
            {
                int middle = GLYPH_SIZE / 2 - 1;
                graphics.FillRectangle(brush, 3, middle, GLYPH_SIZE - 6, 2);
                graphics.FillRectangle(brush, middle, 3, 2, GLYPH_SIZE - 6);
            }
            return image;
        }

        /// <summary>
        /// Draws a gear glyph (the settings button) in the default text colour on a transparent
        /// background.
        /// </summary>
        public static Image CreateGearButtonImage()
        {
            var image = new Bitmap(GLYPH_SIZE, GLYPH_SIZE);
            using (Graphics graphics = Graphics.FromImage(image))
            using (var brush = new SolidBrush(DefaultColors.TEXT_GLOBAL_COLOR))
            using (var path = new GraphicsPath())
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                const int teeth = 8;
                float center = GLYPH_SIZE / 2f;
                var points = new PointF[teeth * 4];
                for (int i = 0; i < teeth * 4; i++)
                {
                    // Each tooth is two points on the outer radius followed by two on the inner one.
                    double angle = (i - 0.5) * Math.PI * 2 / (teeth * 4);
                    float radius = (i % 4 < 2) ? 7.5f : 5.5f;
                    points[i] = new PointF(center + (float)(radius * Math.Cos(angle)), center + (float)(radius * Math.Sin(angle)));
                }
                path.AddPolygon(points);
                path.AddEllipse(center - 2.5f, center - 2.5f, 5f, 5f);
                path.FillMode = FillMode.Alternate;
                graphics.FillPath(brush, path);
            }
            return image;
        }
    }
}
