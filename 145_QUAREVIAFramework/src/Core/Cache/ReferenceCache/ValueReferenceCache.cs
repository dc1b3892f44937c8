using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Core.Cache.ReferenceCache
{
    /// <summary>
    /// Shares values by key and counts their references: <see cref="Add"/> stores a value with one
    /// reference, <see cref="GetReference"/> hands it out again with one more, and
    /// <see cref="ReleaseReference"/> gives one back. When the last reference is released the value
    /// leaves the cache and <see cref="ValueRemoved"/> is raised (outside the cache's lock), so its
    /// owner can free it. Thread-safe.
    /// </summary>
    public class ValueReferenceCache<TKey, TValue> where TValue : class
    {
        private readonly object _syncRoot = new object();
        private readonly Dictionary<TKey, Entry> _entriesByKey = new Dictionary<TKey, Entry>();
        private readonly Dictionary<TValue, Entry> _entriesByValue = new Dictionary<TValue, Entry>(new IdentityComparer());

        /// <summary>Raised when the last reference of a value is released and the value leaves the cache.</summary>
        public event EventHandler<CachedValueRemovedEventArgs<TValue>> ValueRemoved;

        /// <summary>
        /// Stores <paramref name="value"/> under <paramref name="key"/> with one reference, held by
        /// the caller. The key must not be in the cache.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(value, "value");
            lock (_syncRoot)
            {
                QUAREVIAUtils.VerifyArgument(!_entriesByKey.ContainsKey(key), "The key {0} is already in the cache.", key);
                var entry = new Entry(key, value);
                _entriesByKey.Add(key, entry);
                _entriesByValue.Add(value, entry);
            }
        }

        /// <summary>
        /// The value under <paramref name="key"/> with one more reference, or null when the key is
        /// not in the cache.
        /// </summary>
        public TValue GetReference(TKey key)
        {
            lock (_syncRoot)
            {
                Entry entry;
                if (!_entriesByKey.TryGetValue(key, out entry))
                {
                    return null;
                }
                entry.ReferenceCount++;
                return entry.Value;
            }
        }

        /// <summary>Gives back one reference of <paramref name="value"/>; the last one removes it from the cache.</summary>
        public void ReleaseReference(TValue value)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(value, "value");
            lock (_syncRoot)
            {
                Entry entry;
                if (!_entriesByValue.TryGetValue(value, out entry))
                {
                    Log.Warn("[ValueReferenceCache.ReleaseReference] The value {0} is not in the cache.", value);
                    return;
                }

                if (--entry.ReferenceCount > 0)
                {
                    return;
                }
                _entriesByKey.Remove(entry.Key);
                _entriesByValue.Remove(value);
            }

            EventsHelper.InvokeEventHandler(ValueRemoved, this, new CachedValueRemovedEventArgs<TValue>(value));
        }

        private sealed class Entry
        {
            public Entry(TKey key, TValue value)
            {
                Key = key;
                Value = value;
                ReferenceCount = 1;
            }

            public TKey Key { get; private set; }

            public TValue Value { get; private set; }

            public int ReferenceCount { get; set; }
        }

        private sealed class IdentityComparer : IEqualityComparer<TValue>
        {
            public bool Equals(TValue x, TValue y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(TValue obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
