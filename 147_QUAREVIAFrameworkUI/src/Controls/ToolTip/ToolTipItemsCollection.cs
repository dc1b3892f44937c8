using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems;

namespace QUAREVIA.Framework.UI.Controls.ToolTip
{
    /// <summary>
    /// The items of a tooltip, in display order.
    /// </summary>
    public class ToolTipItemsCollection : Collection<ToolTipItemBase>
    {
        /// <summary>
        /// Occurs when the items change.
        /// </summary>
        internal event EventHandler Changed;

        /// <summary>
        /// Returns the items as an array.
        /// </summary>
        public ToolTipItemBase[] ToArray()
        {
            return Items.ToArray();
        }

        /// <summary>
        /// Replaces all items by <paramref name="items"/>.
        /// </summary>
        public void SetRange(ToolTipItemBase[] items)
        {
            Items.Clear();
            foreach (ToolTipItemBase item in items)
            {
                Items.Add(item);
            }
            onChanged();
        }

        /// <summary>
        /// Returns whether <paramref name="other"/> holds the same item instances in the same order.
        /// </summary>
        public bool AreContentsEqual(ToolTipItemsCollection other)
        {
            if (other == null || other.Count != Count)
            {
                return false;
            }

            for (int i = 0; i < Count; i++)
            {
                if (!ReferenceEquals(this[i], other[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Disposes all items and empties the collection.
        /// </summary>
        public void DisposeItems()
        {
            List<ToolTipItemBase> items = Items.ToList();
            Items.Clear();
            foreach (ToolTipItemBase item in items)
            {
                item.Dispose();
            }
            onChanged();
        }

        /// <inheritdoc/>
        protected override void InsertItem(int index, ToolTipItemBase item)
        {
            base.InsertItem(index, item);
            onChanged();
        }

        /// <inheritdoc/>
        protected override void SetItem(int index, ToolTipItemBase item)
        {
            base.SetItem(index, item);
            onChanged();
        }

        /// <inheritdoc/>
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            onChanged();
        }

        /// <inheritdoc/>
        protected override void ClearItems()
        {
            base.ClearItems();
            onChanged();
        }

        private void onChanged()
        {
            EventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
