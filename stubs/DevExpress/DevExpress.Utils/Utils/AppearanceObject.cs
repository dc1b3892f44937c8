// Stands in for the DevExpress library: the colours, font and text options a control paints with.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;

namespace DevExpress.Utils
{
    /// <summary>
    /// Colours, font and text options of one painted element. A value counts when its Use flag in
    /// <see cref="Options"/> is set; assigning a value sets the flag. A value that does not count
    /// is taken from the parent appearance the owning control gives, or from the system defaults.
    /// </summary>
    public class AppearanceObject
    {
        private readonly AppearanceOptions _options;
        private readonly TextOptions _textOptions;
        private Color _foreColor = Color.Empty;
        private Color _backColor = Color.Empty;
        private Color _backColor2 = Color.Empty;
        private Color _borderColor = Color.Empty;
        private Font _font;
        private LinearGradientMode _gradientMode = LinearGradientMode.Horizontal;
        private int _lockCount;
        private bool _changedWhileLocked;

        /// <summary>Creates an empty appearance.</summary>
        public AppearanceObject()
        {
            _options = new AppearanceOptions(this);
            _textOptions = new TextOptions(this);
        }

        /// <summary>Raised when a value changes, so that the owner repaints.</summary>
        internal event EventHandler Changed;

        /// <summary>The appearance that supplies values this one does not set.</summary>
        internal AppearanceObject ParentAppearance { get; set; }

        /// <summary>Which values of this appearance count.</summary>
        public AppearanceOptions Options => _options;

        /// <summary>Alignment, wrapping and trimming of the text.</summary>
        public TextOptions TextOptions => _textOptions;

        /// <summary>Text colour.</summary>
        public Color ForeColor
        {
            get => _foreColor;
            set { _foreColor = value; _options.SetUse(AppearanceOptions.Flag.ForeColor, !value.IsEmpty); }
        }

        /// <summary>Background colour.</summary>
        public Color BackColor
        {
            get => _backColor;
            set { _backColor = value; _options.SetUse(AppearanceOptions.Flag.BackColor, !value.IsEmpty); }
        }

        /// <summary>Second background colour; with it the background is a gradient.</summary>
        public Color BackColor2
        {
            get => _backColor2;
            set { _backColor2 = value; OnChanged(); }
        }

        /// <summary>Border colour.</summary>
        public Color BorderColor
        {
            get => _borderColor;
            set { _borderColor = value; OnChanged(); }
        }

        /// <summary>Direction of the gradient between <see cref="BackColor"/> and <see cref="BackColor2"/>.</summary>
        public LinearGradientMode GradientMode
        {
            get => _gradientMode;
            set { _gradientMode = value; OnChanged(); }
        }

        /// <summary>Text font.</summary>
        public Font Font
        {
            get => _font ?? GetFont();
            set { _font = value; _options.SetUse(AppearanceOptions.Flag.Font, value != null); }
        }

        /// <summary>Horizontal alignment of the text options in force.</summary>
        public HorzAlignment HAlignment => GetTextOptions().HAlignment;

        /// <summary>Stops change notification until <see cref="EndUpdate"/>.</summary>
        public void BeginUpdate()
        {
            _lockCount++;
        }

        /// <summary>Ends a <see cref="BeginUpdate"/> and notifies once if anything changed.</summary>
        public void EndUpdate()
        {
            if (_lockCount > 0 && --_lockCount == 0 && _changedWhileLocked)
            {
                _changedWhileLocked = false;
                OnChanged();
            }
        }

        /// <summary>Copies every value and option of another appearance.</summary>
        public virtual void Assign(AppearanceObject source)
        {
            if (source == null)
                return;
            BeginUpdate();
            try
            {
                _foreColor = source._foreColor;
                _backColor = source._backColor;
                _backColor2 = source._backColor2;
                _borderColor = source._borderColor;
                _font = source._font;
                _gradientMode = source._gradientMode;
                _options.Assign(source._options);
                _textOptions.Assign(source._textOptions);
                OnChanged();
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>The text colour in force.</summary>
        public Color GetForeColor()
        {
            if (_options.UseForeColor && !_foreColor.IsEmpty)
                return _foreColor;
            return ParentAppearance != null ? ParentAppearance.GetForeColor() : SystemColors.ControlText;
        }

        /// <summary>The background colour in force; empty when nothing sets one.</summary>
        public Color GetBackColor()
        {
            if (_options.UseBackColor && !_backColor.IsEmpty)
                return _backColor;
            return ParentAppearance != null ? ParentAppearance.GetBackColor() : Color.Empty;
        }

        /// <summary>The border colour in force.</summary>
        internal Color GetBorderColor()
        {
            if (!_borderColor.IsEmpty)
                return _borderColor;
            return ParentAppearance != null ? ParentAppearance.GetBorderColor() : SystemColors.ControlDark;
        }

        /// <summary>The font in force.</summary>
        public Font GetFont()
        {
            if (_options.UseFont && _font != null)
                return _font;
            return ParentAppearance != null ? ParentAppearance.GetFont() : Control.DefaultFont;
        }

        /// <summary>The text options in force.</summary>
        public TextOptions GetTextOptions()
        {
            if (_options.UseTextOptions || ParentAppearance == null)
                return _textOptions;
            return ParentAppearance.GetTextOptions();
        }

        /// <summary>A string format made from the text options in force.</summary>
        public StringFormat GetStringFormat()
        {
            return GetTextOptions().GetStringFormat();
        }

        /// <summary>A brush of the background colour in force.</summary>
        public Brush GetBackBrush(GraphicsCache cache)
        {
            Color color = GetBackColor();
            return cache.GetSolidBrush(color.IsEmpty ? Color.Transparent : color);
        }

        /// <summary>Fills a rectangle with the background in force, as a gradient when <see cref="BackColor2"/> is set.</summary>
        internal void FillBackground(GraphicsCache cache, Rectangle bounds)
        {
            Color color = GetBackColor();
            if (color.IsEmpty || bounds.Width <= 0 || bounds.Height <= 0)
                return;
            if (_backColor2.IsEmpty)
            {
                cache.FillRectangle(color, bounds);
                return;
            }
            using (var brush = new LinearGradientBrush(bounds, color, _backColor2, _gradientMode))
                cache.Graphics.FillRectangle(brush, bounds);
        }

        /// <summary>Draws text in the colour, font and format in force.</summary>
        public void DrawString(GraphicsCache cache, string text, Rectangle bounds)
        {
            DrawString(cache, text, bounds, GetFont(), GetStringFormat());
        }

        /// <summary>Draws text in the colour in force with the given font and format.</summary>
        public void DrawString(GraphicsCache cache, string text, Rectangle bounds, Font font, StringFormat format)
        {
            if (string.IsNullOrEmpty(text))
                return;
            cache.Graphics.DrawString(text, font ?? GetFont(), cache.GetSolidBrush(GetForeColor()), bounds, format ?? GetStringFormat());
        }

        /// <summary>Measures text in the font and format in force; 0 or less is no width limit.</summary>
        public SizeF CalcTextSize(GraphicsCache cache, string text, int width)
        {
            return XPaint.Graphics.CalcTextSize(cache.Graphics, text, GetFont(), GetStringFormat(), width);
        }

        internal void OnChanged()
        {
            if (_lockCount > 0)
            {
                _changedWhileLocked = true;
                return;
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
