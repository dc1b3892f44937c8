using QUAREVIA.Framework.Core.PreferencesContract;

namespace QUAREVIA.Framework.Interop.Components.Preferences
{
    /// <summary>
    /// The services of a preferences page: the preference manager. Created by
    /// <c>ComponentManagerAx.ComponentManagerInstance.CreateObject</c>.
    /// </summary>
    public class PreferencesManagerComponent
    {
        /// <summary>
        /// Creates the bundle.
        /// </summary>
        public PreferencesManagerComponent(IPreferenceManager preferenceManager)
        {
            PreferenceManager = preferenceManager;
        }

        /// <summary>
        /// The preference manager.
        /// </summary>
        public IPreferenceManager PreferenceManager { get; private set; }
    }
}
