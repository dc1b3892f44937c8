/*
 * Holds one user-defined Monitor color theme as preference-backed properties: a name and ten
 * colors, each marked [Preference] for the PreferenceConsumerBase machinery. The same values are
 * exposed read-only through IThemeColors and as name and id through IColorTheme. Assign copies
 * colors in from any other IThemeColors. The theme id is the instance id given to the base class,
 * so a theme created without an explicit id gets a new random Guid.
 */
#pragma warning disable 1591

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences
{
    using System;

    using QUAREVIA.Framework.Core.PreferencesContract;
    using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Monitor.UI.Domain;

    /// <summary>Preferences of QUAREVIA Monitor color theme.</summary>
    [System.Diagnostics.DebuggerStepThrough]
    [PreferenceDescription(COLOR_THEME, COLOR_THEME_VERSION)]
    internal sealed class ColorTheme : PreferenceConsumerBase, IColorTheme, IThemeColors
    {
        /// <summary>
        /// Consumer name that, together with COLOR_THEME_VERSION, forms the PreferenceDescription
        /// attribute identifying stored theme preferences.
        /// </summary>
        public const string COLOR_THEME = "QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences.ColorTheme";
        const int COLOR_THEME_VERSION = 1;

        /// <summary>
        /// Color is a struct, so each backing field holds Color.Empty until a setter, Assign or a
        /// preference load gives it a value.
        /// </summary>
        System.Drawing.Color _headerBackgroundColor;
        System.Drawing.Color _headerTextColor;
        System.Drawing.Color _textColor;
        System.Drawing.Color _oddRowsColor;
        System.Drawing.Color _evenRowsColor;
        System.Drawing.Color _gridlinesColor;
        System.Drawing.Color _headerDividerColor;
        System.Drawing.Color _thermometerHighColor;
        System.Drawing.Color _thermometerLowColor;
        System.Drawing.Color _thermometerOpenColor;

        // Note: It must be not static, otherwise there would be shared between all "Preferences Factory" instances.
        private string _name = String.Empty;

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="preferenceManager">Preference manager.</param>
        public ColorTheme(IPreferenceManager preferenceManager) : this(preferenceManager, Guid.NewGuid())
        {
        }

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="preferenceManager">Preference manager.</param>
        /// <param name="themeId">Theme identifier.</param>
        public ColorTheme(IPreferenceManager preferenceManager, Guid themeId) : base(preferenceManager, themeId)
        {
        }

        /// <summary>
        /// An empty string is the declared default, which matches the field initializer and the
        /// setter's null handling.
        /// </summary>
        [Preference(DefaultValue = "")]
        public string Name
        {
            get { return _name;}
            // A null value is stored as an empty string, so Name never returns null.
            set { _name = value ?? String.Empty; }
        }

        [Preference]
        public System.Drawing.Color HeaderBackgroundColor
        {
            get { return _headerBackgroundColor; }
            set { _headerBackgroundColor = value; }
        }

        [Preference]
        public System.Drawing.Color HeaderTextColor
        {
            get { return _headerTextColor; }
            set { _headerTextColor = value; }
        }

        [Preference]
        public System.Drawing.Color TextColor
        {
            get { return _textColor; }
            set { _textColor = value; }
        }

        [Preference]
        public System.Drawing.Color OddRowsColor
        {
            get { return _oddRowsColor; }
            set { _oddRowsColor = value; }
        }

        [Preference]
        public System.Drawing.Color EvenRowsColor
        {
            get { return _evenRowsColor; }
            set { _evenRowsColor = value; }
        }

        [Preference]
        public System.Drawing.Color GridlinesColor
        {
            get { return _gridlinesColor; }
            set { _gridlinesColor = value; }
        }

        [Preference]
        public System.Drawing.Color HeaderDividerColor
        {
            get { return _headerDividerColor; }
            set { _headerDividerColor = value; }
        }
        
        [Preference]
        public System.Drawing.Color ThermometerOpenColor
        {
            get { return _thermometerOpenColor; }
            set { _thermometerOpenColor = value; }
        }

        [Preference]
        public System.Drawing.Color ThermometerLowColor
        {
            get { return _thermometerLowColor; }
            set { _thermometerLowColor = value; }
        }

        [Preference]
        public System.Drawing.Color ThermometerHighColor
        {
            get { return _thermometerHighColor; }
            set { _thermometerHighColor = value; }
        }

        #region IColorTheme members

        /// <summary>
        /// Returns true for every instance of this class, whatever its colors or id.
        /// </summary>
        bool IColorTheme.IsCustomTheme
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return true; }
        }

        string IColorTheme.Name
        {
            // Forwards to the public Name property, so the same null-to-empty rule applies when
            // set through the interface.
            get { return this.Name; }
            set { this.Name = value; }
        }

        /// <summary>
        /// The id is the instance id passed to the base constructor, either a fresh Guid.NewGuid()
        /// or the caller's themeId.
        /// </summary>
        Guid IColorTheme.Id
        {
            get { return this.InstanceId; }
        }

        #endregion

        /// <summary>
        /// Copies only the ten colors; Name and Id stay unchanged. A null argument is rejected
        /// before any field is written, so a failed call leaves the theme as it was.
        /// </summary>
        void IThemeColors.Assign(IThemeColors other)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(other, "other");

            // Writes the fields directly rather than going through the property setters.
            _headerBackgroundColor = other.HeaderBackgroundColor;
            _headerTextColor = other.HeaderTextColor;
            _textColor = other.TextColor;
            _oddRowsColor = other.OddRowsColor;
            _evenRowsColor = other.EvenRowsColor;
            _gridlinesColor = other.GridlinesColor;
            _headerDividerColor = other.HeaderDividerColor;
            _thermometerHighColor = other.ThermometerHighColor;
            _thermometerLowColor = other.ThermometerLowColor;
            _thermometerOpenColor = other.ThermometerOpenColor;
        }

        #region IThemeColors properties

        /// <summary>
        /// Read-only interface view; each getter forwards to the matching public property, so the
        /// values read here are the ones Assign and the setters change.
        /// </summary>
        System.Drawing.Color IThemeColors.HeaderBackgroundColor
        {
            get { return this.HeaderBackgroundColor; }
        }

        System.Drawing.Color IThemeColors.HeaderTextColor
        {
            get { return this.HeaderTextColor; }
        }

        System.Drawing.Color IThemeColors.TextColor
        {
            get { return this.TextColor; }
        }

        System.Drawing.Color IThemeColors.OddRowsColor
        {
            get { return this.OddRowsColor; }
        }

        System.Drawing.Color IThemeColors.HeaderDividerColor
        {
            get { return this.HeaderDividerColor; }
        }

        System.Drawing.Color IThemeColors.EvenRowsColor
        {
            get { return this.EvenRowsColor; }
        }

        System.Drawing.Color IThemeColors.GridlinesColor
        {
            get { return this.GridlinesColor; }
        }

        System.Drawing.Color IThemeColors.ThermometerOpenColor
        {
            get { return this.ThermometerOpenColor; }
        }

        System.Drawing.Color IThemeColors.ThermometerLowColor
        {
            get { return this.ThermometerLowColor; }
        }

        System.Drawing.Color IThemeColors.ThermometerHighColor
        {
            get { return this.ThermometerHighColor; }
        }
        #endregion
    }
}
