using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.TextBox
{
    /// <summary>
    /// The framework text box: a <see cref="TextEntryField"/> that
    /// <list type="bullet">
    /// <item>selects all its text when the user clicks into it while it does not have the focus
    /// (unless <see cref="AutoTextSelectionOnMouseClick"/> is off), so typing replaces the value;</item>
    /// <item>accepts only the digits 0-9 when <see cref="Numeric"/> is set (typed or pasted
    /// characters that are not digits are dropped).</item>
    /// </list>
    /// </summary>
    public class TextBox : TextEntryField
    {
        private bool _autoTextSelectionOnMouseClick = true;
        private bool _numeric;
        private bool _selectAllOnMouseUp;
        private bool _filtering;

        /// <summary>Whether a click that focuses the box selects all its text.</summary>
        [DefaultValue(true)]
        public bool AutoTextSelectionOnMouseClick
        {
            get { return _autoTextSelectionOnMouseClick; }
            set { _autoTextSelectionOnMouseClick = value; }
        }

        /// <summary>Whether only digits are accepted.</summary>
        [DefaultValue(false)]
        public bool Numeric
        {
            get { return _numeric; }
            set
            {
                _numeric = value;
                if (value)
                    filterText();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The click that moves the focus here selects everything once the button is released
            // (selecting on mouse down would be undone by the caret placement of the click).
            _selectAllOnMouseUp = _autoTextSelectionOnMouseClick && !Focused && e.Button == MouseButtons.Left;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);
            if (_selectAllOnMouseUp)
            {
                _selectAllOnMouseUp = false;
                if (SelectionLength == 0)
                    SelectAll();
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (_numeric && !char.IsControl(e.KeyChar) && !isDigit(e.KeyChar))
            {
                e.Handled = true;
                return;
            }
            base.OnKeyPress(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (_numeric && !_filtering && !isAllDigits(Text))
            {
                filterText();
                return;
            }
            base.OnTextChanged(e);
        }

        private static bool isDigit(char c)
        {
            return c >= '0' && c <= '9';
        }

        private static bool isAllDigits(string text)
        {
            foreach (char c in text)
            {
                if (!isDigit(c))
                    return false;
            }
            return true;
        }

        /// <summary>Drops the characters that are not digits (pasted or set from code).</summary>
        private void filterText()
        {
            string text = Text;
            if (isAllDigits(text))
                return;
            StringBuilder digits = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (isDigit(c))
                    digits.Append(c);
            }
            int caret = Math.Min(SelectionStart, digits.Length);
            _filtering = true;
            try
            {
                Text = digits.ToString();
            }
            finally
            {
                _filtering = false;
            }
            SelectionStart = caret;
        }
    }
}
