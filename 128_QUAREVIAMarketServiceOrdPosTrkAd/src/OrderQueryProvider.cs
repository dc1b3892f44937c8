using System;
using System.Collections.Generic;

using QUAREVIA.Framework.Service.OptProviderAccessorContract;

using QUAREVIA.Framework.Core.Cache.ReferenceCache;
using QUAREVIA.Framework.Core.Utility;

using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

using ORILib;
using QUAREVIA.Market.Service.OrdPosTrkAdapter.ObserverIdentityKeys;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    /// <summary>
    /// Implements <see cref="IOrderQueryProvider"/>.
    /// </summary>
    internal sealed class OrderQueryProvider : IOrderQueryProvider
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public OrderQueryProvider(IOptProviderAccessor accessor, AccountProvider accountProvider, IAstiEnablementsProvider astiEnablementsProvider)
        {
            _accessor = accessor.EnsureArgumentNotNull("accessor");
            _accountProvider = accountProvider.EnsureArgumentNotNull("accountProvider");

            // The creation delegate runs only when no live observer exists for the key; identical
            // filter and sort settings share one observer.
            _observerCache = new ObserverKeyedCache<OrderQueryObserverIdentityKey, OrderQueryObserver>(
                key => OrderQueryObserver.Create(_accessor, //Creation delegate
                    _accountProvider,
                    astiEnablementsProvider,
                    key.OrdersFilterData,
                    key.SortingCriterion,
                    key.SortingOrder,
                    releaseObserver));
        }

        #region IOrderQueryProvider members
        /// <summary>
        /// Request orders information by using query for orders matching specified filter and sort options.
        /// </summary>
        /// <remarks>
        /// The returned data that match given subscription parameters will be streamed to observers that are
        /// subscribed to the instance returned by this method.
        /// Caller must call <see cref="IObserverSubscription.Unsubscribe"/> method when data is no longer required.
        /// </remarks>
        /// <param name="symbol">
        /// By default an empty, null or whitespace string matches to all symbols. Case-insensitive string otherwise.
        /// </param>
        public IObserver<IEnumerable<IOrderState>> Subscribe(string symbol, AccountId accountId, OrderStatusFilter statusFilter, SortingCriterion sortingCriterion, SortingOrder sortingOrder)
        {
            var orderFilterData = new OrderFilterData(symbol, accountId, statusFilter);
            return Subscribe(orderFilterData, sortingCriterion, sortingOrder);
        }

        /// <param name="orderFilterData">Orders filter data.</param>
        public IObserver<IEnumerable<IOrderState>> Subscribe(OrderFilterData orderFilterData, SortingCriterion sortingCriterion, SortingOrder sortingOrder)
        {
            var identity = new OrderQueryObserverIdentityKey(orderFilterData, sortingCriterion, sortingOrder);
            // Each call adds a reference to the cached observer; the caller releases it through
            // Release, which reaches releaseObserver.
            var item = _observerCache.GetOrCreateItem(identity);

            Log.Debug("[OrderQueryProvider.Subscribe] Instance with HashCode:{0} returned for requested key: {1}.", item.GetHashCode(), identity);
            return item; // Direct cast to IObserver is safe because of type inheritance.
        }
        #endregion

        public IObserver<IOrderState> RequestTransactions(IOrderState orderState)
        {
            // Transaction requests skip the cache, so every call creates a separate observer.
            return TransactionQueryObserver.Create(_accessor, orderState, _accountProvider);
        }

        #region Helper methods
        /// <summary>
        /// To be passed to each observer that this provider creates, as the delegate that will be used when observer releases.
        /// </summary>
        private void releaseObserver(OrderQueryObserver observer)
        {
            // Only the reference count is decremented here; the cache decides when the observer is
            // finally unsubscribed.
            _observerCache.ReleaseReference(observer);
            Log.Debug("[OrderQueryProvider.releaseObserver] Reference count of instance with HashCode:{0} decrecmented.", observer.GetHashCode());
        }
        #endregion

        private readonly IOptProviderAccessor _accessor;
        private readonly AccountProvider _accountProvider;
        private readonly ObserverKeyedCache<OrderQueryObserverIdentityKey, OrderQueryObserver> _observerCache;
    }
}
