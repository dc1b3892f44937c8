// Stands in for the DevExpress library: the layout of a list box.
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>The layout of a list box: the items shown from the top index, their states and colours.</summary>
    public class BaseListBoxViewInfo : BaseStyleControlViewInfo
    {
        private readonly BaseListBoxControl _listBox;
        private readonly List<ItemInfo> _visibleItems = new List<ItemInfo>();

        /// <summary>Creates the layout of a list box.</summary>
        public BaseListBoxViewInfo(BaseListBoxControl listBox)
            : base(listBox)
        {
            _listBox = listBox;
        }

        /// <summary>The list box laid out.</summary>
        protected internal new BaseListBoxControl OwnerControl => _listBox;

        /// <summary>The height of one item.</summary>
        internal int ItemHeight { get; private set; } = 16;

        /// <summary>The items shown.</summary>
        internal IList<ItemInfo> VisibleItems => _visibleItems;

        /// <summary>How many items fit in the client area.</summary>
        internal int VisibleItemCount => ItemHeight <= 0 ? 0 : Math.Max(1, ClientRect.Height / ItemHeight);

        /// <summary>The layout of a shown item, or null when the item is not shown.</summary>
        public ItemInfo GetItemByIndex(int index)
        {
            foreach (ItemInfo info in _visibleItems)
            {
                if (info.Index == index)
                    return info;
            }
            return null;
        }

        /// <summary>The index of the item at a point, or -1.</summary>
        internal int GetItemIndexByPoint(Point p)
        {
            foreach (ItemInfo info in _visibleItems)
            {
                if (info.Bounds.Contains(p))
                    return info.Index;
            }
            return -1;
        }

        /// <summary>The back colour of a selected item.</summary>
        protected virtual Color GetHighlightColor()
        {
            return SystemColors.Highlight;
        }

        /// <summary>The text colour of a selected item.</summary>
        protected virtual Color GetHighlightTextColor()
        {
            return SystemColors.HighlightText;
        }

        /// <summary>Creates the layout of one item.</summary>
        protected virtual ItemInfo CreateItemInfo(Rectangle bounds, object item, string text, int index)
        {
            return new ItemInfo(bounds, item, text, index);
        }

        /// <summary>A rectangle with its left side moved right by <paramref name="offset"/>.</summary>
        protected Rectangle OffsetBounds(Rectangle bounds, int offset)
        {
            return new Rectangle(bounds.X + offset, bounds.Y, Math.Max(0, bounds.Width - offset), bounds.Height);
        }

        /// <inheritdoc />
        protected internal override void CalcViewInfo(Graphics g)
        {
            base.CalcViewInfo(g);
            ItemHeight = Appearance.GetFont().Height + 3;
            _visibleItems.Clear();
            Rectangle client = ClientRect;
            if (_listBox.IsScrollBarVisible)
                client.Width -= _listBox.ScrollBarWidth;
            int count = _listBox.ItemCount;
            int y = client.Top;
            Color highlight = GetHighlightColor();
            Color highlightText = GetHighlightTextColor();
            for (int index = _listBox.TopIndex; index < count && y < client.Bottom; index++)
            {
                var bounds = new Rectangle(client.X, y, client.Width, ItemHeight);
                ItemInfo info = CreateItemInfo(bounds, _listBox.GetItem(index), _listBox.GetItemText(index), index);
                info.IsSelected = _listBox.IsIndexSelected(index);
                info.IsFocused = index == _listBox.FocusedIndex && _listBox.Focused;
                info.BackColor = info.IsSelected ? highlight : Color.Empty;
                info.ForeColor = info.IsSelected ? highlightText : Appearance.GetForeColor();
                _visibleItems.Add(info);
                y += ItemHeight;
            }
        }

        /// <summary>The layout of one item.</summary>
        public class ItemInfo
        {
            private readonly bool _enabled;

            /// <summary>Creates the layout of an item; <paramref name="rect"/> is where its text goes.</summary>
            public ItemInfo(Rectangle rect, object item, string text, int index)
                : this(rect, item, text, index, true)
            {
            }

            internal ItemInfo(Rectangle rect, object item, string text, int index, bool enabled)
            {
                Bounds = rect;
                TextRect = rect;
                Item = item;
                Text = text;
                Index = index;
                _enabled = enabled;
            }

            /// <summary>The whole row of the item.</summary>
            public Rectangle Bounds { get; set; }

            /// <summary>Where the text is drawn.</summary>
            public Rectangle TextRect { get; set; }

            /// <summary>The item.</summary>
            public object Item { get; }

            /// <summary>The text shown.</summary>
            public string Text { get; }

            /// <summary>The item's index.</summary>
            public int Index { get; }

            /// <summary>Whether the item shows as enabled.</summary>
            public virtual bool Enabled => _enabled;

            internal bool IsSelected { get; set; }

            internal bool IsFocused { get; set; }

            internal Color BackColor { get; set; }

            internal Color ForeColor { get; set; }

            internal ObjectState State => (IsSelected ? ObjectState.Selected : ObjectState.Normal) | (Enabled ? ObjectState.Normal : ObjectState.Disabled);
        }
    }
}
