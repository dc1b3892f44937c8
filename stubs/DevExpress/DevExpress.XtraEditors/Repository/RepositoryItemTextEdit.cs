// Stands in for the DevExpress library: the settings of a text editor.
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Registrator;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The settings of a text editor: length limit, casing and input mask.</summary>
    public class RepositoryItemTextEdit : RepositoryItem
    {
        private int _maxLength;
        private CharacterCasing _characterCasing = CharacterCasing.Normal;

        /// <summary>Raised when an editor of these settings is asked to step its value: by the mouse wheel, the Up and Down keys or a spin editor's arrows.</summary>
        public event SpinEventHandler Spin;

        /// <inheritdoc />
        public override string EditorTypeName => EditorNames.TextEdit;

        /// <summary>The most characters the text may have; 0 is no limit.</summary>
        public int MaxLength { get => _maxLength; set { _maxLength = value; OnPropertiesChanged(); } }

        /// <summary>The casing typed characters get.</summary>
        public CharacterCasing CharacterCasing { get => _characterCasing; set { _characterCasing = value; OnPropertiesChanged(); } }

        /// <summary>The input mask.</summary>
        public MaskProperties Mask { get; } = new MaskProperties();

        /// <summary>The text shown for a value; an empty text shows the null text.</summary>
        protected internal override string GetDisplayText(object editValue)
        {
            if (editValue is string text && text.Length == 0)
                return NullText;
            return base.GetDisplayText(editValue);
        }

        /// <inheritdoc />
        protected internal override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var source = item as RepositoryItemTextEdit;
            if (source == null)
                return;
            _maxLength = source._maxLength;
            _characterCasing = source._characterCasing;
            Mask.Assign(source.Mask);
            Spin = source.Spin;
        }

        internal void RaiseSpin(object sender, SpinEventArgs e)
        {
            Spin?.Invoke(sender, e);
        }
    }
}
