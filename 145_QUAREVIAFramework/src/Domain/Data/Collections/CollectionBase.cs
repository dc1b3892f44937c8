using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Collections;

namespace QUAREVIA.Framework.Domain.Data.Collections
{
    /// <summary>
    /// A collection that tells its readers when its content changes: after every item operation
    /// and after the whole content is replaced.
    /// </summary>
    /// <typeparam name="T">Type of the items.</typeparam>
    public class CollectionBase<T> : Collection<T>, IReadOnlyCollectionEx<T>
    {
        /// <inheritdoc />
        public event EventHandler CollectionReplaced;

        /// <inheritdoc />
        public event EventHandler ItemOperationCompleted;

        /// <summary>
        /// Replaces the whole content and raises <see cref="CollectionReplaced"/> once.
        /// </summary>
        /// <param name="items">The new items.</param>
        public void ReplaceCollection(IEnumerable<T> items)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(items, "items");

            Items.Clear();
            foreach (T item in items)
                Items.Add(item);
            EventsHelper.InvokeEventHandler(CollectionReplaced, this, EventArgs.Empty);
        }

        /// <inheritdoc />
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            onItemOperationCompleted();
        }

        /// <inheritdoc />
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            onItemOperationCompleted();
        }

        /// <inheritdoc />
        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            onItemOperationCompleted();
        }

        /// <inheritdoc />
        protected override void ClearItems()
        {
            base.ClearItems();
            onItemOperationCompleted();
        }

        private void onItemOperationCompleted()
        {
            EventsHelper.InvokeEventHandler(ItemOperationCompleted, this, EventArgs.Empty);
        }
    }
}
