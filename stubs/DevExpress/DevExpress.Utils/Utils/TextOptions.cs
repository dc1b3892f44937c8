// Stands in for the DevExpress library: alignment, wrapping and trimming of painted text.
using System.Drawing;

namespace DevExpress.Utils
{
    /// <summary>
    /// Alignment, wrapping and trimming of painted text. Setting a value marks the text options
    /// of the owning appearance as in use.
    /// </summary>
    public class TextOptions
    {
        private readonly AppearanceObject _owner;
        private HorzAlignment _hAlignment;
        private VertAlignment _vAlignment;
        private WordWrap _wordWrap;
        private Trimming _trimming;

        internal TextOptions(AppearanceObject owner)
        {
            _owner = owner;
        }

        internal TextOptions(HorzAlignment hAlignment, VertAlignment vAlignment, WordWrap wordWrap, Trimming trimming)
        {
            _hAlignment = hAlignment;
            _vAlignment = vAlignment;
            _wordWrap = wordWrap;
            _trimming = trimming;
        }

        /// <summary>Horizontal alignment.</summary>
        public HorzAlignment HAlignment { get => _hAlignment; set { _hAlignment = value; OnChanged(); } }

        /// <summary>Vertical alignment.</summary>
        public VertAlignment VAlignment { get => _vAlignment; set { _vAlignment = value; OnChanged(); } }

        /// <summary>Wrapping.</summary>
        public WordWrap WordWrap { get => _wordWrap; set { _wordWrap = value; OnChanged(); } }

        /// <summary>Trimming.</summary>
        public Trimming Trimming { get => _trimming; set { _trimming = value; OnChanged(); } }

        /// <summary>Copies the values of other text options.</summary>
        public void Assign(TextOptions options)
        {
            if (options == null)
                return;
            _hAlignment = options._hAlignment;
            _vAlignment = options._vAlignment;
            _wordWrap = options._wordWrap;
            _trimming = options._trimming;
            _owner?.OnChanged();
        }

        /// <summary>A string format from these options; Default values are near, centred, unwrapped and untrimmed.</summary>
        public StringFormat GetStringFormat()
        {
            return GetStringFormat(null);
        }

        /// <summary>A string format from these options; Default values are taken from <paramref name="defaultOptions"/>.</summary>
        public StringFormat GetStringFormat(TextOptions defaultOptions)
        {
            HorzAlignment h = _hAlignment != HorzAlignment.Default || defaultOptions == null ? _hAlignment : defaultOptions._hAlignment;
            VertAlignment v = _vAlignment != VertAlignment.Default || defaultOptions == null ? _vAlignment : defaultOptions._vAlignment;
            WordWrap w = _wordWrap != WordWrap.Default || defaultOptions == null ? _wordWrap : defaultOptions._wordWrap;
            Trimming t = _trimming != Trimming.Default || defaultOptions == null ? _trimming : defaultOptions._trimming;

            var format = new StringFormat();
            format.Alignment = h == HorzAlignment.Center ? StringAlignment.Center : h == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
            format.LineAlignment = v == VertAlignment.Top ? StringAlignment.Near : v == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
            if (w != WordWrap.Wrap)
                format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = ToStringTrimming(t);
            return format;
        }

        private static StringTrimming ToStringTrimming(Trimming trimming)
        {
            switch (trimming)
            {
                case Trimming.Character: return StringTrimming.Character;
                case Trimming.Word: return StringTrimming.Word;
                case Trimming.EllipsisCharacter: return StringTrimming.EllipsisCharacter;
                case Trimming.EllipsisWord: return StringTrimming.EllipsisWord;
                case Trimming.EllipsisPath: return StringTrimming.EllipsisPath;
                default: return StringTrimming.None;
            }
        }

        private void OnChanged()
        {
            if (_owner != null)
                _owner.Options.UseTextOptions = true;
        }
    }
}
