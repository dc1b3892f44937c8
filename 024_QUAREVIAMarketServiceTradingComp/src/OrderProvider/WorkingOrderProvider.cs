using QUAREVIA.Framework.Core.Cache.ReferenceCache;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.TradingComponents.OrderProvider
{
    /// <summary>
    /// Provides access to orders filtered by OrderFilterData.
    /// </summary>
    internal sealed class WorkingOrderProvider : IWorkingOrderProvider
    {
        private readonly IOrdPosTrkUtility _ordPosTrkUtility;
        private readonly IOrderQueryProvider _orderQueryProvider;
        private readonly IOrderNotificationProvider _orderNotificationProvider;
        private readonly ObserverKeyedCache<WorkingOrderObserverIdentityKey, WorkingOrderObserver> _workingOrderObserverCache;
        public WorkingOrderProvider(IOrdPosTrkAdapter ordPosTrkAdapter, IOrdPosTrkUtility ordPosTrkUtility)
        {
            _ordPosTrkUtility = QUAREVIAUtils.EnsureArgumentNotNull(ordPosTrkUtility, "ordPosTrkUtility");
            QUAREVIAUtils.VerifyArgumentNotNull(ordPosTrkAdapter, "ordPosTrkAdapter");

            _orderQueryProvider = QUAREVIAUtils.EnsureArgumentNotNull(ordPosTrkAdapter.OrderQueryProvider, "OrderQueryProvider");
            _orderNotificationProvider = QUAREVIAUtils.EnsureArgumentNotNull(ordPosTrkAdapter.OrderNotificationProvider, "OrderNotificationProvider");

            // Observers are shared per filter key; the factory gets releaseOrderObserver as its
            // release delegate so that Release decrements the cache reference count.
            _workingOrderObserverCache = new ObserverKeyedCache<WorkingOrderObserverIdentityKey, WorkingOrderObserver>(
                key => WorkingOrderObserver.Create(_orderNotificationProvider, _orderQueryProvider, key.OrderFilterData, _ordPosTrkUtility, releaseOrderObserver));
        }

        /// <summary>
        /// Initializes a new OrderObserver or returns from cache already created instance with specified properties.
        /// </summary>
        /// <param name="orderFilterData">A filter with specified criteria. Filter checks that the order/position match to all specified criteria</param>
        /// <exception cref="OrdPosTrkException"></exception>
        /// <returns>Observer object. Passed exception in case of adapter/orderQuery/orderNotification errors.</returns>
        public IObserver<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>>> Subscribe(OrderFilterData orderFilterData)
        {
            var key = new WorkingOrderObserverIdentityKey(orderFilterData);
            // Returns a cached observer for an equal filter key or creates one; the creation can
            // throw OrdPosTrkException, which reaches the caller.
            var observer = _workingOrderObserverCache.GetOrCreateItem(key);
            Log.Debug("[WorkingOrderProvider.Subscribe] Instance with HashCode:{0} returned for requested key: {1}.", observer.GetHashCode(), key);
            return observer;
        }

        /// <summary>
        /// Each call creates a new order details observer, not taken from the cache.
        /// </summary>
        public IObserver<IOrderState> Subscribe(IOrderState orderState)
        {
            return OrderDetailsObserver.Create(orderState, _orderNotificationProvider, _orderQueryProvider, _ordPosTrkUtility);
        }

        //we call ReleaseReference method because we create instance of a class
        private void releaseOrderObserver(WorkingOrderObserver observer)
        {
            // Decrements the shared instance's reference count in the cache rather than destroying
            // the observer directly.
            _workingOrderObserverCache.ReleaseReference(observer);
            Log.Debug("[WorkingOrderProvider.releaseOrderObserver] Reference count of instance with HashCode:{0} decremented.", observer.GetHashCode());
        }
    }
}
