using System.Drawing;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// The COLORREF form of a <see cref="Color"/> as an extension method, for code that hands colours to
    /// the host application's automation objects.
    /// </summary>
    public static class ColorRefExtensions
    {
        /// <summary>The COLORREF (0x00BBGGRR) of <paramref name="color"/>; see <see cref="ColorConverter.ConvertFromColor"/>.</summary>
        public static uint ToColorRef(this Color color)
        {
            return ColorConverter.ConvertFromColor(color);
        }
    }
}
