using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells
{
    /// <summary>
    /// A cell with a check box. <see cref="Value"/> is true or false, or null for the
    /// indeterminate state; every change raises the row's CellValueChanging and CellValueChanged.
    /// </summary>
    public class CheckBoxCell : ControlHostCell
    {
        private static readonly Size CheckBoxSize = new Size(17, 17);

        /// <summary>Creates an unchecked cell.</summary>
        public CheckBoxCell()
            : base(new System.Windows.Forms.CheckBox
            {
                AutoSize = false,
                Size = CheckBoxSize,
                Text = string.Empty,
                CheckAlign = ContentAlignment.MiddleCenter,
                ThreeState = false,
            })
        {
            CheckBox.CheckStateChanged += onCheckStateChanged;
        }

        /// <summary>True or false; null while the box is indeterminate.</summary>
        public override object Value
        {
            get
            {
                switch (CheckBox.CheckState)
                {
                    case CheckState.Checked:
                        return true;
                    case CheckState.Unchecked:
                        return false;
                    default:
                        return null;
                }
            }
            set
            {
                CheckBox.CheckState = value == null ? CheckState.Indeterminate : ((bool)value ? CheckState.Checked : CheckState.Unchecked);
            }
        }

        private System.Windows.Forms.CheckBox CheckBox
        {
            get { return (System.Windows.Forms.CheckBox)Control; }
        }

        /// <inheritdoc />
        protected override Size GetControlSize()
        {
            return CheckBoxSize;
        }

        /// <summary>The box takes the colour of the cell, so it blends with the row.</summary>
        protected override void AssignControlBackColor()
        {
            Control.BackColor = PaintBackColor;
        }

        internal override int GetPreferredHeight(int width)
        {
            return Math.Max(base.GetPreferredHeight(width), CheckBoxSize.Height + Padding.Vertical + 1);
        }

        private void onCheckStateChanged(object sender, EventArgs e)
        {
            OnValueChanging();
            OnValueChanged();
        }
    }
}
