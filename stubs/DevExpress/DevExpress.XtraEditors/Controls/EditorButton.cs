// Stands in for the DevExpress library: a button shown at the side of a button editor.
using System;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>A button of a button editor: a glyph or an ellipsis, with optional caption and image.</summary>
    public class EditorButton
    {
        private string _caption = string.Empty;
        private int _width = -1;
        private Image _image;
        private bool _visible = true;
        private bool _enabled = true;
        private bool _isLeft;
        private ButtonPredefines _kind;

        /// <summary>Creates an ellipsis button.</summary>
        public EditorButton()
            : this(ButtonPredefines.Ellipsis)
        {
        }

        /// <summary>Creates a button of a kind.</summary>
        public EditorButton(ButtonPredefines kind)
        {
            _kind = kind;
        }

        /// <summary>Creates a fully described button.</summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            ImageLocation imageLocation, Image image, KeyShortcut shortcut, SerializableAppearanceObject appearance)
        {
            _kind = kind;
            _caption = caption ?? string.Empty;
            _width = width;
            _enabled = enabled;
            _visible = visible;
            _isLeft = isLeft;
            _image = image;
            Shortcut = shortcut;
            if (appearance != null)
                Appearance.Assign(appearance);
        }

        /// <summary>Raised when a value changes, so that the editor lays out again.</summary>
        internal event EventHandler Changed;

        /// <summary>The owning collection.</summary>
        internal EditorButtonCollection Collection { get; set; }

        /// <summary>What the button shows.</summary>
        public ButtonPredefines Kind { get => _kind; set { _kind = value; OnChanged(); } }

        /// <summary>The caption.</summary>
        public string Caption { get => _caption; set { _caption = value ?? string.Empty; OnChanged(); } }

        /// <summary>The width in pixels; -1 for the default width.</summary>
        public int Width { get => _width; set { _width = value; OnChanged(); } }

        /// <summary>The image of a <see cref="ButtonPredefines.Glyph"/> button.</summary>
        public Image Image { get => _image; set { _image = value; OnChanged(); } }

        /// <summary>Whether the button shows.</summary>
        public bool Visible { get => _visible; set { _visible = value; OnChanged(); } }

        /// <summary>Whether the button can be pressed.</summary>
        public bool Enabled { get => _enabled; set { _enabled = value; OnChanged(); } }

        /// <summary>Whether the button sits at the left side.</summary>
        public bool IsLeft { get => _isLeft; set { _isLeft = value; OnChanged(); } }

        /// <summary>The tooltip text.</summary>
        public string ToolTip { get; set; }

        /// <summary>Any value the owner attaches.</summary>
        public object Tag { get; set; }

        /// <summary>The colours and font of the button.</summary>
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        /// <summary>The key that presses the button.</summary>
        internal KeyShortcut Shortcut { get; set; }

        /// <summary>The button's position in its collection, or -1.</summary>
        public int Index => Collection?.IndexOf(this) ?? -1;

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
