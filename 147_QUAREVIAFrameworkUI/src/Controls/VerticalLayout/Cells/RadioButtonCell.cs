using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells
{
    /// <summary>
    /// A cell with one radio button of an option row. The button does not check itself: a click on
    /// an unchecked button is reported through the row's CellValueChanged, and the row holding the
    /// options checks it and clears the other options of the same column.
    /// </summary>
    internal sealed class RadioButtonCell : ControlHostCell
    {
        private static readonly Size RadioButtonSize = new Size(17, 17);

        private bool _isChecked;

        public RadioButtonCell()
            : base(new System.Windows.Forms.RadioButton
            {
                AutoSize = false,
                AutoCheck = false,
                Size = RadioButtonSize,
                Text = string.Empty,
                CheckAlign = ContentAlignment.MiddleCenter,
            })
        {
            RadioButton.Click += onClick;
        }

        /// <summary>Whether the button is checked.</summary>
        public override object Value
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value != null && (bool)value;
                RadioButton.Checked = _isChecked;
            }
        }

        private System.Windows.Forms.RadioButton RadioButton
        {
            get { return (System.Windows.Forms.RadioButton)Control; }
        }

        protected override Size GetControlSize()
        {
            return RadioButtonSize;
        }

        protected override void AssignControlBackColor()
        {
            Control.BackColor = PaintBackColor;
        }

        internal override int GetPreferredHeight(int width)
        {
            return Math.Max(base.GetPreferredHeight(width), RadioButtonSize.Height + Padding.Vertical + 1);
        }

        private void onClick(object sender, EventArgs e)
        {
            // Some runtimes toggle the button on a click even without AutoCheck, so the cell's own
            // state is put back before the option row decides.
            if (RadioButton.Checked != _isChecked)
            {
                RadioButton.Checked = _isChecked;
            }
            if (!_isChecked && RadioButton.Enabled)
            {
                OnValueChanged();
            }
        }
    }
}
