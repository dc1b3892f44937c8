/*
 * Hands out one shared TickSizeObserver per full symbol, kept in a cache keyed by
 * TickSizeObserverIdentityKey. Subscribe looks up or creates the observer for the symbol. The
 * cache's factory builds each observer from the adapter's tick size info and scale providers and
 * passes it releaseTickSizeObserver, so calling Release on an observer returns its reference to
 * this cache.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Cache.ReferenceCache;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;
using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;


namespace QUAREVIA.Market.Service.TradingComponents.TickSizeProvider
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    internal sealed class TickSizeProvider : ITickSizeProvider
    {
        private readonly ObserverKeyedCache<TickSizeObserverIdentityKey, TickSizeObserver> _tickSizeOrderObserverCache;

        public TickSizeProvider(ICdpAdapter cdpAdapter)
        {
            // The adapter is captured, and its two providers are read each time a new observer is
            // built.
            _tickSizeOrderObserverCache = new ObserverKeyedCache<TickSizeObserverIdentityKey, TickSizeObserver>((key)
                => TickSizeObserver.Create(cdpAdapter.TickSizeInfoProvider, cdpAdapter.ScaleProvider,
                key.FullSymbol, releaseTickSizeObserver));
        }

        public IObserver<IEnumerable<TickSizeData>> Subscribe(string fullSymbol)
        {
            // Building the key first rejects a null or empty symbol before the cache is touched.
            var key = new TickSizeObserverIdentityKey(fullSymbol);
            var observer = _tickSizeOrderObserverCache.GetOrCreateItem(key);
            Log.Debug("[TickSizeProvider.Subscribe] Instance with HashCode:{0} returned for requested key: {1}.", observer.GetHashCode(), key);
            return observer;
        }

        private void releaseTickSizeObserver(TickSizeObserver observer)
        {
            _tickSizeOrderObserverCache.ReleaseReference(observer);
            Log.Debug("[TickSizeProvider.releaseTickSizeObserver] Reference count of instance with HashCode:{0} decrecmented.", observer.GetHashCode());
        }
    }
}
