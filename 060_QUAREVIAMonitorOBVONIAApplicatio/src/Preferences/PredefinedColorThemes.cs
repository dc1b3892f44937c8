/*
 * Builds, once per process, a lookup of predefined color themes from the branding helper's theme
 * definitions, and exposes their ids, the default id and lookup by id. The static constructor
 * initializes the branding helper if needed and records the default id. It then walks the branding
 * themes in order, adding each id to a list and a converted theme object to a dictionary. The list
 * keeps branding order for enumeration, and the dictionary serves GetColorTheme. Thermometer
 * colors are not taken from branding, so every theme gets the thermometer style defaults.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.Controls.Utility.Thermometer;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences
{
    /// <summary>
    /// This class contains private predefined themes int the Monitor.
    /// </summary>
    static class PredefinedColorThemes
    {
        /// <summary>
        /// Keyed by theme id; the capacity of 4 is only an initial size, and more themes still fit.
        /// </summary>
        private static readonly Dictionary<Guid, IColorTheme> _themes = new Dictionary<Guid, IColorTheme>(4);
        private static readonly List<Guid> _predefinedThemesIds = new List<Guid>();
        private static readonly Guid _defaultThemeId;

        #region Constructor

        /// <summary>
        /// Initializes the <see cref="PredefinedColorThemes"/> class.
        /// </summary>
        static PredefinedColorThemes()
        {
            // Initializing here lets this class be used before anything else has set up branding.
            // If branding was already initialized, that setup is left as it is.
            if (!Framework.UI.BrandingContract.BrandingHelper.Instance.Initialized)
            {
                Framework.UI.BrandingContract.BrandingHelper.Instance.Initialize(new OBVONIABrandInfo(),
                    new Framework.Interop.Components.BrandingIniFileAccessor());
            }

            Framework.UI.BrandingContract.PredefinedColorThemes themes = Framework.UI.BrandingContract.BrandingHelper.Instance.PredefinedColorThemes;
            _defaultThemeId = themes.DefaultThemeId;

            foreach (var theme in themes.PredefinedColorTheme)
            {
                _predefinedThemesIds.Add(theme.ThemeId);
                addTheme(theme);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// List of predefined themes identifiers.
        /// </summary>
        public static ReadOnlyCollection<Guid> PredefinedThemesIds
        {
            // Each call wraps the list in a new read-only view, so callers cannot add or remove
            // ids.
            [DebuggerStepThrough]
            get { return _predefinedThemesIds.AsReadOnly(); }
        }

        /// <summary>
        /// Identifier of default theme.
        /// </summary>
        public static Guid DefaultThemeId
        {
            [DebuggerStepThrough]
            get { return _defaultThemeId; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns predefined theme with requested identifier.
        /// </summary>
        /// <param name="predefinedThemeId">Identifier of predefined theme.</param>
        /// <returns><see cref="IColorTheme"/> instance.</returns>
        public static IColorTheme GetColorTheme(Guid predefinedThemeId)
        {
            IColorTheme result;
            // An unknown id fails verification, and a result is returned only when the id is
            // found.
            if (!_themes.TryGetValue(predefinedThemeId, out result))
            {
                QUAREVIAUtils.Verify(false, "Not existing predefined theme requested: " + predefinedThemeId);
            }

            return result;
        }

        /// <summary>
        /// Returns <see langword="true"/> if predefined theme with specified identifier exists.
        /// </summary>
        /// <param name="themeId">Theme identifier.</param>
        /// <returns>Whether theme exists.</returns>
        public static bool IsPredefinedTheme(Guid themeId)
        {
            // Searches the id list linearly rather than the dictionary; both hold the same ids
            // once the static constructor completes.
            return PredefinedThemesIds.Contains(themeId);
        }

        private static void addTheme(Framework.UI.BrandingContract.PredefinedColorTheme brandingTheme)
        {
            var themeId = brandingTheme.ThemeId;
            var theme = new PredefinedColorTheme(themeId)
            {
                Name = brandingTheme.Name,
                HeaderBackgroundColor = brandingTheme.HeaderBackgroundColor,
                HeaderTextColor = brandingTheme.HeaderTextColor,
                TextColor = brandingTheme.TextColor,
                EvenRowsColor = brandingTheme.EvenRowsColor,
                GridlinesColor = brandingTheme.GridlinesColor,
                OddRowsColor = brandingTheme.OddRowsColor,
                HeaderDividerColor = brandingTheme.HeaderDividerColor,
                ThermometerHighColor = ThermometerStyle.DefaultThermometerHighColor,
                ThermometerLowColor = ThermometerStyle.DefaultThermometerLowColor,
                ThermometerOpenColor = ThermometerStyle.DefaultThermometerMarkColor
            };

            // A repeated id in the branding data makes this Add throw inside the static
            // constructor.
            _themes.Add(themeId, theme);
        }

        #endregion
    }
}
