// Stands in for the DevExpress library: an item of a checked list box.
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>An item of a checked list box: a value, its text, a check state and whether it can be checked.</summary>
    public class CheckedListBoxItem
    {
        private CheckState _checkState;

        /// <summary>Creates an unchecked item.</summary>
        public CheckedListBoxItem(object value, string description)
        {
            Value = value;
            Description = description;
        }

        /// <summary>Raised when the check state changes.</summary>
        internal event EventHandler Changed;

        /// <summary>The value.</summary>
        public object Value { get; }

        /// <summary>The text shown.</summary>
        public string Description { get; }

        /// <summary>Whether the item is checked.</summary>
        public CheckState CheckState
        {
            get => _checkState;
            set { _checkState = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>Whether the item can be checked.</summary>
        public bool Enabled { get; set; } = true;

        /// <inheritdoc />
        public override string ToString()
        {
            return Description ?? Convert.ToString(Value);
        }
    }

    /// <summary>The items of a checked list box.</summary>
    public class CheckedListBoxItemCollection : Collection<CheckedListBoxItem>
    {
        /// <summary>Raised when items are added, removed or change their check state.</summary>
        internal event EventHandler Changed;

        /// <inheritdoc />
        protected override void InsertItem(int index, CheckedListBoxItem item)
        {
            base.InsertItem(index, item);
            item.Changed += onItemChanged;
            OnChanged();
        }

        /// <inheritdoc />
        protected override void SetItem(int index, CheckedListBoxItem item)
        {
            this[index].Changed -= onItemChanged;
            base.SetItem(index, item);
            item.Changed += onItemChanged;
            OnChanged();
        }

        /// <inheritdoc />
        protected override void RemoveItem(int index)
        {
            this[index].Changed -= onItemChanged;
            base.RemoveItem(index);
            OnChanged();
        }

        /// <inheritdoc />
        protected override void ClearItems()
        {
            foreach (CheckedListBoxItem item in this)
                item.Changed -= onItemChanged;
            base.ClearItems();
            OnChanged();
        }

        private void onItemChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
