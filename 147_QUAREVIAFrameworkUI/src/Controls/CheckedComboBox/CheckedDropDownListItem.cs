using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.ComboBox;

namespace QUAREVIA.Framework.UI.Controls.CheckedComboBox
{
    /// <summary>
    /// An item of a <see cref="CheckedDropDownList"/>: a text with a check state. A static item is
    /// a caption line without a check box; a disabled item keeps its check.
    /// </summary>
    public class CheckedDropDownListItem
    {
        private readonly CheckedDropDownList _owner;
        private CheckState _checked = CheckState.Unchecked;

        /// <summary>
        /// Creates an item of <paramref name="owner"/> showing <paramref name="text"/>.
        /// </summary>
        public CheckedDropDownListItem(CheckedDropDownList owner, string text)
        {
            _owner = owner.EnsureArgumentNotNull("owner");
            Text = text;
            Enabled = true;
        }

        /// <summary>Gets the text shown.</summary>
        public string Text { get; private set; }

        /// <summary>
        /// Gets or sets the check state. A disabled item ignores changes; a change is reported to
        /// the list.
        /// </summary>
        public CheckState Checked
        {
            get { return _checked; }
            set
            {
                if (!Enabled || _checked == value)
                {
                    return;
                }
                _checked = value;
                _owner.NotifyItemChecked(this);
            }
        }

        /// <summary>Gets or sets whether the item can be checked.</summary>
        public bool Enabled { get; set; }

        /// <summary>Gets or sets whether the item is a caption line without a check box.</summary>
        public bool IsStatic { get; set; }

        /// <summary>Gets or sets where the item draws a separator line.</summary>
        public SeparatorPosition Separator { get; set; }

        /// <summary>Returns the text.</summary>
        public override string ToString()
        {
            return Text ?? string.Empty;
        }
    }
}
