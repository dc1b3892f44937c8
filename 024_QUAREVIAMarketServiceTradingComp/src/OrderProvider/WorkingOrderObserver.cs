/*
 * Keeps the working orders that match one filter by combining two sources: a query observer that
 * supplies an initial snapshot and a notification observer that streams status updates. Create
 * builds the instance and subscribes to both. Every batch from either source is turned into pairs
 * with a nullable status update and passed to merge, which adds, replaces or drops each order and
 * raises LastChanged only while the observer is Ready. Once the query observer is Ready, its
 * orders are merged and it is released, so the state then follows only the notification observer.
 * Release hands the instance to the owner's delegate, and Unsubscribe detaches both sources.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.TradingComponents.OrderProvider
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    /// <summary>
    /// Provides access to orders filtered by OrderFilterData.
    /// </summary>
    internal sealed class WorkingOrderObserver : IObserver<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>>>, IReleasable, IUnsubscribable
    {
        private readonly IOrdPosTrkUtility _ordPosTrkUtility;        //utility class with predefined methods
        private readonly Dictionary<UniqueOrderId, TypedPair<IOrderState, OrderStatusUpdate?>> _orders;  //key: account ID and client ID
        private readonly IOrderNotificationProvider _orderNotificationProvider;
        private readonly IOrderQueryProvider _orderQueryProvider;
        /// <summary>
        /// Its pairs carry a non-nullable status update, so they are widened by convertOrderStates
        /// before merging.
        /// </summary>
        private IObserver<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>> _orderNotificationObserver;
        /// <summary>
        /// Set to null once its snapshot has been merged and it has been released; calculateState
        /// reads null as "query finished".
        /// </summary>
        private IObserver<IEnumerable<IOrderState>> _orderQueryObserver;
        private readonly OrderFilterData _orderFilterData;
        /// <summary>
        /// Changed only by calculateStateAndNotify and Unsubscribe.
        /// </summary>
        private ObserverState _state;
        private readonly Action<WorkingOrderObserver> _releaseMethod;

        private WorkingOrderObserver(IOrderNotificationProvider orderNotificationProvider, IOrderQueryProvider orderQueryProvider, OrderFilterData orderFilterData, IOrdPosTrkUtility ordPosTrkUtility, Action<WorkingOrderObserver> releaseMethod)
        {
            _orderNotificationProvider = QUAREVIAUtils.EnsureArgumentNotNull(orderNotificationProvider, "orderNotificationProvider");
            _orderQueryProvider = QUAREVIAUtils.EnsureArgumentNotNull(orderQueryProvider, "orderQueryProvider");
            _ordPosTrkUtility = QUAREVIAUtils.EnsureArgumentNotNull(ordPosTrkUtility, "ordPosTrkUtility");
            _orderFilterData = QUAREVIAUtils.EnsureArgumentNotNull(orderFilterData, "orderFilterData");
            _releaseMethod = QUAREVIAUtils.EnsureArgumentNotNull(releaseMethod, "releaseMethod");

            _orders = new Dictionary<UniqueOrderId, TypedPair<IOrderState, OrderStatusUpdate?>>();
            // Starting as Broken means merges made during subscribe never raise LastChanged. The
            // first calculateStateAndNotify then switches to Ready or NotReady unless both sources
            // are Broken.
            _state = new ObserverState(ObserverStatus.Broken, "Data is not requested");
        }
        /// <summary>
        /// Factory method to create new WorkingOrderObserver instance.
        /// </summary>
        /// <param name="orderNotificationProvider">Object which provides OrderState notification data. Cannot be null.</param>
        /// <param name="orderQueryProvider">Object which provides request/answer order management. Cannot be null.</param>
        /// <param name="orderFilterData">Filter criteria for orders. Cannot be null.</param>
        /// <param name="ordPosTrkUtility">Class with utility methods. Cannot be null.</param>
        /// <param name="releaseMethod">Delegate for destroy the current object. Cannot be null.</param>
        /// <returns>New WorkingOrderObserver instance.</returns>
        public static WorkingOrderObserver Create(IOrderNotificationProvider orderNotificationProvider, IOrderQueryProvider orderQueryProvider, OrderFilterData orderFilterData, IOrdPosTrkUtility ordPosTrkUtility, Action<WorkingOrderObserver> releaseMethod)
        {
            var result = new WorkingOrderObserver(orderNotificationProvider, orderQueryProvider, orderFilterData, ordPosTrkUtility, releaseMethod);
            // subscribe runs before the instance is returned, so the caller gets it with any
            // available snapshot already merged. If subscribe throws, Create throws too.
            result.subscribe();
            return result;
        }


        /// <summary>
        /// Releases observer using the release method. Decrement references count.
        /// </summary>
        public void Release()
        {
            // Only calls the owner's delegate; detaching from the sources is done by Unsubscribe.
            _releaseMethod(this);
        }
        /// <summary>
        /// Notifies an observer that provider's state has changed.
        /// </summary>
        public event DataEventHandler<ObserverState> StateChanged;
        /// <summary>
        /// Notifies an observer that the data in provider has changed.
        /// </summary>
        public event DataEventHandler<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>>> LastChanged;
        /// <summary>
        /// Gets the actual observer state.
        /// </summary>
        /// <returns> The observer state </returns>
        public ObserverState GetState()
        {
            return _state;
        }
        /// <summary>
        /// Gets current orders map.
        /// </summary>
        /// <returns>Collection of IOrderState wrappers.</returns>
        public IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>> GetLast()
        {
            // Returns the dictionary's live value collection, not a copy, so later merges change
            // what an earlier caller enumerates.
            return _orders.Values;
        }
        /// <summary>
        /// Unsubscribe from Notification and Query provider
        /// </summary>
        public void Unsubscribe()
        {
            // Both release helpers check for null, so repeated calls do nothing more. The status
            // is set to Broken without raising StateChanged.
            releaseOrderNotificationObserver();
            releaseOrderQueryObserver();
            _state = new ObserverState(ObserverStatus.Broken, "Observer released");
            Log.Info("[WorkingOrderObserver.Unsubscribe] Instance with HashCode:{0} destroyed. Order filter data: {1}", this.GetHashCode(), _orderFilterData);
        }
        private void subscribe()
        {
            try
            {
                // The notification subscription uses only the filter's Symbol and
                // AccountCollection, while the query below receives the whole filter.
                _orderNotificationObserver = _orderNotificationProvider.SubscribeOnOrdersStatus(_orderFilterData.Symbol, _orderFilterData.AccountCollection);
                _orderNotificationObserver.LastChanged += orderNotificationObserverOnLastChanged;
                _orderNotificationObserver.StateChanged += orderNotificationObserverOnStateChanged;

                _orderQueryObserver = _orderQueryProvider.Subscribe(
                    _orderFilterData,
                    SortingCriterion.SortByModificationTime,
                    SortingOrder.Descending);
                _orderQueryObserver.StateChanged += orderQueryObserverOnStateChanged;

                // The query snapshot is merged before the notification data. When both hold the
                // same order, IsOrderMostRecent in updateOrdersCollection decides which state is
                // kept.
                mergeOrderQueryObserverOrders();

                if (_orderNotificationObserver.GetState().Status == ObserverStatus.Ready)
                {
                    var notificationOrders = convertOrderStates(_orderNotificationObserver.GetLast());
                    merge(notificationOrders);
                }

                // Compares against the initial Broken state. If both sources are Broken the status
                // does not change, so nothing is raised.
                calculateStateAndNotify();
                Log.Info("[WorkingOrderObserver.subscribe] Instance with HashCode:{0} created. OrderFilterData: {1}.", this.GetHashCode(), _orderFilterData);
            }
            catch (OrdPosTrkException exception)
            {
                Log.Error(exception, "[WorkingOrderObserver.subscribe] Error during subscribing for observers.");
                // The instance is passed to the release delegate before the exception is rethrown,
                // and no instance reaches the caller.
                Release();
                throw;
            }
        }

        //events of the second provider are fired, when the second provider state or data is changed:
        private void orderQueryObserverOnStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            Log.Debug("[WorkingOrderObserver.orderQueryObserverOnStateChanged] Query observer state changed: {0}.", e.Data);
            // Any state change of the query observer retries the merge, but orders are taken only
            // once it reports Ready.
            mergeOrderQueryObserverOrders();
            calculateStateAndNotify();
        }
        private void orderNotificationObserverOnStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            Log.Debug("[WorkingOrderObserver.orderNotificationObserverOnStateChanged] Notification observer state changed: {0}.", e.Data);
            // Only a switch to Ready re-reads the notification observer's full current set. Other
            // statuses just recompute the combined state.
            if (e.Data.Status == ObserverStatus.Ready)
            {
                var newOrders = convertOrderStates(_orderNotificationObserver.GetLast());
                merge(newOrders);
            }
            calculateStateAndNotify();
        }
        private void orderNotificationObserverOnLastChanged(object sender, DataEventArgs<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>> e)
        {
            Log.Debug("[WorkingOrderObserver.orderNotificationObserverOnLastChanged] Orders collection changed.");
            // Data changes are merged but do not recompute the observer state.
            var newOrders = convertOrderStates(e.Data);
            merge(newOrders);
        }

        //destroy the query observer, when it is ready: merge the data and release the second provider
        private void mergeOrderQueryObserverOrders()
        {
            // While the query is not Ready, it stays subscribed and a later StateChanged retries
            // this step.
            if (_orderQueryObserver.GetState().Status == ObserverStatus.Ready)
            {
                var newOrders = convertOrderStates(_orderQueryObserver.GetLast());
                merge(newOrders);
                // After this, _orderQueryObserver is null, so calculateState reports Ready unless the notification observer is Broken.
                releaseOrderQueryObserver();
            }
        }
        private void calculateStateAndNotify()
        {
            var newState = calculateState();

            // Only Status is compared, so a new state with the same status but a different message
            // is neither stored nor reported.
            if (newState.Status != _state.Status)
            {
                _state = newState;
                EventsHelper.SafeInvoke(StateChanged, new object[] { this, new DataEventArgs<ObserverState>(_state) });
            }
        }
        //observer status is determined by two providers state.
        private ObserverState calculateState()
        {
            // After the query is released, only a Broken notification observer makes the result
            // Broken. For example, a NotReady notification observer here still gives Ready.
            if (_orderQueryObserver == null)
            {
                if (_orderNotificationObserver.GetState().Status == ObserverStatus.Broken)
                {
                    return new ObserverState(ObserverStatus.Broken, "Data unavailable");
                }
                return new ObserverState(ObserverStatus.Ready, "Data available");
            }

            // With both sources still present: both Broken gives Broken, and either one Ready
            // gives Ready. Otherwise, for example Broken with NotReady, the result is NotReady.
            if (_orderNotificationObserver.GetState().Status == ObserverStatus.Broken && _orderQueryObserver.GetState().Status == ObserverStatus.Broken)
            {
                return new ObserverState(ObserverStatus.Broken, "Data unavailable");
            }

            if ((_orderQueryObserver.GetState().Status == ObserverStatus.Ready) || (_orderNotificationObserver.GetState().Status == ObserverStatus.Ready))
            {
                return new ObserverState(ObserverStatus.Ready, "Data available");
            }

            return new ObserverState(ObserverStatus.NotReady, "Data request in progress");
        }
        //merges new orders into orders collection.
        private void merge(IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>> newOrders)
        {
            var ordersChanged = false;
            foreach (var newOrder in newOrders)
            {
                // The non-short-circuit |= makes sure every order is processed even after one has
                // already changed the collection.
                ordersChanged |= updateOrdersCollection(newOrder.First, newOrder.Second);
            }

            // Changes made while NotReady or Broken are stored but not announced. A later
            // StateChanged to Ready is the cue to read GetLast.
            if (ordersChanged && _state.Status == ObserverStatus.Ready)
            {
                EventsHelper.SafeInvoke(LastChanged, new object[] { this, new DataEventArgs<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>>>(_orders.Values) });
            }
        }
        //updates order collection, by new comming orderState
        private bool updateOrdersCollection(IOrderState newOrderState, OrderStatusUpdate? newOrderStatusUpdate)
        {
            try
            {
                Log.Debug("[WorkingOrderObserver.updateOrdersCollection] New order state received: {0}. OrderStatusUpdate: {1}.", newOrderState, newOrderStatusUpdate);

                // True when an order with delayed acknowledgement is final, or is Missing with a
                // Cancel update. Such a state removes a cached order and is never added as a new
                // one.
                var rejectCancelUpdate = newOrderState.IsAcknowledgeDelayed && (_ordPosTrkUtility.IsFinalState(newOrderState) || (newOrderState.Status == OrderStatus.Missing && newOrderStatusUpdate == OrderStatusUpdate.Cancel));
                // The key combines the gateway account id with the placed order's client id.
                var key = new UniqueOrderId(newOrderState.AccountId.GatewayAccountId, newOrderState.PlacedOrder.ClientId);

                TypedPair<IOrderState, OrderStatusUpdate?> orderInCache;
                if (_orders.TryGetValue(key, out orderInCache))
                {
                    //order exists in cache.
                    if (rejectCancelUpdate)
                    {
                        _orders.Remove(key);
                        return true;
                    }

                    // A final state removes the cached order regardless of recency, so finished
                    // orders leave the working set.
                    if (_ordPosTrkUtility.IsFinalState(newOrderState))
                    {
                        _orders.Remove(key);
                        return true;
                    }

                    // A Mod state that has no modification data takes the cached order's data.
                    // This happens before the recency check, so the incoming state object is
                    // filled in even if it is then discarded.
                    if (newOrderState.Status == OrderStatus.Mod && newOrderState.ModificationData == null)
                    {
                        if (orderInCache.First.ModificationData != null)
                        {
                            _ordPosTrkUtility.CopyModificationData(orderInCache.First, newOrderState);
                        }
                    }

                    // If the incoming state is not more recent, the cache is left as it is and
                    // false is returned.
                    if (_ordPosTrkUtility.IsOrderMostRecent(newOrderState, orderInCache.First))
                    {
                        _orders[key] = new TypedPair<IOrderState, OrderStatusUpdate?>(newOrderState, newOrderStatusUpdate);
                        return true;
                    }
                }
                else
                {
                    //new order. Add if not final
                    if (!rejectCancelUpdate && !_ordPosTrkUtility.IsFinalState(newOrderState))
                    {
                        // Unknown orders are added only when they are neither rejected nor final,
                        // so a final state for an unseen order is ignored.
                        var typedPair = new TypedPair<IOrderState, OrderStatusUpdate?>(newOrderState, newOrderStatusUpdate);
                        _orders.Add(key, typedPair);
                        return true;
                    }
                }

                // Reached when an older update for a cached order, or a final or rejected state
                // for an unknown order, changes nothing.
                return false;
            }
            catch (OrdPosTrkException exception)
            {
                // A failing utility call skips only this order; merge goes on with the rest and
                // counts this one as unchanged.
                Log.Error(exception, "[WorkingOrderObserver.updateOrdersCollection] Error during merge order. OrderState {0}. OrderStatusUpdate: {1}.", newOrderState, newOrderStatusUpdate);
                return false;
            }
        }

        /// <summary>
        /// Copies the pairs into a new list, widening the status update to nullable with the same
        /// value.
        /// </summary>
        private static IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>> convertOrderStates(IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>> orderStates)
        {
            var newOrders = new List<TypedPair<IOrderState, OrderStatusUpdate?>>();
            foreach (var newOrder in orderStates)
            {
                newOrders.Add(new TypedPair<IOrderState, OrderStatusUpdate?>(newOrder.First, newOrder.Second));
            }
            return newOrders;
        }
        /// <summary>
        /// Query results carry no status update, so each order is paired with null.
        /// </summary>
        private static IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>> convertOrderStates(IEnumerable<IOrderState> orderStates)
        {
            var newOrders = new List<TypedPair<IOrderState, OrderStatusUpdate?>>();
            foreach (var newOrder in orderStates)
            {
                newOrders.Add(new TypedPair<IOrderState, OrderStatusUpdate?>(newOrder, null));
            }
            return newOrders;
        }
        private void releaseOrderQueryObserver()
        {
            if (_orderQueryObserver != null)
            {
                // The handler is detached before Release so no further callbacks arrive. Setting
                // the field to null lets calculateState see the query as finished.
                _orderQueryObserver.StateChanged -= orderQueryObserverOnStateChanged;
                _orderQueryObserver.Release();
                _orderQueryObserver = null;
            }
        }
        private void releaseOrderNotificationObserver()
        {
            if (_orderNotificationObserver != null)
            {
                // Both handlers are detached before Release. The field is nulled so a second call
                // does nothing.
                _orderNotificationObserver.LastChanged -= orderNotificationObserverOnLastChanged;
                _orderNotificationObserver.StateChanged -= orderNotificationObserverOnStateChanged;
                _orderNotificationObserver.Release();
                _orderNotificationObserver = null;
            }
        }
    }
}
