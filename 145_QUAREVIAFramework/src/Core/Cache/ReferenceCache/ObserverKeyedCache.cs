using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Core.Cache.ReferenceCache
{
    /// <summary>
    /// Shares one observer per key among its subscribers. <see cref="GetOrCreateItem"/> creates the
    /// observer with the factory on the first request for a key and counts a reference on every
    /// request; <see cref="ReleaseReference"/> (called when a subscriber releases the observer)
    /// gives one back. When the last reference is gone the observer leaves the cache and is
    /// unsubscribed from its source (outside the cache's lock); a later request creates a new one.
    /// Thread-safe.
    /// </summary>
    public class ObserverKeyedCache<TKey, TObserver> where TObserver : class, IUnsubscribable
    {
        private readonly object _syncRoot = new object();
        private readonly Func<TKey, TObserver> _factory;
        private readonly Dictionary<TKey, Entry> _entriesByKey = new Dictionary<TKey, Entry>();
        private readonly Dictionary<TObserver, Entry> _entriesByObserver = new Dictionary<TObserver, Entry>(new IdentityComparer());

        /// <summary>Creates the cache; <paramref name="factory"/> creates the observer of a key.</summary>
        public ObserverKeyedCache(Func<TKey, TObserver> factory)
        {
            _factory = QUAREVIAUtils.EnsureArgumentNotNull(factory, "factory");
        }

        /// <summary>The keys whose observers are in the cache (a copy).</summary>
        public ICollection<TKey> Keys
        {
            get
            {
                lock (_syncRoot)
                {
                    return new List<TKey>(_entriesByKey.Keys);
                }
            }
        }

        /// <summary>The observer of <paramref name="key"/>, created when needed, with one more reference.</summary>
        public TObserver GetOrCreateItem(TKey key)
        {
            lock (_syncRoot)
            {
                Entry entry;
                if (_entriesByKey.TryGetValue(key, out entry))
                {
                    entry.ReferenceCount++;
                    return entry.Observer;
                }

                TObserver observer = _factory(key);
                QUAREVIAUtils.Verify(observer != null, "The observer factory returned null for the key {0}.", key);
                entry = new Entry(key, observer);
                _entriesByKey.Add(key, entry);
                _entriesByObserver.Add(observer, entry);
                return observer;
            }
        }

        /// <summary>
        /// Gives back one reference of <paramref name="observer"/>; the last one removes it from the
        /// cache and unsubscribes it.
        /// </summary>
        public void ReleaseReference(TObserver observer)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(observer, "observer");
            lock (_syncRoot)
            {
                Entry entry;
                if (!_entriesByObserver.TryGetValue(observer, out entry))
                {
                    Log.Warn("[ObserverKeyedCache.ReleaseReference] The observer {0} is not in the cache.", observer);
                    return;
                }

                if (--entry.ReferenceCount > 0)
                {
                    return;
                }
                _entriesByKey.Remove(entry.Key);
                _entriesByObserver.Remove(observer);
            }

            observer.Unsubscribe();
        }

        private sealed class Entry
        {
            public Entry(TKey key, TObserver observer)
            {
                Key = key;
                Observer = observer;
                ReferenceCount = 1;
            }

            public TKey Key { get; private set; }

            public TObserver Observer { get; private set; }

            public int ReferenceCount { get; set; }
        }

        private sealed class IdentityComparer : IEqualityComparer<TObserver>
        {
            public bool Equals(TObserver x, TObserver y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(TObserver obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
