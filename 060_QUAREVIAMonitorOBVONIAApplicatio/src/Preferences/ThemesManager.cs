/*
 * Edits the set of color themes in memory and writes the result to preferences only when
 * ApplyChanges runs. The constructor loads every predefined and custom theme into a cache.
 * Duplicate and MarkForRemoval then change the cache and two pending lists, one for themes to add
 * and one for themes to remove. GetTheme serves cached themes first and refuses ids marked for
 * removal. ApplyChanges deletes the marked themes, registers the added ids, saves cached custom
 * themes and then saves the id list.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.UI.Domain;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences
{
    sealed class ThemesManager : ThemesList
    {
        private readonly List<Guid> _themesToAdd = new List<Guid>();
        private readonly List<Guid> _themesToRemove = new List<Guid>();
        /// <summary>
        /// Cache of loaded themes instances.
        /// </summary>
        private readonly Dictionary<Guid, IColorTheme> _themesCache = new Dictionary<Guid, IColorTheme>();

        #region Constructors

        public ThemesManager(IPreferenceManager preferenceManager)
            : base(preferenceManager)
        {
            loadThemes();
        }

        #endregion

        #region Properties

        public IEnumerable<IColorTheme> Themes
        {
            get { return _themesCache.Values; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// A theme still pending addition is just dropped from that list, so nothing is ever
        /// written for it. Otherwise its id is queued for deletion.
        /// </summary>
        public void MarkForRemoval(Guid themeId)
        {
            if (_themesToAdd.Contains(themeId))
            {
                _themesToAdd.Remove(themeId);
            }
            else
            {
                _themesToRemove.Add(themeId);
            }
            _themesCache.Remove(themeId);
        }

        public bool IsMarkedForRemoval(Guid themeId)
        {
            return _themesToRemove.Contains(themeId);
        }

        /// <summary>
        /// The copy takes the source's colors and the given name and is keyed by its InstanceId. It
        /// exists only in the cache and the add list until ApplyChanges.
        /// </summary>
        public IColorTheme Duplicate(Guid themeId, string duplicatedThemeName)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(duplicatedThemeName, "duplicatedThemeName");

            var originalTheme = GetTheme(themeId);
            var newTheme = new ColorTheme(_preferenceManager);
            ((IThemeColors)newTheme).Assign(originalTheme);
            newTheme.Name = duplicatedThemeName;

            _themesToAdd.Add(newTheme.InstanceId);
            _themesCache.Add(newTheme.InstanceId, newTheme);

            return newTheme;
        }

        /// <summary>
        /// <see cref="ThemesList.GetTheme"/>
        /// </summary>
        public override IColorTheme GetTheme(Guid themeId)
        {
            IColorTheme result;

            if (_themesCache.TryGetValue(themeId, out result))
                return result;

            // This is reached only on a cache miss. A theme marked for removal has already left
            // the cache, so without this check it would be reloaded from preferences.
            QUAREVIAUtils.Verify(!_themesToRemove.Contains(themeId), "Theme with Id {0} marked for removal.", themeId);
            return loadTheme(themeId);
        }

        public IColorTheme GetDefaultPredefinedTheme()
        {
            return GetTheme(PredefinedColorThemes.DefaultThemeId);
        }

        public void ApplyChanges()
        {
            // Removal runs before saving, so the deleted ids are gone from the preference list
            // before that list is written.
            removeMarkedThemes();
            saveThemes();
            _themesPreferences.Save();
        }

        /// <summary>
        /// <see cref="IDisposable.Dispose"/>
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _themesToAdd.Clear();
            _themesToRemove.Clear();
            _themesCache.Clear();
        }

        private IColorTheme loadTheme(Guid themeId)
        {
            // Calls the base lookup to bypass this class's cache and removal check; Add throws if
            // the id is already cached.
            IColorTheme theme = base.GetTheme(themeId);
            _themesCache.Add(themeId, theme);
            return theme;
        }

        private void loadThemes()
        {
            foreach (Guid predefinedThemeId in PredefinedColorThemes.PredefinedThemesIds)
                loadTheme(predefinedThemeId);

            foreach (Guid themeId in _themesPreferences.CustomThemesIds)
                loadTheme(themeId);
        }

        private void removeMarkedThemes()
        {
            foreach (Guid themeId in _themesToRemove)
            {
                // Uses the base lookup because the marked theme is no longer cached and the
                // override would refuse it. Only results that are preference consumers are deleted
                // and unregistered.
                var theme = base.GetTheme(themeId) as IPreferenceConsumer;

                if (theme != null)
                {
                    theme.Delete();
                    _themesPreferences.RemoveThemeId(themeId);
                }
            }

            _themesToRemove.Clear();
        }

        private void saveThemes()
        {
            foreach (Guid themeId in _themesToAdd)
                _themesPreferences.AddThemeId(themeId);

            _themesToAdd.Clear();

            foreach (IColorTheme theme in _themesCache.Values)
            {
                // Only themes that report IsCustomTheme and implement IPreferenceConsumer are
                // saved.
                if (theme.IsCustomTheme)
                {
                    var themeConsumer = theme as IPreferenceConsumer;
                    if (themeConsumer != null)
                        themeConsumer.Save();
                }
            }
        }
        #endregion
    }
}
