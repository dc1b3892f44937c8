using System.Drawing;

namespace QUAREVIA.Framework.UI.Controls.Utility
{
    /// <summary>
    /// Vertical metrics of a font in pixels, as cached by <see cref="FontMetricsCache"/>.
    /// </summary>
    public sealed class FontMetrics
    {
        /// <summary>
        /// Computes the metrics of <paramref name="font"/>.
        /// </summary>
        internal FontMetrics(Font font)
        {
            FontFamily family = font.FontFamily;
            FontStyle style = font.Style;
            float pixelsPerDesignUnit = font.GetHeight() / family.GetLineSpacing(style);
            Ascent = family.GetCellAscent(style) * pixelsPerDesignUnit;
            Descent = family.GetCellDescent(style) * pixelsPerDesignUnit;
            LineSpacing = font.GetHeight();
        }

        /// <summary>Gets the height above the base line, in pixels.</summary>
        public float Ascent { get; private set; }

        /// <summary>Gets the depth below the base line, in pixels.</summary>
        public float Descent { get; private set; }

        /// <summary>Gets the distance between two base lines, in pixels.</summary>
        public float LineSpacing { get; private set; }
    }
}
