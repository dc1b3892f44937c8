using System.Drawing;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Converts between <see cref="Color"/> and the Win32/COM colour value COLORREF
    /// (0x00BBGGRR) that the host application's automation objects use.
    /// </summary>
    public static class ColorConverter
    {
        /// <summary>The opaque colour of the COLORREF <paramref name="colorRef"/>.</summary>
        public static Color ConvertToColor(uint colorRef)
        {
            return Color.FromArgb((int)(colorRef & 0xFF), (int)((colorRef >> 8) & 0xFF), (int)((colorRef >> 16) & 0xFF));
        }

        /// <summary>The opaque colour of the COLORREF <paramref name="colorRef"/>.</summary>
        public static Color ConvertToColor(int colorRef)
        {
            return ConvertToColor(unchecked((uint)colorRef));
        }

        /// <summary>The COLORREF of <paramref name="color"/> (its alpha is dropped).</summary>
        public static uint ConvertFromColor(Color color)
        {
            return (uint)(color.R | (color.G << 8) | (color.B << 16));
        }
    }
}
