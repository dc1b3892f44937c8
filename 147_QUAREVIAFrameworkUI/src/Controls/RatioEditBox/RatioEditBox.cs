using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.RatioEditBox
{
    /// <summary>
    /// Edits a ratio of <see cref="ValuesCount"/> positive numbers written as "a:b[:c...]".
    /// <para>
    /// Typing only marks the box modified (<see cref="IsModified"/>); the typed ratio is applied
    /// (becomes <see cref="TradeRatio"/> and raises <see cref="ValueChanged"/>) on Enter, when the
    /// box loses the focus, or <see cref="AutoApplyTimeout"/> milliseconds after the last
    /// keystroke. Escape, or a text that is not a valid ratio at apply time, restores the last
    /// applied ratio. Setting <see cref="TradeRatio"/> from code does not raise the event.
    /// </para>
    /// The control sizes itself to its font, so it raises Resize when the font changes.
    /// </summary>
    public class RatioEditBox : Control
    {
        private const char Separator = ':';

        private readonly System.Windows.Forms.TextBox _textBox;
        private readonly Timer _autoApplyTimer;
        private double[] _tradeRatio;
        private int _valuesCount = 2;
        private int _autoApplyTimeout;
        private bool _isModified;
        private bool _settingText;

        public RatioEditBox()
        {
            SetStyle(ControlStyles.Selectable, false);

            _textBox = new System.Windows.Forms.TextBox();
            _textBox.BorderStyle = BorderStyle.FixedSingle;
            _textBox.TextAlign = HorizontalAlignment.Center;
            _textBox.TextChanged += onTextChanged;
            _textBox.KeyDown += onTextBoxKeyDown;
            _textBox.KeyPress += onTextBoxKeyPress;
            _textBox.Leave += onTextBoxLeave;
            Controls.Add(_textBox);

            _autoApplyTimer = new Timer();
            _autoApplyTimer.Tick += onAutoApplyTimerTick;

            _tradeRatio = defaultRatio(_valuesCount);
            showRatio();
            updateSize();
        }

        /// <summary>Raised when an edited ratio has been applied.</summary>
        public event EventHandler ValueChanged;

        /// <summary>Number of values in the ratio (at least 1).</summary>
        [DefaultValue(2)]
        public int ValuesCount
        {
            get { return _valuesCount; }
            set
            {
                if (value < 1)
                    throw new ArgumentOutOfRangeException("value", value, "A ratio has at least one value.");
                if (_valuesCount == value)
                    return;
                _valuesCount = value;
                _tradeRatio = defaultRatio(value);
                _isModified = false;
                showRatio();
                updateSize();
            }
        }

        /// <summary>
        /// Milliseconds after the last keystroke at which the typed ratio is applied; 0 applies
        /// only on Enter or when the focus leaves.
        /// </summary>
        [DefaultValue(0)]
        public int AutoApplyTimeout
        {
            get { return _autoApplyTimeout; }
            set { _autoApplyTimeout = Math.Max(0, value); }
        }

        /// <summary>Whether the text holds an edit that has not been applied yet.</summary>
        [Browsable(false)]
        public bool IsModified
        {
            get { return _isModified; }
        }

        /// <summary>The applied ratio, one value per part (a copy).</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double[] TradeRatio
        {
            get { return (double[])_tradeRatio.Clone(); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                if (value.Length != _valuesCount)
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                        "The ratio must have {0} values, got {1}.", _valuesCount, value.Length), "value");
                _tradeRatio = (double[])value.Clone();
                _autoApplyTimer.Stop();
                _isModified = false;
                showRatio();
            }
        }

        /// <summary>Parses "a:b[:c...]" into exactly <paramref name="count"/> positive numbers.</summary>
        public static bool TryParseRatio(string text, int count, out double[] ratio)
        {
            ratio = null;
            if (text == null)
                return false;
            string[] parts = text.Split(Separator);
            if (parts.Length != count)
                return false;
            double[] values = new double[count];
            for (int i = 0; i < count; i++)
            {
                double value;
                if (!double.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out value) &&
                    !double.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    return false;
                if (value <= 0 || double.IsNaN(value) || double.IsInfinity(value))
                    return false;
                values[i] = value;
            }
            ratio = values;
            return true;
        }

        /// <summary>Formats a ratio as "a:b[:c...]".</summary>
        public static string FormatRatio(double[] ratio)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < ratio.Length; i++)
            {
                if (i > 0)
                    text.Append(Separator);
                text.Append(ratio[i].ToString("0.####", CultureInfo.CurrentCulture));
            }
            return text.ToString();
        }

        private static double[] defaultRatio(int count)
        {
            double[] ratio = new double[count];
            for (int i = 0; i < count; i++)
                ratio[i] = 1;
            return ratio;
        }

        private void showRatio()
        {
            _settingText = true;
            try
            {
                _textBox.Text = FormatRatio(_tradeRatio);
            }
            finally
            {
                _settingText = false;
            }
        }

        /// <summary>Applies the typed ratio, or restores the applied one if the text is not valid.</summary>
        private void apply()
        {
            _autoApplyTimer.Stop();
            if (!_isModified)
                return;
            _isModified = false;

            double[] ratio;
            if (!TryParseRatio(_textBox.Text, _valuesCount, out ratio))
            {
                showRatio();
                return;
            }

            bool changed = false;
            for (int i = 0; i < ratio.Length; i++)
                changed |= ratio[i] != _tradeRatio[i];
            _tradeRatio = ratio;
            showRatio();

            if (changed)
            {
                EventHandler handler = ValueChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        private void revert()
        {
            _autoApplyTimer.Stop();
            _isModified = false;
            showRatio();
        }

        private void onTextChanged(object sender, EventArgs e)
        {
            if (_settingText)
                return;
            _isModified = true;
            _autoApplyTimer.Stop();
            if (_autoApplyTimeout > 0)
            {
                _autoApplyTimer.Interval = _autoApplyTimeout;
                _autoApplyTimer.Start();
            }
        }

        private void onTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                apply();
                e.Handled = e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Escape && _isModified)
            {
                revert();
                e.Handled = e.SuppressKeyPress = true;
            }
        }

        private void onTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            char c = e.KeyChar;
            if (char.IsControl(c) || char.IsDigit(c) || c == Separator)
                return;
            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if (c == '.' || decimalSeparator.IndexOf(c) >= 0)
                return;
            e.Handled = true;
        }

        private void onTextBoxLeave(object sender, EventArgs e)
        {
            apply();
        }

        private void onAutoApplyTimerTick(object sender, EventArgs e)
        {
            apply();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            if (_textBox == null)
                return;
            _textBox.Font = Font;
            updateSize();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            if (!Enabled && _autoApplyTimer != null)
                apply();
            base.OnEnabledChanged(e);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (_textBox == null)
                return; // during construction
            _textBox.Bounds = new Rectangle(0, (ClientSize.Height - _textBox.Height) / 2, ClientSize.Width, _textBox.Height);
        }

        /// <summary>Width for "99:99" per value pair plus the box chrome; height of the text box.</summary>
        private void updateSize()
        {
            StringBuilder sample = new StringBuilder();
            for (int i = 0; i < _valuesCount; i++)
            {
                if (i > 0)
                    sample.Append(Separator);
                sample.Append("999");
            }
            Size text = TextRenderer.MeasureText(sample.ToString(), Font);
            Size = new Size(text.Width + 8, _textBox.PreferredHeight);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _autoApplyTimer.Stop();
                _autoApplyTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
