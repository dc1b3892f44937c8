using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Charting.Utility
{
    /// <summary>
    /// Defines a generic class container for holding a generic type T.
    /// </summary>
    /// <typeparam name="T">Generic container type.</typeparam>
    public class GenericEventArgs<T> : EventArgs where T : class
    {
        private readonly List<T> _collection;

        public IList<T> Collection
        {
            get 
            {
                // does not copy the collection - just makes a read-only wrapper 
                return _collection.AsReadOnly();
            }
        }

        public GenericEventArgs()
        {
            _collection = new List<T>();
        }

        public GenericEventArgs(T obj) : this()
        {
            // A single null object is rejected, while the range constructor below silently skips
            // null items.
            QUAREVIAUtils.VerifyArgumentNotNull(obj, "obj");
            _collection.Add(obj);
        }

        public GenericEventArgs(IEnumerable<T> range) : this()
        {
            QUAREVIAUtils.VerifyArgumentNotNull(range, "range");
            
            foreach (T t in range)
            {
                // Null items are dropped. An empty range gives an empty Collection.
                if(t != null)
                {
                    _collection.Add(t);
                }
            }
        }
    }
}
