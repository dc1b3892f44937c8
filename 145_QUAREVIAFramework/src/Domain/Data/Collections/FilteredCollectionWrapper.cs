using System;
using System.Collections;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Collections;

namespace QUAREVIA.Framework.Domain.Data.Collections
{
    /// <summary>
    /// A read-only view of the items of a source collection that match a filter. When the source
    /// changes, the filter is applied again to all of it.
    /// </summary>
    /// <typeparam name="T">Type of the items.</typeparam>
    public class FilteredCollectionWrapper<T> : IReadOnlyCollectionEx<T>
    {
        private readonly IReadOnlyCollectionEx<T> _source;
        private List<T> _items = new List<T>();
        private Predicate<T> _filter;

        /// <summary>
        /// Creates a view that shows all items of the source until a filter is applied.
        /// </summary>
        /// <param name="source">The source collection.</param>
        public FilteredCollectionWrapper(IReadOnlyCollectionEx<T> source)
        {
            _source = source.EnsureArgumentNotNull("source");
            _source.CollectionReplaced += onSourceChanged;
            _source.ItemOperationCompleted += onSourceChanged;
            _items.AddRange(_source);
        }

        /// <inheritdoc />
        public event EventHandler CollectionReplaced;

        /// <inheritdoc />
        public event EventHandler ItemOperationCompleted;

        /// <summary>
        /// Applies a filter and raises <see cref="CollectionReplaced"/>.
        /// </summary>
        /// <param name="filter">Tells whether an item is shown; null shows all items.</param>
        /// <param name="fromSource">
        /// True to filter all items of the source; false to filter only the items shown now,
        /// which is enough when the new filter is narrower than the previous one.
        /// </param>
        public void ApplyFilter(Predicate<T> filter, bool fromSource)
        {
            _filter = filter;
            IEnumerable<T> candidates = fromSource ? _source : _items;
            _items = select(candidates);
            EventsHelper.InvokeEventHandler(CollectionReplaced, this, EventArgs.Empty);
        }

        /// <inheritdoc />
        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private List<T> select(IEnumerable<T> candidates)
        {
            var result = new List<T>();
            foreach (T item in candidates)
            {
                if (_filter == null || _filter(item))
                    result.Add(item);
            }
            return result;
        }

        private void onSourceChanged(object sender, EventArgs e)
        {
            _items = select(_source);
            EventsHelper.InvokeEventHandler(CollectionReplaced, this, EventArgs.Empty);
        }
    }
}
