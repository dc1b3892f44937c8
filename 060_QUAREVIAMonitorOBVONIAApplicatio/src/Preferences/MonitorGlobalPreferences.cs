/*
 * Preference consumer for the Monitor settings shared globally, with its own consumer name and
 * version 1. It passes Guid.Empty as instance id to MonitorPreferences, so every instance uses the
 * same fixed identity rather than a new one per window.
 */
#pragma warning disable 1591

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences
{
    using System;

    using QUAREVIA.Framework.Core.PreferencesContract;
    using QUAREVIA.Framework.Core.PreferencesContract.Consumer;

    /// <summary>
    /// Availability: use for the Global Monitor preferences only.
    /// </summary>
    [PreferenceDescription(MONITOR_GLOBAL_PREFERENCE_CONSUMER, MONITOR_GLOBAL_PREFERENCE_VERSION)]
    internal sealed class MonitorGlobalPreferences : MonitorPreferences
    {
        public const string MONITOR_GLOBAL_PREFERENCE_CONSUMER = "QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences.MonitorGlobalPreferences";
        public const int MONITOR_GLOBAL_PREFERENCE_VERSION = 1;

        /// <summary>
        /// Please use this constructor.
        /// </summary>
        public MonitorGlobalPreferences(IPreferenceManager preferenceManager) : base(preferenceManager, Guid.Empty)
        {
        }
    }
}
