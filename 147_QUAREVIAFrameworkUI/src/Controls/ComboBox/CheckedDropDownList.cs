using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.CheckedComboBox;
using QUAREVIA.Framework.UI.Controls.Theming;

namespace QUAREVIA.Framework.UI.Controls.ComboBox
{
    /// <summary>
    /// A drop-down list of <see cref="CheckedDropDownListItem"/>s with check boxes. Clicking an item
    /// toggles its check and leaves the list open; the closed box shows <see cref="BoxText"/>,
    /// which derived lists build from the checks (<see cref="BuildBoxText"/>). When the list
    /// closes after checks have changed, <see cref="ChangesAccepted"/> is raised.
    /// </summary>
    public class CheckedDropDownList : DropDownList
    {
        private string _boxText = string.Empty;
        private bool _isChanged;
        private bool _isReopening;

        /// <summary>
        /// Occurs when the list closes after the user has changed checks.
        /// </summary>
        public event CollectionChangeEventHandler ChangesAccepted;

        /// <summary>
        /// Gets or sets the text of the closed box.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string BoxText
        {
            get { return _boxText; }
            set
            {
                _boxText = value ?? string.Empty;
                Invalidate();
            }
        }

        /// <summary>
        /// Returns the text of the closed box for the current checks: the checked items, separated
        /// by commas.
        /// </summary>
        protected virtual string BuildBoxText()
        {
            return string.Join(", ", Items.OfType<CheckedDropDownListItem>()
                .Where(item => !item.IsStatic && item.Checked == CheckState.Checked)
                .Select(item => item.Text)
                .ToArray());
        }

        /// <summary>
        /// Called when the check of <paramref name="item"/> has changed: rebuilds the box text.
        /// </summary>
        protected virtual void OnItemCheck(CheckedDropDownListItem item)
        {
            _isChanged = true;
            BoxText = BuildBoxText();
        }

        /// <summary>
        /// Passes a changed check to <see cref="OnItemCheck"/>. Derived lists can hold the
        /// notification back.
        /// </summary>
        protected virtual void fireItemCheck(CheckedDropDownListItem item)
        {
            OnItemCheck(item);
        }

        /// <summary>
        /// Reports a changed check of one of the list's items.
        /// </summary>
        internal void NotifyItemChecked(CheckedDropDownListItem item)
        {
            fireItemCheck(item);
            Invalidate();
        }

        /// <summary>
        /// Shows <see cref="BoxText"/> in the closed box.
        /// </summary>
        protected override string GetBoxText()
        {
            return _boxText;
        }

        /// <summary>
        /// Toggles the clicked item and opens the list again, so that several items can be checked.
        /// </summary>
        protected override void OnSelectionChangeCommitted(EventArgs e)
        {
            var item = SelectedItem as CheckedDropDownListItem;
            SelectedIndex = -1;
            if (item == null || item.IsStatic || !item.Enabled)
            {
                base.OnSelectionChangeCommitted(e);
                return;
            }

            item.Checked = item.Checked == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
            base.OnSelectionChangeCommitted(e);

            if (IsHandleCreated && !IsDisposed)
            {
                _isReopening = true;
                BeginInvoke(new MethodInvoker(reopen));
            }
        }

        /// <summary>
        /// Raises <see cref="ChangesAccepted"/> and CloseUp only when the list really closes, not
        /// while it is opened again after a click.
        /// </summary>
        protected override void OnCloseUp(EventArgs e)
        {
            if (_isReopening)
            {
                return;
            }

            if (_isChanged)
            {
                _isChanged = false;
                CollectionChangeEventHandler handler = ChangesAccepted;
                if (handler != null)
                {
                    handler(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
                }
            }
            base.OnCloseUp(e);
        }

        /// <summary>
        /// Paints an item with its check box.
        /// </summary>
        protected override void DrawDropDownItem(DrawItemEventArgs e, object item)
        {
            var checkedItem = item as CheckedDropDownListItem;
            if (checkedItem == null)
            {
                base.DrawDropDownItem(e, item);
                return;
            }

            bool selected = (e.State & DrawItemState.Selected) != 0 && !checkedItem.IsStatic && checkedItem.Enabled;
            using (var background = new SolidBrush(selected ? DefaultColors.SELECTION_GLOBAL_COLOR_TEXTBACKGROUND : BackColor))
            {
                e.Graphics.FillRectangle(background, e.Bounds);
            }
            DrawSeparator(e.Graphics, e.Bounds, checkedItem.Separator);

            int textLeft = e.Bounds.Left + 3;
            if (!checkedItem.IsStatic)
            {
                int boxSize = Utility.ControlPaint.CHECK_BOX_SIZE;
                var state = e.Graphics.Save();
                e.Graphics.TranslateTransform(e.Bounds.Left + 3, e.Bounds.Top + (e.Bounds.Height - boxSize) / 2);
                if (checkedItem.Enabled)
                {
                    Utility.ControlPaint.DrawCheckBox(e.Graphics, CheckBox.CheckBox.DEFAULT_ACTIVE_FILL_COLOR, CheckBox.CheckBox.DEFAULT_ACTIVE_LEFT_TOP_BORDER_COLOR,
                        CheckBox.CheckBox.DEFAULT_ACTIVE_BOTTOM_RIGHT_BORDER_COLOR, CheckBox.CheckBox.DEFAULT_ACTIVE_SHADOW_COLOR);
                    Utility.ControlPaint.DrawCheckBoxMark(e.Graphics, CheckBox.CheckBox.DEFAULT_ACTIVE_CHECKMARK_COLOR, checkedItem.Checked);
                }
                else
                {
                    Utility.ControlPaint.DrawCheckBox(e.Graphics, CheckBox.CheckBox.DEFAULT_DISABLED_FILL_COLOR, CheckBox.CheckBox.DEFAULT_DISABLED_LEFT_TOP_BORDER_COLOR,
                        CheckBox.CheckBox.DEFAULT_DISABLED_BOTTOM_RIGHT_BORDER_COLOR, CheckBox.CheckBox.DEFAULT_DISABLED_SHADOW_COLOR);
                    Utility.ControlPaint.DrawCheckBoxMark(e.Graphics, CheckBox.CheckBox.DEFAULT_DISABLED_CHECKMARK_COLOR, checkedItem.Checked);
                }
                e.Graphics.Restore(state);
                textLeft += boxSize + 5;
            }

            Color textColor = !checkedItem.Enabled ? DefaultColors.TEXT_GLOBAL_COLOR_DISABLED
                : (selected ? DefaultColors.TEXT_GLOBAL_COLOR_SELECTED : ForeColor);
            using (Font font = checkedItem.IsStatic ? new Font(Font, FontStyle.Bold) : null)
            {
                TextRenderer.DrawText(e.Graphics, checkedItem.Text, font ?? Font,
                    Rectangle.FromLTRB(textLeft, e.Bounds.Top, e.Bounds.Right - 2, e.Bounds.Bottom), textColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
        }

        private void reopen()
        {
            _isReopening = false;
            if (!IsDisposed && Visible && Enabled)
            {
                DroppedDown = true;
            }
        }
    }
}
