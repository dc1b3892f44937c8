/*
 * Serves the board's localized strings as static properties. Each property looks up its own key
 * through one shared ResourceManager, which is created on first use, so every read is a fresh
 * lookup with nothing cached per string.
 */
namespace QUAREVIA.Trading.FxQuoteboard
{
    /// <summary>
    /// The board's strings (titles, menu items, cue texts), from Properties/Resources.resx.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Stays null until the first property read creates it.
        /// </summary>
        private static global::System.Resources.ResourceManager _resourceManager;

        private static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // There is no lock here, so reads from two threads at once can each create a
                // manager, and the last assignment is kept.
                if (_resourceManager == null)
                {
                    // The base name must match the embedded resource's manifest name; other
                    // cultures are loaded from satellite assemblies under that name.
                    _resourceManager = new global::System.Resources.ResourceManager("QUAREVIA.Trading.FxQuoteboard.Resources", typeof(Resources).Assembly);
                }
                return _resourceManager;
            }
        }

        /// <summary>
        /// Each key string repeats its property name and must match the .resx entry exactly,
        /// because a key missing from the resources gives null instead of a build error.
        /// </summary>
        internal static string TitleSymbolsSeparator
        {
            // GetString uses the current UI culture at each call, so a culture change shows on the
            // next read.
            get { return ResourceManager.GetString("TitleSymbolsSeparator"); }
        }

        internal static string TitleAccountInfoSeparator
        {
            get { return ResourceManager.GetString("TitleAccountInfoSeparator"); }
        }

        internal static string Working
        {
            get { return ResourceManager.GetString("Working"); }
        }

        internal static string NotTradableSymbolText
        {
            get { return ResourceManager.GetString("NotTradableSymbolText"); }
        }

        internal static string CardSymbolEntryText
        {
            get { return ResourceManager.GetString("CardSymbolEntryText"); }
        }

        internal static string MenuItemAddNewRow
        {
            get { return ResourceManager.GetString("MenuItemAddNewRow"); }
        }

        internal static string MenuItemInsertNewRow
        {
            get { return ResourceManager.GetString("MenuItemInsertNewRow"); }
        }

        internal static string MenuItemModifySymbolRow
        {
            get { return ResourceManager.GetString("MenuItemModifySymbolRow"); }
        }

        internal static string MenuItemRemoveRow
        {
            get { return ResourceManager.GetString("MenuItemRemoveRow"); }
        }

        internal static string MenuItemOpenTradingPreferencesDialog
        {
            get { return ResourceManager.GetString("MenuItemOpenTradingPreferencesDialog"); }
        }

        internal static string MenuItemPortfolio
        {
            get { return ResourceManager.GetString("MenuItemPortfolio"); }
        }

        internal static string MenuItemCreateNewPortfolio
        {
            get { return ResourceManager.GetString("MenuItemCreateNewPortfolio"); }
        }

        internal static string MenuItemOpenPortfolioDialog
        {
            get { return ResourceManager.GetString("MenuItemOpenPortfolioDialog"); }
        }

        /// <summary>
        /// Like the other menu texts, this is read again on each access and is never stored.
        /// </summary>
        internal static string MenuItemAddPortfolioHeader
        {
            get { return ResourceManager.GetString("MenuItemAddPortfolioHeader"); }
        }
    }
}
