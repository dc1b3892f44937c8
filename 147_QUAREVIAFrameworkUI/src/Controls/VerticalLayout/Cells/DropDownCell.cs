using System;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.ComboBox;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells
{
    /// <summary>
    /// A cell with a drop-down list. <see cref="Value"/> is the selected item (null when none);
    /// setting a value that is not in the list selects nothing. The held item is the list's
    /// committed (bulleted) item. Every change of the selection raises the row's
    /// CellValueChanging and CellValueChanged.
    /// </summary>
    public class DropDownCell : FocusableControlHostCell
    {
        private int _reportedIndex = -1;

        /// <summary>Creates a cell with an empty list.</summary>
        public DropDownCell()
            : base(new DropDownList())
        {
            Control.DropDownStyle = ComboBoxStyle.DropDownList;
            // The item the cell holds is marked with a bullet in the open list.
            Control.IsMarkerColumnVisible = true;
            Control.AutoBullet = true;
            Control.SelectedIndexChanged += onSelectedIndexChanged;
        }

        /// <summary>The hosted drop-down list.</summary>
        public new DropDownList Control
        {
            get { return (DropDownList)base.Control; }
        }

        /// <summary>The selected item, or null.</summary>
        public override object Value
        {
            get { return Control.SelectedIndex >= 0 ? Control.SelectedItem : null; }
            set
            {
                int index = value == null ? -1 : Control.Items.IndexOf(value);
                if (Control.SelectedIndex != index)
                {
                    Control.SelectedIndex = index;
                }
                Control.CommitSelection();
                reportChange();
            }
        }

        private void onSelectedIndexChanged(object sender, EventArgs e)
        {
            reportChange();
        }

        private void reportChange()
        {
            int index = Control.SelectedIndex;
            if (index == _reportedIndex)
            {
                return;
            }
            _reportedIndex = index;
            OnValueChanging();
            OnValueChanged();
        }
    }
}
