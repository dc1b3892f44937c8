/*
 * Declares option view preferences shared across instances, registered through the attribute under
 * a fixed consumer name and version.
 */
using System;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper.Preferences
{
  /// <summary>
  /// Represents preferences shared by all instances.
  /// </summary>
  [PreferenceDescription(OPTION_VIEW_GLOBAL_PREFERENCE_CONSUMER, OPTION_VIEW_GLOBAL_PREFERENCE_VERSION)]
  internal sealed class GlobalOptionViewPreferences : OptionViewPreferences
  {
    public const string OPTION_VIEW_GLOBAL_PREFERENCE_CONSUMER = "QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper.Preferences.GlobalOptionViewPreferences";
    public const int OPTION_VIEW_GLOBAL_PREFERENCE_VERSION = 0;

    /// <summary>
    /// Only the preference manager varies, and the base always receives the same fixed identifier.
    /// </summary>
    public GlobalOptionViewPreferences(IPreferenceManager preferenceManager)
      : base(preferenceManager, Guid.Empty)
    {
    }
  }
}
