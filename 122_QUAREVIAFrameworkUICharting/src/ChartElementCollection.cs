#region Using Directives

using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Rendering;

#endregion Using Directives

namespace QUAREVIA.Framework.UI.Charting
{
    /// <summary>
    /// Defines an collection of elements
    /// </summary>
    public sealed class ChartElementCollection : IList<ChartElement>, IDisposable
    {
        /// <summary>
        /// The container these elements belong to. Add and Remove keep each listed element's Parent
        /// equal to this owner, and only while it is in the list.
        /// </summary>
        private ChartElementContainer _owner;
        private List<ChartElement> _collection;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartElementCollection"/> class.
        /// </summary>
        /// <param name="owner">Element owner.</param>
        public ChartElementCollection(ChartElementContainer owner)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(owner, "owner");

            _collection = new List<ChartElement>();

            _owner = owner;
        }

        #region IList<ChartElement> Members

        /// <summary>
        /// Returns the index of a particular subset.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int IndexOf(ChartElement item)
        {
            return _collection.IndexOf(item);
        }

        /// <summary>
        /// Gets subset at specified index.
        /// </summary>
        /// <value>Reference to element at specified index.</value>
        public ChartElement this[int index]
        {
            get
            {
                return _collection[index];
            }
        }

        /// <summary>
        /// Gets number of elements in the collection.
        /// </summary>
        /// <value>Number of elements in the collection.</value>
        public int Count
        {
            get
            {
                return _collection.Count;
            }
        }

        /// <summary>
        /// Adds an element to the collection.
        /// </summary>
        /// <param name="item">Element to add.</param>
        public void Add(ChartElement item)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(item, "item");

            // Adding an element this owner already holds does nothing, so Add never lists an
            // element twice. An element held elsewhere is first removed from its old parent's
            // collection, which raises that parent's removal notifications.
            if (item.Parent != _owner)
            {
                if (item.Parent != null)
                {
                    item.Parent.Elements.Remove(item);
                }
                // The order matters. The element is listed, then its parent is set (which raises
                // ParentChanged and may site it), and then OnElementAdded runs, which initializes
                // it if the owner is already initialized.
                _collection.Add(item);
                item.SetParentInternal(_owner);
                _owner.OnElementAdded(new ChartElementEventArgs(item));
            }
        }

        /// <summary>
        /// Clears the collection of elements.
        /// </summary>
        public void Clear()
        {
            // Removes from the end through Remove, so every element still raises its removal
            // notifications. An empty collection skips the loop.
            while (_collection.Count > 0)
            {
                Remove(_collection[_collection.Count - 1]);
            }
        }

        /// <summary>
        /// Determines whether an element is in the collection.
        /// </summary>
        /// <param name="item">Item to locate in the collection. </param>
        /// <returns>true if item is found in the collection; otherwise, false.</returns>
        public bool Contains(ChartElement item)
        {
            return _collection.Contains(item);
        }

        /// <summary>
        /// Removes an element from the collection.
        /// </summary>
        /// <param name="item">Element to remove </param>
        /// <returns>true if item is successfully removed; otherwise, false.</returns>
        public bool Remove(ChartElement item)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(item, "item");

            // Only an element whose Parent is this owner is removed. Any other element returns
            // false and the list is left as it was.
            bool removed = item.Parent == _owner && _collection.Remove(item);
            if (removed)
            {
                // Removal is announced while the element still has its parent, so uninit handlers
                // and service lookups through the parent still work. The parent is cleared
                // afterwards.
                _owner.OnElementRemoved(new ChartElementEventArgs(item));
                item.SetParentInternal(null);
            }
            return removed;
        }

        /// <summary>
        /// Searches for an element that matches the conditions defined by the specified predicate, 
        /// and returns the first occurrence within the entire collection.
        /// </summary>
        /// <param name="match">Predicate</param>
        /// <returns>First element that match the condition.</returns>
        public ChartElement Find(Predicate<ChartElement> match)
        {
            return _collection.Find(match);
        }

        /// <summary>
        /// Executes specified action for each chart element.
        /// </summary>
        /// <param name="action">Action to execute.</param>
        public void ForEach(Action<ChartElement> action)
        {
            _collection.ForEach(action);
        }

        /// <summary>
        /// Positional insert, RemoveAt and the indexer setter all throw, so Add is the only way in
        /// and the parent bookkeeping cannot be bypassed.
        /// </summary>
        void IList<ChartElement>.Insert(int index, ChartElement item)
        {
            throw new NotSupportedException("The method or operation is not implemented.");
        }

        void IList<ChartElement>.RemoveAt(int index)
        {
            throw new NotSupportedException("The method or operation is not implemented.");
        }

        ChartElement IList<ChartElement>.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                throw new NotSupportedException("The method or operation is not implemented.");
            }
        }

        #endregion

        #region ICollection<ChartElement> Members

        public void CopyTo(ChartElement[] array, int arrayIndex)
        {
            _collection.CopyTo(array, arrayIndex);
        }

        bool ICollection<ChartElement>.IsReadOnly
        {
            get { return false; }
        }

        #endregion

        #region IEnumerable<ChartElement> Members

        IEnumerator<ChartElement> IEnumerable<ChartElement>.GetEnumerator()
        {
            return _collection.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.IEnumerable)_collection).GetEnumerator();
        }

        #endregion

        #region IDisposable Member
        public void Dispose()
        {
            foreach (ChartElement el in _collection)
            {
                // The parent is cleared before Dispose, so the element's own disposal does not try
                // to remove it from this list while the list is being enumerated. No removal
                // events are raised here.
                el.SetParentInternal(null);
                el.Dispose();
            }

            _collection.Clear();
        }
        #endregion
    }
}
