/*
 * Keeps one order collection provider for each requested parent order id and turns each provider's
 * change notification into an OrderCollectionChanged event that carries that parent id.
 * RequestOrderCollection builds the provider's query from the stored filter and sorting data, so
 * SetOrderFilterData is expected to run before the first request. Changed filter or sorting values
 * reach existing providers only through ResubscribeAllOrderCollections, which drops every provider
 * and requests the same parent ids again. Unsubscribing detaches the handler before a provider
 * leaves the map, so a removed provider no longer raises events here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;
using OrderFilterData = QUAREVIA.Trading.AlgoOrderMonitor.Domain.OrderFilterData;
using OrderStatus = QUAREVIA.Trading.AlgoOrderMonitor.Domain.OrderStatus;


namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class ChildOrderManager
    {
        #region Private fields

        private readonly OrderProviderFactory _orderProviderFactory;

        private OrderFilterData _orderFilterData;
        private OrderSortingData _orderSortingData;
        /// <summary>
        /// Keyed by parent order id; holds at most one provider per id, because
        /// RequestOrderCollection returns early for a key already present.
        /// </summary>
        private Dictionary<string, IOrderCollectionProvider> _orderCollectionProvidersMap;

        #endregion


        #region Constructors

        public ChildOrderManager(OrderProviderFactory orderProviderFactory)
        {
            _orderProviderFactory = orderProviderFactory.EnsureArgumentNotNull();
            _orderCollectionProvidersMap = new Dictionary<string, IOrderCollectionProvider>();
        }

        #endregion


        #region Public properties

        /// <summary>
        /// Returns the dictionary's live key view, not a copy; requesting or unsubscribing while a
        /// caller enumerates it changes the dictionary and makes the enumeration throw.
        /// </summary>
        public IEnumerable<string> ParentOrderIds
        {
            get
            {
                return _orderCollectionProvidersMap.Keys;
            }
        }

        #endregion


        #region Public methods

        /// <summary>
        /// An id that was never requested, or was unsubscribed, gives a new empty list rather than
        /// null.
        /// </summary>
        public IEnumerable<IOrderState> GetOrderCollection(string parentOrderId)
        {
            IOrderCollectionProvider orderCollectionProvider;
            _orderCollectionProvidersMap.TryGetValue(parentOrderId, out orderCollectionProvider);

            if (orderCollectionProvider == null)
            {
                return new List<IOrderState>();
            }

            return orderCollectionProvider.GetOrders();
        }

        public bool HasDataRequestsInProgress
        {
            get
            {
                // False when no collections are requested; otherwise true as soon as one provider
                // still reports requests in progress.
                return _orderCollectionProvidersMap.Values.Any(provider => provider.HasDataRequestsInProgress);
            }
        }

        public void SetOrderFilterData(OrderFilterData orderFilterData)
        {
            // Only stored for later requests; providers that already exist keep the parameters
            // they were created with.
            _orderFilterData = orderFilterData;
        }

        public void SetOrderSortingData(OrderSortingData orderSortingData)
        {
            _orderSortingData = orderSortingData;
        }

        #endregion


        #region Event handling

        public event EventHandler<DataEventArgs<string>> OrderCollectionChanged;

        public void RequestOrderCollection(string parentOrderId)
        {
            // A repeated request is ignored, even if filter or sorting data changed since the
            // first one.
            if (_orderCollectionProvidersMap.ContainsKey(parentOrderId))
                return;

            OrderDate startDate = null;
            OrderDate endDate = null;

            // Date bounds are applied only when the status is neither None nor Parked; for those
            // two statuses both dates stay null. The status itself is not passed on, because the
            // query below always uses OrderStatusFilter.Working.
            if (_orderFilterData.OrderStatus != OrderStatus.None && 
                    _orderFilterData.OrderStatus != OrderStatus.Parked)
            {
                startDate = _orderFilterData.StartDate;
                endDate = _orderFilterData.EndDate;
            }

            var orderFilterData = new QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFilterData(_orderFilterData.AccountCollection, 
                                                       _orderFilterData.Symbol, 
                                                       startDate, 
                                                       endDate, 
                                                       OrderStatusFilter.Working, 
                                                       parentOrderId);

            var orderCollectionProvider = _orderProviderFactory.Create(orderFilterData, _orderSortingData);
            // The handler is attached and the map entry added only after RequestAllOrders returns;
            // onOrderCollectionChanged finds the parent id through the map, so a notification
            // reaches callers only once both steps are done.
            orderCollectionProvider.RequestAllOrders();
            
            Log.Info("[ChildOrdersManager.SubscribeOrderCollection] New order collection requested with parameters {0} for parent order id {1}.", orderFilterData, parentOrderId);

            orderCollectionProvider.OrderCollectionChanged += onOrderCollectionChanged;
            _orderCollectionProvidersMap.Add(parentOrderId, orderCollectionProvider);
        }

        public bool UnsubscribeOrderCollection(string parentOrderId)
        {
            IOrderCollectionProvider orderCollectionProvider;
            
            if (!_orderCollectionProvidersMap.TryGetValue(parentOrderId, out orderCollectionProvider))
                return false;

            // The handler is removed before Unsubscribe, so events the provider raises later are
            // not forwarded for an id that is gone.
            orderCollectionProvider.OrderCollectionChanged -= onOrderCollectionChanged;
            orderCollectionProvider.Unsubscribe();
            _orderCollectionProvidersMap.Remove(parentOrderId);

            return true;
        }

        public void UnsubscribeAllOrderCollections()
        {
            foreach (var orderCollectionProvider in _orderCollectionProvidersMap.Values)
            {
                orderCollectionProvider.OrderCollectionChanged -= onOrderCollectionChanged;
                orderCollectionProvider.Unsubscribe();
            }

            // The map is cleared after the loop, because removing entries while enumerating Values
            // would throw.
            _orderCollectionProvidersMap.Clear();            
        }

        public void ResubscribeAllOrderCollections()
        {
            // The keys are copied first because UnsubscribeAllOrderCollections clears the map,
            // which would empty the live key collection.
            var oldRequestedParentOrderIds = new List<string>(_orderCollectionProvidersMap.Keys);

            UnsubscribeAllOrderCollections();

            foreach (var parentOrderId in oldRequestedParentOrderIds)
            {
                RequestOrderCollection(parentOrderId);
            }
        }

        private void onOrderCollectionChanged(object sender, EventArgs eventArgs)
        {
            var provider = sender as IOrderCollectionProvider;

            if (provider == null)
            {
                Log.Error("[ChildOrdersManager.onOrderCollectionChanged] Order collection changed event is risen for incorrect source {0}.", sender);
                return;
            }

            // Reverse lookup by provider reference, scanning every entry. When no entry matches,
            // FirstOrDefault gives a default pair whose Key is null, which the check below
            // catches.
            var parentOrderProviderPair =
                _orderCollectionProvidersMap.FirstOrDefault(pair => pair.Value == provider);

            var parentOrderId = parentOrderProviderPair.Key;

            if (string.IsNullOrEmpty(parentOrderId))
            {
                Log.Error("[ChildOrdersManager.onOrderCollectionChanged] Order collection changed event is risen for non existing provider.");
                return;
            }

            Log.Info("[ChildOrdersManager.onOrderCollectionChanged] Order collection changed for parent order id: {0}.", parentOrderId);
            EventsHelper.InvokeEventHandler(OrderCollectionChanged, this, new DataEventArgs<string>(parentOrderId));
        }

     #endregion
    }
}
