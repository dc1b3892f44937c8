using System.Collections.Generic;
using System.Drawing;

namespace QUAREVIA.Market.UI.Accessories.Preferences
{
    /// <summary>
    /// Makes the font of a preference family in a preference size step. Lives with the monitor
    /// preferences, whose styles are its callers.
    /// </summary>
    public static class FontFactory
    {
        private static readonly Dictionary<FontSize, float> _pointSizes = new Dictionary<FontSize, float>
        {
            { FontSize.ExtraSmall, 7f },
            { FontSize.Smaller, 7.5f },
            { FontSize.Small, 8f },
            { FontSize.Medium, 9f },
            { FontSize.Large, 10f },
            { FontSize.ExtraLarge, 12f },
            { FontSize.Wallboard, 18f }
        };

        private static readonly Dictionary<FontFamily, string> _familyNames = new Dictionary<FontFamily, string>
        {
            { FontFamily.Arial, "Arial" },
            { FontFamily.QuareviaSwiss, "Arial" },
            { FontFamily.Segoe, "Segoe UI" },
            { FontFamily.Tabular, "Tahoma" }
        };

        public static Font CreateFont(FontFamily fontFamily, FontSize fontSize)
        {
            return new Font(_familyNames[fontFamily], _pointSizes[fontSize], FontStyle.Regular, GraphicsUnit.Point);
        }
    }
}
