/*
 * Checked list box that defaults to MultiExtended selection, uses ellipsis trimming and has fixed
 * highlight colors. Its factory overrides plug in the custom handler, view info and painter.
 * SetItemCheckStateCore refuses to check disabled items. NotAllItemsChecked fires when CheckAll,
 * or CheckSelectedItems with several items selected, leaves a targeted item unchecked. Changing
 * the selection with Shift held and no mouse button down also checks the selection.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.CheckBox;
using QUAREVIA.Framework.UI.Controls.Utility;

using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

using color = System.Drawing.Color;

namespace QUAREVIA.ICSupportTools.ExportImport.Controls
{
    internal sealed class CheckedListBoxControlEx : DevExpress.XtraEditors.CheckedListBoxControl
    {
        #region Instance constructor/destructor

        public CheckedListBoxControlEx()
        {
            SelectionMode = SelectionMode.MultiExtended;
            Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
        }

        #endregion
        /// <summary>
        /// These colors are read by CheckedListBoxViewInfoEx: the first pair when the control has
        /// focus, the inactive pair otherwise.
        /// </summary>
        public readonly color HighlightBackColor = color.FromArgb(82, 108, 139);
        public readonly color InactiveHighlightBackColor = color.FromArgb(221, 221, 221);
        public readonly color HighlightForeColor = color.White;
        public readonly color InactiveHighlightForeColor = color.Black;

        #region Instance events

        public event EventHandler NotAllItemsChecked;

        #endregion

        #region Instance properties

        /// <summary>
        /// The default value matches the constructor's assignment.
        /// </summary>
        [DefaultValue(SelectionMode.MultiExtended)]
        public new SelectionMode SelectionMode
        {
            get => base.SelectionMode;
            set => base.SelectionMode = value;
        }

        #endregion

        #region Instance methods

        protected override DevExpress.XtraEditors.ListBoxControlHandler CreateHandler()
        {
            return new CheckedListBoxControlExHandler(this);
        }

        protected override BaseStyleControlViewInfo CreateViewInfo()
        {
            return new CheckedListBoxViewInfoEx(this);
        }

        protected override DevExpress.XtraEditors.Drawing.BaseControlPainter CreatePainter()
        {
            return new CheckedListBoxPainterEx();
        }

        internal new void OnChangeCheck(int index)
        {
            base.OnChangeCheck(index);
        }

        internal new CheckedListBoxViewInfoEx ViewInfo
        {
            [System.Diagnostics.DebuggerStepThrough]
            get => base.ViewInfo as CheckedListBoxViewInfoEx;
        }

        protected override void OnSelectionChanged()
        {
            base.OnSelectionChanged();

            // A selection change with Shift held and no mouse button down, such as Shift plus an
            // arrow key, checks every selected item. Shift-clicks are skipped because a button is
            // still pressed.
            if (Control.MouseButtons == MouseButtons.None && ModifierKeys.HasFlag(Keys.Shift))
            {
                CheckSelectedItems();
            }
        }

        internal new bool GetItemEnabledCore(int index)
        {
            return base.GetItemEnabledCore(index);
        }

        public new void CheckAll()
        {
            base.CheckAll();

            // With 5 items, of which 1 stays unchecked (for example, one refused by
            // SetItemCheckStateCore), 4 checked differs from 5 and the event fires.
            if (CheckedItems.Count != ItemCount)
            {
                onNotAllItemsChecked(EventArgs.Empty);
            }
        }

        public new void CheckSelectedItems()
        {
            base.CheckSelectedItems();

            // Fires only when more than one item is selected and at least one of them is still
            // unchecked. A single selected item that stays unchecked raises nothing.
            if (SelectedIndices.Count > 1 && SelectedIndices.Any(selectedIndex => !CheckedIndices.Cast<int>().Contains(selectedIndex)))
            {
                onNotAllItemsChecked(EventArgs.Empty);
            }
        }

        protected override void SetItemCheckStateCore(int index, CheckState value)
        {
            // Only checking is refused for disabled items. Unchecking and Indeterminate still pass
            // through.
            if (value == CheckState.Checked && !GetItemEnabledCore(index))
            {
                return;
            }

            base.SetItemCheckStateCore(index, value);
        }

        #endregion

        #region Instance utility methods

        private void onNotAllItemsChecked(EventArgs e)
        {
            NotAllItemsChecked.InvokeEventHandler(this, e);
        }

        #endregion
    }
}
