/*
 * A plain holder for one built-in color theme: a fixed id from the constructor, a settable name
 * and ten settable colors. IsCustomTheme is always false. IThemeColors.Assign is deliberately
 * empty, so CopyToColorTheme and any other Assign call leave its colors as they are. The colors
 * can be changed only through the public setters. Until set, the name is null and every color is
 * default(Color), which is Color.Empty.
 */
using System;
using System.Diagnostics;
using System.Drawing;

using QUAREVIA.Monitor.UI.Domain;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences
{
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over this class's members instead of into them.
    /// </summary>
    [DebuggerStepThrough]
    internal sealed class PredefinedColorTheme
        : IColorTheme
        , IThemeColors
    {
        private Color _headerBackgroundColor;
        private Color _headerTextColor;
        private Color _textColor;
        private Color _oddRowsColor;
        private Color _evenRowsColor;
        private Color _gridlinesColor;
        private Color _headerDividerColor;

        private Color _thermometerHighColor;
        private Color _thermometerLowColor;
        private Color _thermometerOpenColor;
        private String _name;
        /// <summary>
        /// Readonly and set once in the constructor; no member changes the id afterwards.
        /// </summary>
        private readonly Guid _themeId;

        public PredefinedColorTheme(Guid themeId)
        {
            _themeId = themeId;
        }

        public Guid Id
        {
            get { return _themeId; }
        }

        /// <summary>
        /// Always false, which marks this as a built-in theme for code reading
        /// IColorTheme.IsCustomTheme.
        /// </summary>
        public bool IsCustomTheme { get { return false; } }

        /// <summary>
        /// No null check, unlike MonitorPreferences.ThemeName, so a null written here stays null.
        /// </summary>
        public String Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// The setters are public on the class but not reachable through IThemeColors, whose
        /// members are used only as getters and through Assign.
        /// </summary>
        public Color HeaderBackgroundColor
        {
            get
            {
                return _headerBackgroundColor;
            }
            set
            {
                _headerBackgroundColor = value;
            }
        }
        public Color HeaderTextColor
        {
            get
            {
                return _headerTextColor;
            }
            set
            {
                _headerTextColor = value;
            }
        }

        public Color TextColor
        {
            get
            {
                return _textColor;
            }
            set
            {
                _textColor = value;
            }
        }

        public Color OddRowsColor
        {
            get
            {
                return _oddRowsColor;
            }

            set
            {
                _oddRowsColor = value;
            }
        }

        public Color EvenRowsColor
        {
            get
            {
                return _evenRowsColor;
            }

            set
            {
                _evenRowsColor = value;
            }
        }

        public Color GridlinesColor
        {
            get
            {
                return _gridlinesColor;
            }

            set
            {
                _gridlinesColor = value;
            }
        }

        public Color HeaderDividerColor
        {
            get
            {
                return _headerDividerColor;
            }

            set
            {
                _headerDividerColor = value;
            }
        }

        public Color ThermometerOpenColor
        {
            get
            {
                return _thermometerOpenColor;
            }

            set
            {
                _thermometerOpenColor = value;
            }
        }

        public Color ThermometerLowColor
        {
            get
            {
                return _thermometerLowColor;
            }

            set
            {
                _thermometerLowColor = value;
            }
        }

        public Color ThermometerHighColor
        {
            get
            {
                return _thermometerHighColor;
            }

            set
            {
                _thermometerHighColor = value;
            }
        }

        /// <summary>
        /// Intentionally empty: assigning another theme's colors into a predefined theme changes
        /// nothing, so after CopyToColorTheme only the name set there differs.
        /// </summary>
        void IThemeColors.Assign(IThemeColors other)
        {
            // nothing to do
        }
    }
}
