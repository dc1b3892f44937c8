/*
 * Holds the display settings of an option view: a theme id, seven grid colors, foreground and
 * background colors for yesterday, old, stale and at-the-money values with a flag for each, price
 * coloring flags, high contrast and font size. Every property marked Preference belongs to the
 * consumer named and versioned in the PreferenceDescription attribute and is handled by the
 * PreferenceConsumerBase base class. The constructor fills in defaults. The grid colors come from
 * the branding helper's default predefined theme, and the state colors and flags are fixed values.
 */
using System;
using System.Drawing;
using System.Linq;

using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Market.UI.Accessories.Preferences;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper.Preferences
{
    /// <summary>
    /// Options view preferences.
    /// </summary>
    [PreferenceDescription(OPTION_VIEW_PREFERENCE_CONSUMER, OPTION_VIEW_PREFERENCE_VERSION)]
    internal class OptionViewPreferences : PreferenceConsumerBase
    {
        /// <summary>
        /// These constants are the name and version passed to the PreferenceDescription attribute
        /// on the class.
        /// </summary>
        public const string OPTION_VIEW_PREFERENCE_CONSUMER = "QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper.Preferences.OptionViewPreferences";
        public const int OPTION_VIEW_PREFERENCE_VERSION = 0;

        public OptionViewPreferences(IPreferenceManager preferenceManager, Guid instanceId)
            : base(preferenceManager, instanceId)
        {
            // Looks up the default theme's entry by id. If no predefined theme has that id, the
            // seven grid colors are never assigned and keep Color's default value (Color.Empty).
            var themeId = BrandingHelper.Instance.PredefinedColorThemes.DefaultThemeId;
            var colorTheme = BrandingHelper.Instance.PredefinedColorThemes.PredefinedColorTheme.FirstOrDefault(theme => theme.ThemeId == themeId);
            if (colorTheme != null)
            {
                HeaderTextColor = colorTheme.HeaderTextColor;
                TextColor = colorTheme.TextColor;
                HeaderBackColor = colorTheme.HeaderBackgroundColor;
                OddRowBackColor = colorTheme.OddRowsColor;
                EvenRowBackColor = colorTheme.EvenRowsColor;
                RowColumnDividerColor = colorTheme.GridlinesColor;
                HeaderDividerColor = colorTheme.HeaderDividerColor;
            }
            // Set outside the null check, so ThemeId names the default theme even when its colors
            // were not found.
            ThemeId = themeId;
            // For yesterday, old and stale values the background color is white with its flag off,
            // so only the foreground color (magenta, gray, dark blue) is applied by default.
            // At-the-money uses a yellow background with its flag on.
            YesterdayBackColor = Color.White;
            UseYesterdayBackColoring = false;
            YesterdayForeColor = Color.Magenta;
            UseYesterdayForeColoring = true;
            OldBackColor = Color.White;
            UseOldBackColoring = false;
            OldForeColor = Color.Gray;
            UseOldForeColoring = true;
            StaleBackColor = Color.White;
            UseStaleBackColoring = false;
            StaleForeColor = Color.DarkBlue;
            UseStaleForeColoring = true;
            AtTheMoneyBackColor = Color.Yellow;
            UseAtTheMoneyBackColoring = true;
            // Price coloring defaults to foreground only.
            UseForePriceColoring = true;
            UseBackPriceColoring = false;
            UseHighContrast = true;
            FontSize = FontSize.Small;
        }

        /// <summary>
        /// Id of the predefined color theme whose colors were copied into the grid color properties
        /// below.
        /// </summary>
        [Preference]
        public Guid ThemeId { get; set; }

        [Preference]
        public Color HeaderTextColor { get; set; }

        [Preference]
        public Color TextColor { get; set; }

        [Preference]
        public Color HeaderBackColor { get; set; }

        [Preference]
        public Color OddRowBackColor { get; set; }

        [Preference]
        public Color EvenRowBackColor { get; set; }

        [Preference]
        public Color RowColumnDividerColor { get; set; }

        [Preference]
        public Color HeaderDividerColor { get; set; }

        [Preference]
        public Color YesterdayBackColor { get; set; }

        [Preference]
        public bool UseYesterdayBackColoring { get; set; }

        [Preference]
        public Color YesterdayForeColor { get; set; }

        [Preference]
        public bool UseYesterdayForeColoring { get; set; }

        [Preference]
        public Color OldBackColor { get; set; }

        [Preference]
        public bool UseOldBackColoring { get; set; }

        [Preference]
        public Color OldForeColor { get; set; }

        [Preference]
        public bool UseOldForeColoring { get; set; }

        [Preference]
        public Color StaleBackColor { get; set; }

        [Preference]
        public bool UseStaleBackColoring { get; set; }

        [Preference]
        public Color StaleForeColor { get; set; }

        [Preference]
        public bool UseStaleForeColoring { get; set; }

        [Preference]
        public Color AtTheMoneyBackColor { get; set; }

        [Preference]
        public bool UseAtTheMoneyBackColoring { get; set; }

        [Preference]
        public bool UseForePriceColoring { get; set; }

        [Preference]
        public bool UseBackPriceColoring { get; set; }

        [Preference]
        public bool UseHighContrast { get; set; }

        [Preference]
        public FontSize FontSize { get; set; }
    }
}
