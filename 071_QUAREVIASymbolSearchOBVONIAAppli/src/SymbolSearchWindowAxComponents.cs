/*
 * Carries the preference manager and the enablement manager as one object. The window obtains it
 * from the component manager and builds its own preferences and enablement wrappers over these two
 * services.
 */
namespace QUAREVIA.SymbolSearch.OBVONIA.ApplicationWrapper
{
    using QUAREVIA.Framework.Core.PreferencesContract;
    using QUAREVIA.Framework.Service.EnablementsContract;

    internal class SymbolSearchWindowAxComponents
    {
        public SymbolSearchWindowAxComponents(IPreferenceManager preferenceManager, IEnablementManager enablementManager)
        {
            this.PreferenceManager = preferenceManager;
            this.EnablementManager = enablementManager;
        }

        public IPreferenceManager PreferenceManager { get; private set; }

        public IEnablementManager EnablementManager { get; private set; }
    }
}
