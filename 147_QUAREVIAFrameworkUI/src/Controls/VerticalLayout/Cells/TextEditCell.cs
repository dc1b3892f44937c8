using System;
using System.Globalization;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.TextBox;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells
{
    /// <summary>
    /// A cell with a text box. Each keystroke raises the row's CellValueChanging; the edit is
    /// committed (and CellValueChanged raised with the text) when the user presses Enter or leaves
    /// the box. Setting <see cref="Value"/> from code changes the text and commits it at once.
    /// </summary>
    public class TextEditCell : FocusableControlHostCell
    {
        private string _committedText = string.Empty;
        private bool _isSettingValue;

        /// <summary>Creates a cell with an empty text box.</summary>
        public TextEditCell()
            : base(new TextEntryField())
        {
        }

        /// <summary>The hosted text box.</summary>
        public new TextEntryField Control
        {
            get { return (TextEntryField)base.Control; }
        }

        /// <summary>The text of the box; any object set is shown as its text.</summary>
        public override object Value
        {
            get { return Control.Text; }
            set
            {
                var text = value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty;
                _isSettingValue = true;
                try
                {
                    Control.Text = text;
                }
                finally
                {
                    _isSettingValue = false;
                }
                commit();
            }
        }

        /// <inheritdoc />
        protected internal override void OnAdded(VerticalGridControl grid)
        {
            base.OnAdded(grid);
            Control.TextChanged += onTextChanged;
            Control.KeyDown += onKeyDown;
            Control.Leave += onLeave;
        }

        /// <inheritdoc />
        protected internal override void OnRemoving(VerticalGridControl grid)
        {
            Control.TextChanged -= onTextChanged;
            Control.KeyDown -= onKeyDown;
            Control.Leave -= onLeave;
            base.OnRemoving(grid);
        }

        /// <inheritdoc />
        protected override void OnHostedControlLostFocus()
        {
            commit();
            base.OnHostedControlLostFocus();
        }

        private void commit()
        {
            var text = Control.Text ?? string.Empty;
            if (text == _committedText)
            {
                return;
            }
            _committedText = text;
            OnValueChanged();
        }

        private void onTextChanged(object sender, EventArgs e)
        {
            if (!_isSettingValue)
            {
                OnValueChanging();
            }
        }

        private void onKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                commit();
            }
        }

        private void onLeave(object sender, EventArgs e)
        {
            commit();
        }
    }
}
