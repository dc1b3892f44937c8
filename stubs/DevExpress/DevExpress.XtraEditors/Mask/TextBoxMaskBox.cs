// Stands in for the DevExpress library: the text box inside a text editor.
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Mask
{
    /// <summary>The Windows Forms text box a text editor edits its text in; it applies the editor's mask.</summary>
    public class TextBoxMaskBox : TextBox
    {
        private readonly TextEdit _owner;
        private string _lastAccepted = string.Empty;

        internal TextBoxMaskBox(TextEdit owner)
        {
            _owner = owner;
            BorderStyle = BorderStyle.None;
            AutoSize = false;
        }

        /// <summary>The editor the box belongs to.</summary>
        internal TextEdit OwnerEdit => _owner;

        /// <inheritdoc />
        protected override bool IsInputKey(Keys keyData)
        {
            return _owner.IsInputKeyCore(keyData) || base.IsInputKey(keyData);
        }

        /// <inheritdoc />
        protected override void OnTextChanged(System.EventArgs e)
        {
            MaskProperties mask = _owner.Properties.Mask;
            if (!mask.IsAcceptable(Text))
            {
                int caret = System.Math.Max(0, SelectionStart - (Text.Length - _lastAccepted.Length));
                Text = _lastAccepted;
                SelectionStart = System.Math.Min(caret, Text.Length);
                return;
            }
            _lastAccepted = Text;
            base.OnTextChanged(e);
        }
    }
}
