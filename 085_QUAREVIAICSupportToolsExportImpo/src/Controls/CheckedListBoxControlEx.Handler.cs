/*
 * Replaces the extended multi-select input state of the checked list box so that mouse and
 * keyboard input check or uncheck the whole selection as a group. CreateState swaps in
 * CheckedExtendedMultiSelectStateEx only for ExtendedMultiSelect, and every other state comes from
 * the base handler. MouseDown records where the last left press landed, and MouseUp reads that
 * position to tell a press in the check-mark column from a press on the text. A text press that
 * leaves more than one item selected checks all of them. Space and Enter toggle the selection
 * together.
 */
using System;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;

using point = System.Drawing.Point;

namespace QUAREVIA.ICSupportTools.ExportImport.Controls
{
    internal sealed class CheckedListBoxControlExHandler : DevExpress.XtraEditors.CheckedListBoxControlHandler
    {
        public CheckedListBoxControlExHandler(BaseCheckedListBoxControl owner) : base(owner)
        {
        }

        protected override DevExpress.XtraEditors.ListBoxControlHandler.ListBoxControlState CreateState(DevExpress.XtraEditors.ListBoxControlHandler.HandlerState state)
        {
            if (state == HandlerState.ExtendedMultiSelect)
            {
                return new CheckedExtendedMultiSelectStateEx(this);
            }

            return base.CreateState(state);
        }

        public class CheckedExtendedMultiSelectStateEx : DevExpress.XtraEditors.ListBoxControlHandler.ExtendedMultiSelectState
        {
            private point _lastLeftMouseClickPosition;

            public CheckedExtendedMultiSelectStateEx(CheckedListBoxControlHandler handler) : base(handler)
            {
            }

            protected new CheckedListBoxControlEx ListBox => (CheckedListBoxControlEx)base.ListBox;

            private bool isCheckBoxClicked(point clickLocation)
            {
                // Only X is tested against the check-mark column, which runs from the left edge to
                // FullMarkWidth, so any row counts. With FullMarkWidth 20, X=15 is a checkbox
                // click and X=25 is not.
                return clickLocation.X <= ListBox.ViewInfo.FullMarkWidth;
            }

            protected override void UpdatePressedItemIndex(MouseEventArgs e)
            {
                base.UpdatePressedItemIndex(e);

                // When the press hits the pressed item's check glyph, an unselected item toggles
                // alone. If the item is selected and unchecked, the whole selection is checked,
                // and if it is selected and checked, the whole selection is unchecked.
                if (pressedItemIndex != -1 && ListBox.ViewInfo.GetItemByIndex(pressedItemIndex).CheckViewInfo.HitTest(e.Location))
                {
                    if (!ListBox.SelectedIndices.Contains(pressedItemIndex))
                    {
                        ListBox.OnChangeCheck(pressedItemIndex);
                    }
                    else if (!ListBox.GetItemChecked(pressedItemIndex))
                    {
                        ListBox.CheckSelectedItems();
                    }
                    else
                    {
                        ListBox.UnCheckSelectedItems();
                    }

                    // MouseDown's own toggle below requires pressedItemIndex != -1, so it cannot
                    // fire while the index stays -1.
                    pressedItemIndex = -1;
                }
            }

            public override void MouseDown(MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left)
                    _lastLeftMouseClickPosition = e.Location;

                // Focus is captured before the base call so that the check toggles only when the
                // press lands on the item that was already focused, with neither Ctrl nor Shift
                // held.
                int lastFocused = FocusedIndex;
                base.MouseDown(e);

                if (pressedItemIndex != -1 && lastFocused == FocusedIndex && !Handler.IsControlPressed && !Handler.IsShiftPressed)
                    if (isCheckBoxClicked(e.Location))
                        ListBox.OnChangeCheck(FocusedIndex);
            }

            public override void MouseUp(MouseEventArgs e)
            {
                base.MouseUp(e);

                if (e.Button == MouseButtons.Left)
                {
                    // Tests the stored press position, not e.Location, so the decision follows
                    // where the click started, even if the pointer moved before release.
                    if (!isCheckBoxClicked(_lastLeftMouseClickPosition))
                    {
                        if (ListBox.SelectedIndices.Count > 1)
                        {
                            ListBox.CheckSelectedItems();
                        }
                    }
                }
            }

            protected override void SpaceKeyDown()
            {
                SpaceEnterKeyDown();
            }

            protected override void EnterKeyDown()
            {
                SpaceEnterKeyDown();
            }

            /// <summary>
            /// With three items selected and two checked, IsAllSelectedItemsChecked is false, so
            /// all three get checked. Pressing again then unchecks all three.
            /// </summary>
            protected virtual void SpaceEnterKeyDown()
            {
                if (ListBox.IsAllSelectedItemsChecked())
                    ListBox.UnCheckSelectedItems();
                else
                    ListBox.CheckSelectedItems();
            }

            public override void KeyPress(KeyPressEventArgs e)
            {
                // Space and carriage return reach incremental search only when IncrementalSearch
                // is on, because those keys otherwise toggle checks through the overrides above.
                // Events already handled are ignored.
                if (!e.Handled)
                    if (IncrementalSearch || (e.KeyChar != ' ' && e.KeyChar != '\r'))
                        search.KeyPress(e.KeyChar);
            }
        }
    }
}
