/*
 * Holds the list of custom theme ids as one preference, stored under a fixed name and version. The
 * list is exposed as an array property for the preference mechanism and is edited through add,
 * remove and existence checks. Loading and saving come from the base class.
 */
using System;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Framework.Core.Utility;
using System.Collections.Generic;


namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences
{
    [PreferenceDescription(THEMES_LIST, THEMES_LIST_VERSION)]
    sealed class ThemesPreferences : PreferenceConsumerBase
    {
        #region Properties

        [Preference]
        public Guid[] CustomThemesIds
        {
            // The getter returns a copy and the setter copies the given array, so outside arrays
            // never share the internal list.
            get { return _customThemesIds.ToArray(); }
            set { _customThemesIds = new List<Guid>(value); }
        }

        #endregion

        #region Methods

        public void AddThemeId(Guid themeId)
        {
            // Adding an id that is already present fails verification, so each id appears only
            // once in the list.
            QUAREVIAUtils.Verify(!_customThemesIds.Contains(themeId), "Theme with specified Id already exists.");
            _customThemesIds.Add(themeId);
        }

        public void RemoveThemeId(Guid themeId)
        {
            _customThemesIds.Remove(themeId);
        }

        public bool CustomThemeExists(Guid themeId)
        {
            return _customThemesIds.Contains(themeId);
        }

        #endregion

        #region Fields

        const string THEMES_LIST = "QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences.ThemesPreferences";
        const int THEMES_LIST_VERSION = 1;

        List<Guid> _customThemesIds = new List<Guid>();

        #endregion
        #region Constructors

        public ThemesPreferences(IPreferenceManager preferenceManager)
            : base(preferenceManager, Guid.Empty) { }

        #endregion
    }
}
