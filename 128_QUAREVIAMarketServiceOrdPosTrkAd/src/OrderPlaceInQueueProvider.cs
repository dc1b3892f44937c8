/*
 * Hands out place-in-queue observers per symbol and account through a keyed observer cache.
 * Subscribe builds an identity key and asks the cache for the matching item. When the cache needs
 * a new one, it calls the factory lambda, which gives the observer releaseObserver as its release
 * delegate. An observer's Release call therefore ends in the cache's ReleaseReference.
 */
using QUAREVIA.Framework.Core.Cache.ReferenceCache;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapter.ObserverIdentityKeys;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using System.Collections.Generic;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    internal sealed class OrderPlaceInQueueProvider : IOrderPlaceInQueueProvider
    {
        #region Constructors

        public OrderPlaceInQueueProvider(IOptProviderAccessor accessor)
        {
            _accessor = accessor;

            // The lambda reads _accessor, assigned on the previous line, and binds this instance's
            // releaseObserver, so every created observer reports back to this cache.
            _observerCache = new ObserverKeyedCache<OrderPlaceInQueueObserverIdentityKey, OrderPlaceInQueueObserver>(key =>
                OrderPlaceInQueueObserver.Create(_accessor, key.Symbol, key.AccountId, releaseObserver));
        }

        #endregion

        #region IOrderPlaceInQueueProvider

        public IObserver<IEnumerable<OrderPlaceInQueueData>> Subscribe(string symbol, AccountId accountId)
        {
            var orderPlaceInQueueObserverIdentityKey = new OrderPlaceInQueueObserverIdentityKey(symbol, accountId);
            return _observerCache.GetOrCreateItem(orderPlaceInQueueObserverIdentityKey);
        }

        #endregion

        #region Privates

        private void releaseObserver(OrderPlaceInQueueObserver observer)
        {
            _observerCache.ReleaseReference(observer);
        }

        #endregion

        #region Fields

        private readonly IOptProviderAccessor _accessor;
        private readonly ObserverKeyedCache<OrderPlaceInQueueObserverIdentityKey, OrderPlaceInQueueObserver> _observerCache;

        #endregion
    }
}
