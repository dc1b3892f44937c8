// Stands in for the DevExpress library: a list box painted by a painter, with mouse and keys handled by a handler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// A list box. Items come from <see cref="DataSource"/> (shown by <see cref="DisplayMember"/>,
    /// valued by <see cref="ValueMember"/>) or from a derived list's own items. The view info lays
    /// out the shown items, the painter draws them and the handler turns mouse and keys into
    /// focus and selection changes.
    /// </summary>
    public class BaseListBoxControl : BaseStyleControl, ISupportInitialize
    {
        private readonly List<int> _selectedIndices = new List<int>();
        private readonly System.Windows.Forms.VScrollBar _scrollBar = new System.Windows.Forms.VScrollBar();
        private IList _items = new object[0];
        private object _dataSource;
        private string _displayMember = string.Empty;
        private string _valueMember = string.Empty;
        private SelectionMode _selectionMode = SelectionMode.One;
        private ListBoxControlHandler _handler;
        private int _focusedIndex = -1;
        private int _topIndex;
        private int _anchorIndex = -1;
        private int _updateCount;

        /// <summary>Creates an empty list box.</summary>
        public BaseListBoxControl()
        {
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;
            _scrollBar.Visible = false;
            _scrollBar.ValueChanged += (sender, e) => { _topIndex = _scrollBar.Value; Invalidate(); };
            Controls.Add(_scrollBar);
        }

        /// <summary>Raised when the selected value changes.</summary>
        public event EventHandler SelectedValueChanged;

        /// <summary>Raised when the selected index changes.</summary>
        public event EventHandler SelectedIndexChanged;

        /// <summary>The list shown: an IList or IEnumerable of objects.</summary>
        public object DataSource
        {
            get => _dataSource;
            set
            {
                _dataSource = value;
                OnDataSourceChanged();
            }
        }

        /// <summary>The property of an item that is shown.</summary>
        public string DisplayMember { get => _displayMember; set { _displayMember = value ?? string.Empty; Invalidate(); } }

        /// <summary>The property of an item that is its value.</summary>
        public string ValueMember { get => _valueMember; set => _valueMember = value ?? string.Empty; }

        /// <summary>How many items can be selected.</summary>
        public SelectionMode SelectionMode
        {
            get => _selectionMode;
            set
            {
                _selectionMode = value;
                _handler = null;
            }
        }

        /// <summary>The number of items.</summary>
        public int ItemCount => ItemsCore.Count;

        /// <summary>The focused selected item, else the first selected item, or -1.</summary>
        public int SelectedIndex
        {
            get => _selectedIndices.Contains(_focusedIndex) ? _focusedIndex : _selectedIndices.Count > 0 ? _selectedIndices[0] : -1;
            set => SelectSingle(value);
        }

        /// <summary>The indices of the selected items, in ascending order.</summary>
        public IList<int> SelectedIndices => _selectedIndices.AsReadOnly();

        /// <summary>The selected items.</summary>
        public IList SelectedItems => _selectedIndices.Select(GetItem).ToList();

        /// <summary>The focused selected item, or null.</summary>
        public object SelectedItem
        {
            get => SelectedIndex >= 0 ? GetItem(SelectedIndex) : null;
            set => SelectSingle(IndexOfItem(value));
        }

        /// <summary>The value of the focused selected item, or null.</summary>
        public object SelectedValue
        {
            get => SelectedIndex >= 0 ? GetItemValue(SelectedIndex) : null;
            set
            {
                for (int i = 0; i < ItemCount; i++)
                {
                    if (Equals(GetItemValue(i), value))
                    {
                        SelectSingle(i);
                        return;
                    }
                }
                SelectSingle(-1);
            }
        }

        /// <summary>The layout of the list.</summary>
        protected internal new BaseListBoxViewInfo ViewInfo => (BaseListBoxViewInfo)base.ViewInfo;

        /// <summary>The items.</summary>
        internal virtual IList ItemsCore => _items;

        /// <summary>The item under the keyboard focus, or -1.</summary>
        internal int FocusedIndex
        {
            get => _focusedIndex;
            set
            {
                _focusedIndex = value;
                MakeVisible(value);
                Invalidate();
            }
        }

        /// <summary>The first item shown.</summary>
        internal int TopIndex => _topIndex;

        /// <summary>The item a Shift selection extends from.</summary>
        internal int AnchorIndex { get => _anchorIndex; set => _anchorIndex = value; }

        /// <summary>Whether typed characters build a search prefix.</summary>
        internal bool IncrementalSearch => false;

        internal bool IsScrollBarVisible => _scrollBar.Visible;

        internal int ScrollBarWidth => _scrollBar.Width;

        /// <summary>The handler of mouse and keys.</summary>
        internal ListBoxControlHandler Handler => _handler ?? (_handler = CreateHandler());

        /// <summary>Stops repainting until <see cref="EndUpdate"/>.</summary>
        public void BeginUpdate()
        {
            _updateCount++;
        }

        /// <summary>Ends a <see cref="BeginUpdate"/> and repaints.</summary>
        public void EndUpdate()
        {
            if (_updateCount > 0 && --_updateCount == 0)
            {
                updateScrollBar();
                Invalidate();
            }
        }

        /// <summary>Begins initialization by a designer: no repainting until <see cref="EndInit"/>.</summary>
        public void BeginInit()
        {
            BeginUpdate();
        }

        /// <summary>Ends initialization by a designer and repaints.</summary>
        public void EndInit()
        {
            EndUpdate();
        }

        /// <summary>The item at an index.</summary>
        internal object GetItem(int index)
        {
            return index >= 0 && index < ItemCount ? ItemsCore[index] : null;
        }

        /// <summary>The text shown for an item.</summary>
        internal virtual string GetItemText(int index)
        {
            return Convert.ToString(GetMemberValue(GetItem(index), _displayMember));
        }

        /// <summary>The value of an item.</summary>
        internal virtual object GetItemValue(int index)
        {
            return GetMemberValue(GetItem(index), _valueMember);
        }

        internal bool IsIndexSelected(int index)
        {
            return _selectedIndices.Contains(index);
        }

        /// <summary>Selects exactly one item and focuses it; -1 clears the selection.</summary>
        internal void SelectSingle(int index)
        {
            bool changed = _selectedIndices.Count != (index >= 0 ? 1 : 0) || (index >= 0 && !_selectedIndices.Contains(index));
            _selectedIndices.Clear();
            if (index >= 0 && index < ItemCount)
                _selectedIndices.Add(index);
            _anchorIndex = index;
            FocusedIndex = index;
            if (changed)
                OnSelectionChanged();
        }

        /// <summary>Selects the items from <paramref name="from"/> to <paramref name="to"/>, keeping the others when <paramref name="keep"/> is set.</summary>
        internal void SelectRange(int from, int to, bool keep)
        {
            var before = new List<int>(_selectedIndices);
            if (!keep)
                _selectedIndices.Clear();
            for (int i = Math.Min(from, to); i <= Math.Max(from, to); i++)
            {
                if (i >= 0 && i < ItemCount && !_selectedIndices.Contains(i))
                    _selectedIndices.Add(i);
            }
            _selectedIndices.Sort();
            if (!before.SequenceEqual(_selectedIndices))
                OnSelectionChanged();
        }

        /// <summary>Adds an item to the selection or takes it out.</summary>
        internal void ToggleSelected(int index)
        {
            if (index < 0 || index >= ItemCount)
                return;
            if (!_selectedIndices.Remove(index))
                _selectedIndices.Add(index);
            _selectedIndices.Sort();
            OnSelectionChanged();
        }

        /// <summary>The index of the item under a point, or -1.</summary>
        internal int IndexFromPoint(Point p)
        {
            UpdateViewInfo();
            return ViewInfo.GetItemIndexByPoint(p);
        }

        /// <summary>Scrolls so that an item shows.</summary>
        internal void MakeVisible(int index)
        {
            if (index < 0)
                return;
            int visible = Math.Max(1, ViewInfo.VisibleItemCount);
            int top = _topIndex;
            if (index < top)
                top = index;
            else if (index >= top + visible)
                top = index - visible + 1;
            if (top != _topIndex)
            {
                _topIndex = Math.Max(0, top);
                if (_scrollBar.Visible)
                    _scrollBar.Value = Math.Min(_scrollBar.Maximum, _topIndex);
            }
        }

        /// <summary>Creates the handler of mouse and keys.</summary>
        protected virtual ListBoxControlHandler CreateHandler()
        {
            return new ListBoxControlHandler(this);
        }

        /// <inheritdoc />
        protected override BaseStyleControlViewInfo CreateViewInfo()
        {
            return new BaseListBoxViewInfo(this);
        }

        /// <inheritdoc />
        protected override BaseControlPainter CreatePainter()
        {
            return new BaseListBoxPainter();
        }

        /// <summary>Raised after the selection changed: raises SelectedIndexChanged and SelectedValueChanged.</summary>
        protected virtual void OnSelectionChanged()
        {
            Invalidate();
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            SelectedValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Reads the items from the data source.</summary>
        protected virtual void OnDataSourceChanged()
        {
            var list = new ArrayList();
            var enumerable = _dataSource as IEnumerable;
            if (enumerable != null && !(_dataSource is string))
            {
                foreach (object item in enumerable)
                    list.Add(item);
            }
            _items = list;
            OnItemsChanged();
            SelectSingle(ItemCount > 0 ? 0 : -1);
        }

        /// <summary>Drops a selection beyond the items and repaints.</summary>
        internal void OnItemsChanged()
        {
            int count = ItemCount;
            bool changed = _selectedIndices.RemoveAll(i => i >= count) > 0;
            if (_focusedIndex >= count)
                _focusedIndex = count - 1;
            if (_topIndex >= count)
                _topIndex = Math.Max(0, count - 1);
            if (_updateCount == 0)
            {
                updateScrollBar();
                Invalidate();
            }
            if (changed)
                OnSelectionChanged();
        }

        /// <inheritdoc />
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            updateScrollBar();
        }

        /// <inheritdoc />
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (CanFocus && !Focused)
                Focus();
            base.OnMouseDown(e);
            Handler.OnMouseDown(e);
        }

        /// <inheritdoc />
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Handler.OnMouseUp(e);
        }

        /// <inheritdoc />
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Handler.OnMouseMove(e);
        }

        /// <inheritdoc />
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!_scrollBar.Visible)
                return;
            int value = _scrollBar.Value - Math.Sign(e.Delta) * 3;
            _scrollBar.Value = Math.Max(_scrollBar.Minimum, Math.Min(_scrollBar.Maximum - _scrollBar.LargeChange + 1, value));
        }

        /// <inheritdoc />
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled)
                Handler.OnKeyDown(e);
        }

        /// <inheritdoc />
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            Handler.OnKeyPress(e);
        }

        /// <inheritdoc />
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Home:
                case Keys.End:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Space:
                case Keys.Enter:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        /// <inheritdoc />
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        /// <inheritdoc />
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        private int IndexOfItem(object item)
        {
            for (int i = 0; i < ItemCount; i++)
            {
                if (Equals(GetItem(i), item))
                    return i;
            }
            return -1;
        }

        private static object GetMemberValue(object item, string member)
        {
            if (item == null || string.IsNullOrEmpty(member))
                return item;
            PropertyDescriptor property = TypeDescriptor.GetProperties(item).Find(member, true);
            return property != null ? property.GetValue(item) : item;
        }

        private void updateScrollBar()
        {
            if (_updateCount > 0)
                return;
            UpdateViewInfo();
            int visible = ViewInfo.VisibleItemCount;
            bool needed = ItemCount > visible;
            Rectangle client = ViewInfo.ClientRect;
            _scrollBar.Bounds = new Rectangle(client.Right - _scrollBar.Width, client.Top, _scrollBar.Width, client.Height);
            if (needed)
            {
                _scrollBar.Minimum = 0;
                _scrollBar.Maximum = ItemCount - 1;
                _scrollBar.LargeChange = Math.Max(1, visible);
                _scrollBar.SmallChange = 1;
                _topIndex = Math.Min(_topIndex, ItemCount - visible);
                _scrollBar.Value = Math.Max(0, _topIndex);
            }
            else
            {
                _topIndex = 0;
            }
            _scrollBar.Visible = needed;
        }
    }

    /// <summary>A list box of a data source's items.</summary>
    public class ListBoxControl : BaseListBoxControl
    {
    }
}
