// Stands in for the DevExpress library: the settings of a text editor with buttons.
using System;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The settings of a button editor: its buttons, their border and whether the text box shows.</summary>
    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private TextEditStyles _textEditStyle = TextEditStyles.Standard;
        private BorderStyles _buttonsStyle = BorderStyles.Default;

        /// <summary>Creates the settings with no buttons.</summary>
        public RepositoryItemButtonEdit()
        {
            Buttons.Add(new EditorButton());
            Buttons.Changed += onButtonsChanged;
        }

        /// <summary>Raised when a button of an editor of these settings is pressed.</summary>
        public event ButtonPressedEventHandler ButtonClick;

        /// <inheritdoc />
        public override string EditorTypeName => EditorNames.ButtonEdit;

        /// <summary>The buttons.</summary>
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();

        /// <summary>Whether the text box shows and can be edited.</summary>
        public TextEditStyles TextEditStyle { get => _textEditStyle; set { _textEditStyle = value; OnPropertiesChanged(); } }

        /// <summary>The border of the buttons.</summary>
        public BorderStyles ButtonsStyle { get => _buttonsStyle; set { _buttonsStyle = value; OnPropertiesChanged(); } }

        internal void RaiseButtonClick(object sender, ButtonPressedEventArgs e)
        {
            ButtonClick?.Invoke(sender, e);
        }

        /// <inheritdoc />
        protected internal override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var source = item as RepositoryItemButtonEdit;
            if (source == null)
                return;
            _textEditStyle = source._textEditStyle;
            _buttonsStyle = source._buttonsStyle;
            Buttons.Assign(source.Buttons);
            ButtonClick = source.ButtonClick;
        }

        private void onButtonsChanged(object sender, EventArgs e)
        {
            OnPropertiesChanged();
        }
    }
}
