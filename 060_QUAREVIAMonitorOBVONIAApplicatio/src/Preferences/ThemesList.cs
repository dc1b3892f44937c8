using System;
using System.Collections.Generic;
using System.Diagnostics;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences
{
    /// <summary>
    /// Resolves theme identifiers to predefined or custom themes. It can also watch custom-theme
    /// preferences and raise ThemeRemoved when an identifier disappears.
    /// </summary>
    class ThemesList : IDisposable
    {
        #region Methods

        /// <summary>
        /// Returns theme with specified identifier.
        /// </summary>
        /// <param name="themeId">Theme identifier.</param>
        /// <returns>Theme instance.</returns>
        public virtual IColorTheme GetTheme(Guid themeId)
        {
            // Predefined themes take priority. A custom identifier that matches a predefined one
            // is never loaded from preferences.
            if (PredefinedColorThemes.IsPredefinedTheme(themeId))
                return PredefinedColorThemes.GetColorTheme(themeId);

            // Only identifiers listed in the preferences are loaded. Any other identifier fails
            // verification before a ColorTheme is built.
            QUAREVIAUtils.VerifyArgument(_themesPreferences.CustomThemeExists(themeId), "themeId");
            var result = new ColorTheme(_preferenceManager, themeId);
            result.Load();
            return result;
        }

        /// <summary>
        /// Generates unique name for new theme.
        /// </summary>
        /// <param name="originalThemeName">Original name.</param>
        /// <returns>Unique name.</returns>
        public string GenerateUniqueThemeName(string originalThemeName)
        {
            var themesNames = new List<string>();
            var allThemes = new List<Guid>(PredefinedColorThemes.PredefinedThemesIds);
            allThemes.AddRange(_themesPreferences.CustomThemesIds);

            foreach (var themeId in allThemes)
            {
                // This is virtual, so ThemesManager returns its cached or pending themes here,
                // including unsaved duplicates. A theme marked for removal fails its verification
                // and is skipped.
                IColorTheme theme;
                try
                {
                    theme = GetTheme(themeId);
                }
                catch (InvalidOperationException)
                {
                    continue;
                }
                // Case should be ignored while compare names
                themesNames.Add(theme.Name.ToUpper());
            }

            // The result comes back upper-cased, not in the caller's casing. Example: with "DARK"
            // taken, "Dark" becomes "DARK*", then "DARK**" if that is taken too.
            string result = originalThemeName.ToUpper();
            while (themesNames.Contains(result))
            {
                result = result + "*";
            }
            return result;
        }

        /// <summary>
        /// Returns <see langword="true"/> if theme with specified identifier exists.
        /// </summary>
        /// <param name="themeId">Theme identifier.</param>
        /// <returns>Whether theme exists.</returns>
        public bool ThemeExists(Guid themeId)
        {
            if (PredefinedColorThemes.IsPredefinedTheme(themeId))
                return true;

            return _themesPreferences.CustomThemeExists(themeId);
        }

        /// <summary>
        /// Creates new theme instance.
        /// </summary>
        /// <param name="themeId">Theme identifier.</param>
        /// <returns>Theme instance.</returns>
        public ColorTheme CreateNewTheme(Guid themeId)
        {
            // The theme is saved before the id list, so the list never names a theme that has not
            // been written. AddThemeId rejects an identifier that is already present.
            var result = new ColorTheme(_preferenceManager, themeId);
            _themesPreferences.AddThemeId(themeId);
            result.Save();
            _themesPreferences.Save();
            return result;
        }

        /// <summary>
        /// <see cref="IDisposable.Dispose"/>
        /// </summary>
        public virtual void Dispose()
        {
            // Setting this to false unsubscribes only if currently subscribed, so calling Dispose
            // twice is harmless.
            IsSubscribed = false;
        }

        /// <summary>
        /// Subscribes the themes list to listen for updates. 
        /// </summary>
        private void subscribe()
        {
            // The snapshot is refreshed at subscription so that updates are compared with the
            // state at that moment, not at construction.
            _themesIds = new List<Guid>(_themesPreferences.CustomThemesIds);
            _themesPreferences.Updated += new EventHandler(onThemesPreferencesUpdated);
            _themesPreferences.Subscribe(string.Empty);
        }

        /// <summary>
        /// Cancels the themes list subscription.
        /// </summary>
        private void unsubscribe()
        {
            _themesPreferences.Updated -= new EventHandler(onThemesPreferencesUpdated);
            _themesPreferences.Unsubscribe();
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Only removals raise events. New identifiers just replace the snapshot silently.
        /// </summary>
        private void onThemesPreferencesUpdated(object sender, EventArgs e)
        {
            var newThemesIds = new List<Guid>(_themesPreferences.CustomThemesIds);
            foreach (var themeId in _themesIds)
            {
                if (!newThemesIds.Contains(themeId))
                {
                    EventsHelper.InvokeEventHandler(ThemeRemoved, this, new DataEventArgs<Guid>(themeId));
                }
            }
            _themesIds = newThemesIds;
        }

        #endregion

        #region Events

        public event EventHandler<DataEventArgs<Guid>> ThemeRemoved;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the value indicating whether themes list subscribed for notifications.
        /// </summary>
        /// <value>True if subscribed for notifications, otherwise - false.</value>
        public bool IsSubscribed
        {
            [DebuggerStepThrough]
            get { return _isSubscribed; }
            set
            {
                // Guards against double subscription and against unsubscribing while not
                // subscribed.
                if (_isSubscribed == value)
                    return;

                _isSubscribed = value;

                if (_isSubscribed)
                    subscribe();
                else
                    unsubscribe();
            }
        }
        #endregion

        protected readonly IPreferenceManager _preferenceManager;
        protected readonly ThemesPreferences _themesPreferences;

        #region Costructors

        public ThemesList(IPreferenceManager preferenceManager)
        {
            _preferenceManager = preferenceManager;
            _themesPreferences = new ThemesPreferences(_preferenceManager);
            _themesPreferences.Load();

            // A snapshot taken before any subscription. subscribe replaces it.
            _themesIds = new List<Guid>(_themesPreferences.CustomThemesIds);
        }

        #endregion

        #region Fields

        IEnumerable<Guid> _themesIds;
        private bool _isSubscribed;
        #endregion

    }
}
