// Stands in for the DevExpress library: the paint style a control follows.
using System;

namespace DevExpress.LookAndFeel
{
    /// <summary>Paint styles.</summary>
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, WindowsXP, Skin }

    /// <summary>
    /// The paint style of a control. While <see cref="UseDefaultLookAndFeel"/> is set, the values
    /// come from <see cref="Default"/>.
    /// </summary>
    public class UserLookAndFeel
    {
        private readonly UserLookAndFeel _parent;
        private bool _useDefaultLookAndFeel = true;
        private bool _useWindowsXPTheme;
        private LookAndFeelStyle _style = LookAndFeelStyle.Flat;
        private string _skinName = string.Empty;

        /// <summary>Creates the look and feel of a control.</summary>
        public UserLookAndFeel()
            : this(Default)
        {
        }

        private UserLookAndFeel(UserLookAndFeel parent)
        {
            _parent = parent;
            if (_parent == null)
                _useDefaultLookAndFeel = false;
        }

        /// <summary>The application-wide look and feel.</summary>
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel(null);

        /// <summary>Raised when a value changes, so that the owner repaints.</summary>
        internal event EventHandler Changed;

        /// <summary>Whether the values come from <see cref="Default"/>.</summary>
        public bool UseDefaultLookAndFeel
        {
            get => _useDefaultLookAndFeel;
            set { _useDefaultLookAndFeel = value && _parent != null; OnChanged(); }
        }

        /// <summary>Whether the Windows theme is used.</summary>
        public bool UseWindowsXPTheme
        {
            get => Active._useWindowsXPTheme;
            set { _useWindowsXPTheme = value; OnChanged(); }
        }

        /// <summary>The paint style.</summary>
        public LookAndFeelStyle Style
        {
            get => Active._style;
            set { _style = value; OnChanged(); }
        }

        /// <summary>The skin of the <see cref="LookAndFeelStyle.Skin"/> style.</summary>
        public string SkinName
        {
            get => Active._skinName;
            set { _skinName = value ?? string.Empty; OnChanged(); }
        }

        /// <summary>Uses the flat style of its own, without the Windows theme.</summary>
        public void SetFlatStyle()
        {
            _useDefaultLookAndFeel = false;
            _useWindowsXPTheme = false;
            _style = LookAndFeelStyle.Flat;
            OnChanged();
        }

        private UserLookAndFeel Active => _useDefaultLookAndFeel && _parent != null ? _parent : this;

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
