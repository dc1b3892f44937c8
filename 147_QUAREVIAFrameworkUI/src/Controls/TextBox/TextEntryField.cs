using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.TextBox.TextBoxValidator;
using QUAREVIA.Framework.UI.Controls.Theming;

namespace QUAREVIA.Framework.UI.Controls.TextBox
{
    /// <summary>
    /// The client's single-line text box: a hint (<see cref="InitialText"/>) while it is empty, a
    /// frame drawn around it in <see cref="BorderColor"/> (or <see cref="FocusFrameColor"/> while
    /// it has the focus) with a shadow line, and an optional <see cref="TextValidator"/> that
    /// refuses edits producing invalid text.
    /// </summary>
    public class TextEntryField : System.Windows.Forms.TextBox
    {
        private readonly Label _hintLabel;
        private ITextValidator _textValidator;
        private string _lastValidText = string.Empty;
        private bool _isRestoringText;
        private Control _paintedParent;
        private Color _borderColor = Color.Empty;
        private Color _borderShadowColor = Color.Empty;
        private Color _focusFrameColor = Color.Empty;

        /// <summary>
        /// Creates the text box.
        /// </summary>
        public TextEntryField()
        {
            _hintLabel = new Label
            {
                AutoSize = false,
                BackColor = Color.Transparent,
                ForeColor = DefaultColors.TEXT_GLOBAL_COLOR_DISABLED,
                TextAlign = ContentAlignment.MiddleLeft,
                UseMnemonic = false,
                Visible = false,
                Cursor = Cursors.IBeam
            };
            _hintLabel.MouseDown += (sender, e) => Focus();
            Controls.Add(_hintLabel);
        }

        #region Properties

        /// <summary>
        /// Gets or sets the hint shown while the box is empty and unfocused.
        /// </summary>
        [DefaultValue(null)]
        public string InitialText
        {
            get { return _hintLabel.Text; }
            set
            {
                _hintLabel.Text = value;
                updateHint();
            }
        }

        /// <summary>
        /// Gets or sets the font of the hint (the box's font when null).
        /// </summary>
        [DefaultValue(null)]
        public Font InitialTextFont
        {
            get { return _hintLabel.Font == Font ? null : _hintLabel.Font; }
            set { _hintLabel.Font = value ?? Font; }
        }

        /// <summary>
        /// Gets or sets whether Tab is typed into the box instead of moving the focus.
        /// </summary>
        [DefaultValue(false)]
        public bool IsTabInputKey { get; set; }

        /// <summary>
        /// Gets or sets the validator that decides which texts the box accepts (all when null).
        /// </summary>
        [DefaultValue(null)]
        public ITextValidator TextValidator
        {
            get { return _textValidator; }
            set
            {
                _textValidator = value;
                _lastValidText = Text;
            }
        }

        /// <summary>Gets or sets the colour of the frame around the box.</summary>
        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; invalidateFrame(); }
        }

        /// <summary>Gets or sets the colour of the shadow line inside the top of the frame.</summary>
        public Color BorderShadowColor
        {
            get { return _borderShadowColor; }
            set { _borderShadowColor = value; invalidateFrame(); }
        }

        /// <summary>Gets or sets the colour of the frame while the box has the focus.</summary>
        public Color FocusFrameColor
        {
            get { return _focusFrameColor; }
            set { _focusFrameColor = value; invalidateFrame(); }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Tab is an input key when <see cref="IsTabInputKey"/> is set.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            if (IsTabInputKey && (keyData & Keys.KeyCode) == Keys.Tab)
            {
                return true;
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Refuses an edit that gives a text the validator does not accept.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (_isRestoringText)
            {
                return;
            }

            if (_textValidator != null && !_textValidator.IsValid(Text))
            {
                int caret = Math.Max(0, SelectionStart - (Text.Length - _lastValidText.Length));
                _isRestoringText = true;
                try
                {
                    Text = _lastValidText;
                    SelectionStart = Math.Min(caret, TextLength);
                }
                finally
                {
                    _isRestoringText = false;
                }
                return;
            }

            _lastValidText = Text;
            updateHint();
            base.OnTextChanged(e);
        }

        /// <inheritdoc/>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            updateHint();
            invalidateFrame();
        }

        /// <inheritdoc/>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            updateHint();
            invalidateFrame();
        }

        /// <inheritdoc/>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            updateHint();
        }

        /// <inheritdoc/>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            updateHint();
            invalidateFrame();
        }

        /// <inheritdoc/>
        protected override void OnLocationChanged(EventArgs e)
        {
            invalidateFrame();
            base.OnLocationChanged(e);
            invalidateFrame();
        }

        /// <summary>
        /// Draws the frame on the parent, around the box.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            if (_paintedParent != null)
            {
                _paintedParent.Paint -= onParentPaint;
            }
            _paintedParent = Parent;
            if (_paintedParent != null)
            {
                _paintedParent.Paint += onParentPaint;
            }
            base.OnParentChanged(e);
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _paintedParent != null)
            {
                _paintedParent.Paint -= onParentPaint;
                _paintedParent = null;
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gets the area of the box's text, to the left of any mark a derived box shows.
        /// </summary>
        protected virtual Rectangle HintBounds
        {
            get { return new Rectangle(1, 0, Math.Max(0, ClientSize.Width - 2), ClientSize.Height); }
        }

        private void updateHint()
        {
            _hintLabel.Bounds = HintBounds;
            if (_hintLabel.Font != Font && InitialTextFont == null)
            {
                _hintLabel.Font = Font;
            }
            _hintLabel.Visible = !string.IsNullOrEmpty(_hintLabel.Text) && TextLength == 0 && !Focused;
        }

        private void invalidateFrame()
        {
            if (Parent != null)
            {
                Rectangle frame = Bounds;
                frame.Inflate(2, 2);
                Parent.Invalidate(frame);
            }
        }

        private void onParentPaint(object sender, PaintEventArgs e)
        {
            if (!Visible)
            {
                return;
            }

            Color frameColor = Focused && !_focusFrameColor.IsEmpty ? _focusFrameColor : _borderColor;
            Rectangle frame = Bounds;
            frame.Inflate(1, 1);
            if (!frameColor.IsEmpty)
            {
                using (var pen = new Pen(frameColor))
                {
                    e.Graphics.DrawRectangle(pen, frame.X, frame.Y, frame.Width - 1, frame.Height - 1);
                }
            }
            if (!_borderShadowColor.IsEmpty)
            {
                using (var pen = new Pen(_borderShadowColor))
                {
                    e.Graphics.DrawLine(pen, frame.Left + 1, frame.Bottom, frame.Right - 1, frame.Bottom);
                }
            }
        }

        #endregion
    }
}
