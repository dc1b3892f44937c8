/*
 * Gives the wrapper's localized texts through one lazily created ResourceManager, which each
 * property asks for its own key; lookups use the current UI culture, and a key the resources lack
 * comes back as null.
 */
namespace QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapper
{
    /// <summary>
    /// The wrapper's strings (the view preference page's texts), from Properties/Resources.resx.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Null until the first text is read; the getter then creates the manager once and reuses
        /// it for every later lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager _resourceManager;

        private static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                {
                    // The base name must match the embedded resource's name, this namespace plus
                    // "Resources", or each lookup throws MissingManifestResourceException instead
                    // of returning a text.
                    _resourceManager = new global::System.Resources.ResourceManager("QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapper.Resources", typeof(Resources).Assembly);
                }
                return _resourceManager;
            }
        }

        /// <summary>
        /// Each key is a string literal equal to the property's name, so renaming an entry in the
        /// resx means changing the literal too, or the property returns null.
        /// </summary>
        internal static string TitleLabelText
        {
            get { return ResourceManager.GetString("TitleLabelText"); }
        }

        internal static string ContentHeaderLabelText
        {
            get { return ResourceManager.GetString("ContentHeaderLabelText"); }
        }

        internal static string SymbolDisplayLabelText
        {
            get { return ResourceManager.GetString("SymbolDisplayLabelText"); }
        }

        internal static string SymbolAndDescriptionRadioButtonText
        {
            get { return ResourceManager.GetString("SymbolAndDescriptionRadioButtonText"); }
        }

        internal static string SymbolDescriptionRadioButtonText
        {
            get { return ResourceManager.GetString("SymbolDescriptionRadioButtonText"); }
        }

        internal static string SymbolRadioButtonText
        {
            get { return ResourceManager.GetString("SymbolRadioButtonText"); }
        }

        internal static string NetChangeLabelText
        {
            get { return ResourceManager.GetString("NetChangeLabelText"); }
        }

        internal static string NetChangeRadioButtonText
        {
            get { return ResourceManager.GetString("NetChangeRadioButtonText"); }
        }

        internal static string NetChangePercentRadioButtonText
        {
            get { return ResourceManager.GetString("NetChangePercentRadioButtonText"); }
        }

        internal static string CardSizeLabelText
        {
            get { return ResourceManager.GetString("CardSizeLabelText"); }
        }

        internal static string LargeCardSizeRadioButtonText
        {
            get { return ResourceManager.GetString("LargeCardSizeRadioButtonText"); }
        }

        internal static string SmallCardSizeRadioButtonText
        {
            get { return ResourceManager.GetString("SmallCardSizeRadioButtonText"); }
        }

        /// <summary>
        /// Read like the others on every access; nothing is cached here except the manager itself.
        /// </summary>
        internal static string RequireSelectionBeforeTradingCheckBoxText
        {
            get { return ResourceManager.GetString("RequireSelectionBeforeTradingCheckBoxText"); }
        }
    }
}
