/*
 * Hands out observers for order events on an account, a symbol and the current date, and keeps one
 * cached observer per key for account statistics and one per key for order-status lists. Each
 * cache gets a factory lambda. The lambda creates the observer from the shared accessor, the
 * account provider and the enablements provider, and passes in a private release method. That
 * release method gives the observer back to its cache through ReleaseReference. Single-order
 * updates skip both caches and get a new observer on each call.
 */
using QUAREVIA.Framework.Core.Cache.ReferenceCache;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapter.ObserverIdentityKeys;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using ORILib;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    internal sealed class OrderNotificationProvider : IOrderNotificationProvider
    {
        private readonly IOptProviderAccessor _accessor;
        private readonly AccountProvider _accountProvider;
        private readonly ObserverKeyedCache<AccountStatisticsObserverIdentityKey, AccountStatisticsObserver> _accountStatisticsCache;
        private readonly ObserverKeyedCache<OrdersStatusObserverIdentityKey, OrdersStatusObserver> _orderStatusCache;

        public OrderNotificationProvider(
            IOptProviderAccessor accessor,
            AccountProvider accountProvider,
            IAstiEnablementsProvider astiEnablementsProvider)
        {
            _accessor = accessor.EnsureArgumentNotNull(nameof(accessor));
            _accountProvider = accountProvider.EnsureArgumentNotNull(nameof(accountProvider));
            // The lambdas read the _accessor and _accountProvider fields, so they rely on the
            // assignments above having run first; astiEnablementsProvider is captured straight
            // from the parameter, and key.OrdersFilterData becomes the observer's filter.
            _accountStatisticsCache = new ObserverKeyedCache<AccountStatisticsObserverIdentityKey, AccountStatisticsObserver>(
                key => AccountStatisticsObserver.Create(
                    _accessor,
                    _accountProvider,
                    astiEnablementsProvider,
                    key.OrdersFilterData,
                    releaseAccountStatistscsObserver));

            _orderStatusCache = new ObserverKeyedCache<OrdersStatusObserverIdentityKey, OrdersStatusObserver>(
                key => OrdersStatusObserver.Create(
                    _accessor,
                    _accountProvider,
                    astiEnablementsProvider,
                    key.OrdersFilterData,
                    releaseOrderStatusObserver));
        }

        public IObserver<AccountOrderStatisticsData> SubscribeOnAccountOrderStatistics(string symbol, AccountId accountId)
        {
            // Statistics always cover exactly one account, with the current date as both start and
            // end, across every status; equal symbol and account build equal filter data for the
            // key.
            var key = new AccountStatisticsObserverIdentityKey(
                new OrderFilterData(
                    AccountCollection.FromAccount(accountId),
                    symbol,
                    OrderDate.CurrentDate,
                    OrderDate.CurrentDate,
                    OrderStatusFilter.All));

            var instance = _accountStatisticsCache.GetOrCreateItem(key);
            // The hash code in the log lets repeated subscriptions be matched to the same cached
            // instance or told apart from it.
            Log.Debug($"[OrderNotificationProvider.SubscribeOnAccountOrderStatistics] Instance with HashCode:{instance.GetHashCode()} returned for requested key: {key}.");
            return instance;
        }

        public IObserver<System.Collections.Generic.IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>> SubscribeOnOrdersStatus(string symbol, AccountCollection accountCollection)
        {
            // The current date is fixed on both ends and every status is taken, then the call goes
            // through the filter-data overload and its shared cache.
            return SubscribeOnOrdersStatus(
                new OrderFilterData(
                    accountCollection,
                    symbol,
                    OrderDate.CurrentDate,
                    OrderDate.CurrentDate,
                    OrderStatusFilter.All));
        }

        public IObserver<System.Collections.Generic.IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>> SubscribeOnOrdersStatus(OrderFilterData orderFilterData)
        {
            // Both overloads end here, so an explicit filter and the symbol form reach the same
            // cache lookup when their filter data match.
            var key = new OrdersStatusObserverIdentityKey(orderFilterData);

            var instance = _orderStatusCache.GetOrCreateItem(key);
            Log.Debug($"[OrderNotificationProvider.SubscribeOnOrdersStatus] Instance with HashCode:{instance.GetHashCode()} returned for requested key: {key}.");
            return instance;
        }

        public IObserver<IOrderState> SubscribeOnOrderUpdates(IOrderState orderState)
        {
            // Not cached: every call creates a new observer bound to this one order state, and
            // nothing is released back to this class.
            return SingleOrderStatusObserver.Create(_accessor, orderState);
        }

        private void releaseAccountStatistscsObserver(AccountStatisticsObserver observer)
        {
            // Given to AccountStatisticsObserver.Create as its release callback; the log describes
            // this call as decrementing the instance's reference count.
            _accountStatisticsCache.ReleaseReference(observer);
            Log.Debug($"[OrderNotificationProvider.releaseAccountStatistscsObserver] Reference count of instance with HashCode:{observer.GetHashCode()} decrecmented.");
        }

        private void releaseOrderStatusObserver(OrdersStatusObserver observer)
        {
            // Same role as the statistics release, but for OrdersStatusObserver instances passed
            // through the order-status cache factory.
            _orderStatusCache.ReleaseReference(observer);
            Log.Debug($"[OrderNotificationProvider.releaseOrderStatusObserver] Reference count of instance with HashCode:{observer.GetHashCode()} decrecmented.");
        }
    }
}
