// Stands in for the DevExpress library: fonts shared by all painters.
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.Utils.Drawing
{
    /// <summary>Fonts derived from other fonts, created once and shared.</summary>
    public class ResourceCache
    {
        private readonly Dictionary<KeyValuePair<Font, FontStyle>, Font> _fonts = new Dictionary<KeyValuePair<Font, FontStyle>, Font>();

        /// <summary>The shared cache.</summary>
        public static ResourceCache DefaultCache { get; } = new ResourceCache();

        /// <summary>A font like <paramref name="font"/> in <paramref name="style"/>.</summary>
        public Font GetFont(Font font, FontStyle style)
        {
            if (font.Style == style)
                return font;
            var key = new KeyValuePair<Font, FontStyle>(font, style);
            lock (_fonts)
            {
                Font result;
                if (!_fonts.TryGetValue(key, out result))
                {
                    result = new Font(font, style);
                    _fonts.Add(key, result);
                }
                return result;
            }
        }
    }
}
