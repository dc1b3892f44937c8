// Stands in for the DevExpress library: turns mouse and keys on a list box into focus and selection changes.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// Handles mouse and keys of a list box through a state object of its selection mode; a
    /// derived handler may create other states in <see cref="CreateState"/>.
    /// </summary>
    public class ListBoxControlHandler
    {
        private readonly BaseListBoxControl _listBox;
        private readonly Dictionary<HandlerState, ListBoxControlState> _states = new Dictionary<HandlerState, ListBoxControlState>();

        /// <summary>Creates the handler of a list box.</summary>
        public ListBoxControlHandler(BaseListBoxControl listBox)
        {
            _listBox = listBox;
        }

        /// <summary>The list box handled.</summary>
        protected internal BaseListBoxControl ListBox => _listBox;

        /// <summary>Whether Ctrl is held.</summary>
        public bool IsControlPressed => (Control.ModifierKeys & Keys.Control) == Keys.Control;

        /// <summary>Whether Shift is held.</summary>
        public bool IsShiftPressed => (Control.ModifierKeys & Keys.Shift) == Keys.Shift;

        /// <summary>The state of the list box's selection mode.</summary>
        internal ListBoxControlState State
        {
            get
            {
                HandlerState kind;
                switch (_listBox.SelectionMode)
                {
                    case SelectionMode.MultiExtended: kind = HandlerState.ExtendedMultiSelect; break;
                    case SelectionMode.MultiSimple: kind = HandlerState.MultiSelect; break;
                    default: kind = HandlerState.SingleSelect; break;
                }
                ListBoxControlState state;
                if (!_states.TryGetValue(kind, out state))
                {
                    state = CreateState(kind);
                    _states.Add(kind, state);
                }
                return state;
            }
        }

        /// <summary>Creates the state of a selection mode.</summary>
        protected virtual ListBoxControlState CreateState(HandlerState state)
        {
            switch (state)
            {
                case HandlerState.ExtendedMultiSelect: return new ExtendedMultiSelectState(this);
                case HandlerState.MultiSelect: return new MultiSelectState(this);
                default: return new SingleSelectState(this);
            }
        }

        internal void OnMouseDown(MouseEventArgs e) { State.MouseDown(e); }

        internal void OnMouseUp(MouseEventArgs e) { State.MouseUp(e); }

        internal void OnMouseMove(MouseEventArgs e) { State.MouseMove(e); }

        internal void OnKeyDown(KeyEventArgs e) { State.KeyDown(e); }

        internal void OnKeyPress(KeyPressEventArgs e) { State.KeyPress(e); }

        /// <summary>The selection modes a handler has states for.</summary>
        public enum HandlerState { SingleSelect, MultiSelect, ExtendedMultiSelect }

        /// <summary>Jumps to the next item whose text starts with the typed characters.</summary>
        public class ListBoxSearch
        {
            private readonly ListBoxControlState _state;
            private string _prefix = string.Empty;
            private DateTime _lastKey;

            internal ListBoxSearch(ListBoxControlState state)
            {
                _state = state;
            }

            /// <summary>Adds a typed character to the search and focuses the first matching item.</summary>
            public void KeyPress(char c)
            {
                if (char.IsControl(c))
                    return;
                DateTime now = DateTime.Now;
                _prefix = _state.IncrementalSearch && (now - _lastKey).TotalSeconds < 1 ? _prefix + c : c.ToString();
                _lastKey = now;
                BaseListBoxControl listBox = _state.ListBox;
                int count = listBox.ItemCount;
                int start = _prefix.Length > 1 ? Math.Max(0, listBox.FocusedIndex) : listBox.FocusedIndex + 1;
                for (int n = 0; n < count; n++)
                {
                    int index = (start + n) % count;
                    string text = listBox.GetItemText(index) ?? string.Empty;
                    if (text.StartsWith(_prefix, StringComparison.CurrentCultureIgnoreCase))
                    {
                        listBox.SelectSingle(index);
                        return;
                    }
                }
            }
        }

        /// <summary>The handling of one selection mode.</summary>
        public class ListBoxControlState
        {
            /// <summary>The item the pressed mouse button went down on, or -1.</summary>
            protected int pressedItemIndex = -1;

            /// <summary>The search by typed characters.</summary>
            protected readonly ListBoxSearch search;

            /// <summary>Creates the state of a handler.</summary>
            public ListBoxControlState(ListBoxControlHandler handler)
            {
                Handler = handler;
                search = new ListBoxSearch(this);
            }

            /// <summary>The handler.</summary>
            public ListBoxControlHandler Handler { get; }

            /// <summary>The list box handled.</summary>
            protected internal BaseListBoxControl ListBox => Handler.ListBox;

            /// <summary>The item under the keyboard focus.</summary>
            protected int FocusedIndex => ListBox.FocusedIndex;

            /// <summary>Whether typed characters build a search prefix.</summary>
            protected internal bool IncrementalSearch => ListBox.IncrementalSearch;

            /// <summary>Handles a mouse press: a left or right press on an item selects it.</summary>
            public virtual void MouseDown(MouseEventArgs e)
            {
                UpdatePressedItemIndex(e);
                if (pressedItemIndex == -1)
                    return;
                SelectPressed(e);
            }

            /// <summary>Handles a mouse release.</summary>
            public virtual void MouseUp(MouseEventArgs e)
            {
                pressedItemIndex = -1;
            }

            /// <summary>Handles a mouse move.</summary>
            public virtual void MouseMove(MouseEventArgs e)
            {
            }

            /// <summary>Handles a key: arrows, Home, End and the page keys move the focus; Space and Enter go to their methods.</summary>
            public virtual void KeyDown(KeyEventArgs e)
            {
                int count = ListBox.ItemCount;
                if (count == 0)
                    return;
                int page = Math.Max(1, ListBox.ViewInfo.VisibleItemCount - 1);
                int target;
                switch (e.KeyCode)
                {
                    case Keys.Up: target = FocusedIndex - 1; break;
                    case Keys.Down: target = FocusedIndex + 1; break;
                    case Keys.Home: target = 0; break;
                    case Keys.End: target = count - 1; break;
                    case Keys.PageUp: target = FocusedIndex - page; break;
                    case Keys.PageDown: target = FocusedIndex + page; break;
                    case Keys.Space:
                        SpaceKeyDown();
                        e.Handled = true;
                        return;
                    case Keys.Enter:
                        EnterKeyDown();
                        return;
                    default:
                        return;
                }
                MoveFocus(Math.Max(0, Math.Min(count - 1, target)), e);
                e.Handled = true;
            }

            /// <summary>Handles a typed character: it searches the items.</summary>
            public virtual void KeyPress(KeyPressEventArgs e)
            {
                if (!e.Handled)
                    search.KeyPress(e.KeyChar);
            }

            /// <summary>Sets <see cref="pressedItemIndex"/> to the item under the mouse.</summary>
            protected virtual void UpdatePressedItemIndex(MouseEventArgs e)
            {
                pressedItemIndex = ListBox.IndexFromPoint(e.Location);
            }

            /// <summary>Handles Space; in a checked list box it toggles the focused item.</summary>
            protected virtual void SpaceKeyDown()
            {
                var checkedListBox = ListBox as BaseCheckedListBoxControl;
                checkedListBox?.OnChangeCheck(FocusedIndex);
            }

            /// <summary>Handles Enter.</summary>
            protected virtual void EnterKeyDown()
            {
            }

            /// <summary>Selects the pressed item.</summary>
            internal virtual void SelectPressed(MouseEventArgs e)
            {
                ListBox.SelectSingle(pressedItemIndex);
            }

            /// <summary>Moves the focus by keyboard.</summary>
            internal virtual void MoveFocus(int index, KeyEventArgs e)
            {
                ListBox.SelectSingle(index);
            }
        }

        /// <summary>One item is selected at a time.</summary>
        public class SingleSelectState : ListBoxControlState
        {
            /// <summary>Creates the state of a handler.</summary>
            public SingleSelectState(ListBoxControlHandler handler)
                : base(handler)
            {
            }
        }

        /// <summary>A click adds an item to the selection or takes it out.</summary>
        public class MultiSelectState : ListBoxControlState
        {
            /// <summary>Creates the state of a handler.</summary>
            public MultiSelectState(ListBoxControlHandler handler)
                : base(handler)
            {
            }

            internal override void SelectPressed(MouseEventArgs e)
            {
                ListBox.FocusedIndex = pressedItemIndex;
                ListBox.ToggleSelected(pressedItemIndex);
            }

            internal override void MoveFocus(int index, KeyEventArgs e)
            {
                ListBox.FocusedIndex = index;
            }

            /// <inheritdoc />
            protected override void SpaceKeyDown()
            {
                ListBox.ToggleSelected(FocusedIndex);
            }
        }

        /// <summary>Ctrl adds or removes one item, Shift selects a range from the anchor, dragging extends the selection.</summary>
        public class ExtendedMultiSelectState : ListBoxControlState
        {
            /// <summary>Creates the state of a handler.</summary>
            public ExtendedMultiSelectState(ListBoxControlHandler handler)
                : base(handler)
            {
            }

            /// <inheritdoc />
            public override void MouseMove(MouseEventArgs e)
            {
                base.MouseMove(e);
                if (pressedItemIndex == -1 || e.Button != MouseButtons.Left)
                    return;
                int index = ListBox.IndexFromPoint(e.Location);
                if (index == -1 || index == FocusedIndex)
                    return;
                ListBox.FocusedIndex = index;
                ListBox.SelectRange(ListBox.AnchorIndex, index, Handler.IsControlPressed);
            }

            internal override void SelectPressed(MouseEventArgs e)
            {
                int index = pressedItemIndex;
                if (e.Button != MouseButtons.Left && ListBox.IsIndexSelected(index))
                {
                    ListBox.FocusedIndex = index;
                    return;
                }
                if (Handler.IsShiftPressed && ListBox.AnchorIndex >= 0)
                {
                    ListBox.FocusedIndex = index;
                    ListBox.SelectRange(ListBox.AnchorIndex, index, Handler.IsControlPressed);
                }
                else if (Handler.IsControlPressed)
                {
                    ListBox.AnchorIndex = index;
                    ListBox.FocusedIndex = index;
                    ListBox.ToggleSelected(index);
                }
                else
                {
                    ListBox.SelectSingle(index);
                }
            }

            internal override void MoveFocus(int index, KeyEventArgs e)
            {
                if (e.Shift && ListBox.AnchorIndex >= 0)
                {
                    ListBox.FocusedIndex = index;
                    ListBox.SelectRange(ListBox.AnchorIndex, index, false);
                }
                else if (e.Control)
                {
                    ListBox.FocusedIndex = index;
                }
                else
                {
                    ListBox.SelectSingle(index);
                }
            }
        }
    }

    /// <summary>The handler of a checked list box.</summary>
    public class CheckedListBoxControlHandler : ListBoxControlHandler
    {
        /// <summary>Creates the handler of a checked list box.</summary>
        public CheckedListBoxControlHandler(BaseCheckedListBoxControl listBox)
            : base(listBox)
        {
        }

        /// <summary>The checked list box handled.</summary>
        protected internal new BaseCheckedListBoxControl ListBox => (BaseCheckedListBoxControl)base.ListBox;

        /// <inheritdoc />
        protected override ListBoxControlState CreateState(HandlerState state)
        {
            return new CheckedState(this, base.CreateState(state));
        }

        /// <summary>A click on an item's check glyph toggles it, besides what the selection mode does.</summary>
        private sealed class CheckedState : ListBoxControlState
        {
            private readonly ListBoxControlState _inner;

            public CheckedState(ListBoxControlHandler handler, ListBoxControlState inner)
                : base(handler)
            {
                _inner = inner;
            }

            public override void MouseDown(MouseEventArgs e)
            {
                _inner.MouseDown(e);
                var listBox = ListBox as CheckedListBoxControl;
                if (e.Button != MouseButtons.Left || listBox == null)
                    return;
                int index = listBox.IndexFromPoint(e.Location);
                var item = index == -1 ? null : listBox.ViewInfo?.GetItemByIndex(index) as ViewInfo.CheckedListBoxViewInfo.CheckedItemInfo;
                if (item != null && item.CheckViewInfo.HitTest(e.Location))
                    listBox.OnChangeCheck(index);
            }

            public override void MouseUp(MouseEventArgs e) { _inner.MouseUp(e); }

            public override void MouseMove(MouseEventArgs e) { _inner.MouseMove(e); }

            public override void KeyDown(KeyEventArgs e) { _inner.KeyDown(e); }

            public override void KeyPress(KeyPressEventArgs e) { _inner.KeyPress(e); }
        }
    }
}
