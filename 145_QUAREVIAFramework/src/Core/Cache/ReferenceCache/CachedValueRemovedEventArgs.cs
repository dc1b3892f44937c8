using System;

namespace QUAREVIA.Framework.Core.Cache.ReferenceCache
{
    /// <summary>Data of <see cref="ValueReferenceCache{TKey, TValue}.ValueRemoved"/>: the value that left the cache.</summary>
    public class CachedValueRemovedEventArgs<TValue> : EventArgs
    {
        /// <summary>Creates the data.</summary>
        public CachedValueRemovedEventArgs(TValue removedValue)
        {
            RemovedValue = removedValue;
        }

        /// <summary>The value whose last reference was released.</summary>
        public TValue RemovedValue { get; private set; }
    }
}
