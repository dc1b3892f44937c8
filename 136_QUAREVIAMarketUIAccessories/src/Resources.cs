namespace QUAREVIA.Market.UI.Accessories
{
    /// <summary>
    /// The part's localizable strings, read from the embedded resources (Resources.resx beside this file).
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The manager is created lazily on first access and then reused.
        /// </summary>
        private static global::System.Resources.ResourceManager _resourceManager;

        private static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                {
                    // The base name must match the embedded resource name set in the project.
                    _resourceManager = new global::System.Resources.ResourceManager(
                        "QUAREVIA.Market.UI.Accessories.Resources", typeof(Resources).Assembly);
                }
                return _resourceManager;
            }
        }

        /// <summary>The selector's title.</summary>
        internal static string PreferenceTargetSelectorHeader
        {
            get { return ResourceManager.GetString("PreferenceTargetSelectorHeader"); }
        }

        /// <summary>The "this tab only" target.</summary>
        internal static string PreferenceTargetSelectorOneTab
        {
            get { return ResourceManager.GetString("PreferenceTargetSelectorOneTab"); }
        }

        /// <summary>The "this view, all its tabs" target; {0} is the view name.</summary>
        internal static string PreferenceTargetSelectorAllTabsTemplate
        {
            get { return ResourceManager.GetString("PreferenceTargetSelectorAllTabsTemplate"); }
        }

        /// <summary>The "all views of the type on this page" target; {0} is the view name.</summary>
        internal static string PreferenceTargetSelectorOnePageTemplate
        {
            get { return ResourceManager.GetString("PreferenceTargetSelectorOnePageTemplate"); }
        }

        /// <summary>The "all views of the type on all pages" target; {0} is the view name.</summary>
        internal static string PreferenceTargetSelectorAllPagesTemplate
        {
            get { return ResourceManager.GetString("PreferenceTargetSelectorAllPagesTemplate"); }
        }

        /// <summary>The "all new views of the type" check box; {0} is the view name.</summary>
        internal static string PreferenceTargetSelectorAllNewTemplate
        {
            get { return ResourceManager.GetString("PreferenceTargetSelectorAllNewTemplate"); }
        }
    }
}
