// Stands in for the DevExpress library: which values of an appearance count.
namespace DevExpress.Utils
{
    /// <summary>The Use flags of an <see cref="AppearanceObject"/>.</summary>
    public class AppearanceOptions
    {
        internal enum Flag { ForeColor, BackColor, Font, TextOptions }

        private readonly AppearanceObject _owner;
        private bool _useForeColor;
        private bool _useBackColor;
        private bool _useFont;
        private bool _useTextOptions;

        internal AppearanceOptions(AppearanceObject owner)
        {
            _owner = owner;
        }

        /// <summary>Whether the fore colour counts.</summary>
        public bool UseForeColor { get => _useForeColor; set => SetUse(Flag.ForeColor, value); }

        /// <summary>Whether the back colour counts.</summary>
        public bool UseBackColor { get => _useBackColor; set => SetUse(Flag.BackColor, value); }

        /// <summary>Whether the font counts.</summary>
        public bool UseFont { get => _useFont; set => SetUse(Flag.Font, value); }

        /// <summary>Whether the text options count.</summary>
        public bool UseTextOptions { get => _useTextOptions; set => SetUse(Flag.TextOptions, value); }

        internal void SetUse(Flag flag, bool value)
        {
            switch (flag)
            {
                case Flag.ForeColor: _useForeColor = value; break;
                case Flag.BackColor: _useBackColor = value; break;
                case Flag.Font: _useFont = value; break;
                default: _useTextOptions = value; break;
            }
            _owner.OnChanged();
        }

        internal void Assign(AppearanceOptions source)
        {
            _useForeColor = source._useForeColor;
            _useBackColor = source._useBackColor;
            _useFont = source._useFont;
            _useTextOptions = source._useTextOptions;
        }
    }
}
