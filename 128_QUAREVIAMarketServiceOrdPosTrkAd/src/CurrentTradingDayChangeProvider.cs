/*
 * Hands out current trading day change observers for sets of account IDs through a keyed observer
 * cache. Subscribe wraps the account IDs in an identity key and asks the cache for the matching
 * observer, which the cache creates on demand through CurrentTradingDayChangeObserver.Create. Each
 * created observer gets releaseObserver as its release delegate, so its Release call returns the
 * observer to the cache through ReleaseReference.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Cache.ReferenceCache;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapter.ObserverIdentityKeys;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    /// <summary>
    ///     A Provider that creates observers that track current trading day change event.
    /// </summary>
    internal sealed class CurrentTradingDayChangeProvider : ICurrentTradingDayChangeProvider
    {
        /// <summary>
        ///     Subscribes to a current trading day change observer for a collection of specified account IDs.
        /// </summary>
        /// <param name="accountIds">Account IDs to be observed.</param>
        public IObserver<AccountId> Subscribe(IEnumerable<AccountId> accountIds)
        {
            // Any failure, including one from observer creation, is logged and rethrown as
            // OrdPosTrkException.
            try
            {
                var observerKey = new CurrentTradingDayChangeObserverIdentityKey(accountIds);
                return _observerCache.GetOrCreateItem(observerKey);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[CurrentTradingDayChangeProvider.Subscribe] Failed to subscribe to current trading day change observer.");
                throw new OrdPosTrkException("[CurrentTradingDayChangeProvider.Subscribe] Error happened during a current trading day change subscription.", ex);
            }
        }

        #region Private methods

        public CurrentTradingDayChangeProvider(IOptProviderAccessor accessor)
        {
            _accessor = accessor;

            // The factory reads the accessor field and passes the key's account IDs, so an
            // observer watches exactly the accounts in its key.
            _observerCache =
                new ObserverKeyedCache<CurrentTradingDayChangeObserverIdentityKey,
                        CurrentTradingDayChangeObserver>(key =>
                        CurrentTradingDayChangeObserver.Create(_accessor, key.AccountIds, releaseObserver));
        }

        /// <summary>
        /// Reached through the observer's Release, which this class hands to every observer it
        /// creates.
        /// </summary>
        private void releaseObserver(CurrentTradingDayChangeObserver observer)
        {
            _observerCache.ReleaseReference(observer);
        }
        #endregion

        #region Private fields

        private readonly IOptProviderAccessor _accessor;
        private readonly ObserverKeyedCache<CurrentTradingDayChangeObserverIdentityKey, CurrentTradingDayChangeObserver> _observerCache;

        #endregion // Private fields
    }
}
