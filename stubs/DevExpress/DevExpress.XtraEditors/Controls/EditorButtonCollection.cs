// Stands in for the DevExpress library: the buttons of a button editor.
using System;
using System.Collections.ObjectModel;

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>The buttons of a button editor.</summary>
    public class EditorButtonCollection : Collection<EditorButton>
    {
        /// <summary>Raised when a button is added, removed or changed.</summary>
        internal event EventHandler Changed;

        /// <summary>Adds several buttons.</summary>
        public void AddRange(EditorButton[] buttons)
        {
            foreach (EditorButton button in buttons)
                Add(button);
        }

        /// <summary>Copies the buttons of another collection.</summary>
        internal void Assign(EditorButtonCollection source)
        {
            Clear();
            foreach (EditorButton button in source)
                Add(button);
        }

        /// <inheritdoc />
        protected override void InsertItem(int index, EditorButton item)
        {
            base.InsertItem(index, item);
            item.Collection = this;
            item.Changed += onButtonChanged;
            OnChanged();
        }

        /// <inheritdoc />
        protected override void SetItem(int index, EditorButton item)
        {
            this[index].Changed -= onButtonChanged;
            base.SetItem(index, item);
            item.Collection = this;
            item.Changed += onButtonChanged;
            OnChanged();
        }

        /// <inheritdoc />
        protected override void RemoveItem(int index)
        {
            this[index].Changed -= onButtonChanged;
            base.RemoveItem(index);
            OnChanged();
        }

        /// <inheritdoc />
        protected override void ClearItems()
        {
            foreach (EditorButton button in this)
                button.Changed -= onButtonChanged;
            base.ClearItems();
            OnChanged();
        }

        private void onButtonChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
