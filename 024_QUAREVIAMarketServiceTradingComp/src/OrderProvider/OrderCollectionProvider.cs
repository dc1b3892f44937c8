#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;

#endregion

namespace QUAREVIA.Market.Service.TradingComponents.OrderProvider
{
	using QUAREVIA.Framework.Domain.DataContract.Observers;
	/// <summary>
	/// Provides actual (updated) collection of <see cref="IOrderState{IOrder}"/> objects.
	/// All orders should match defined filter.
	/// After subscribing on particular orders, he will get list containing actual orders matching defined filter.
	/// </summary>
	public sealed class OrderCollectionProvider : IOrderCollectionProvider
	{
		#region Private Fields

		readonly IOrdPosTrkAdapter _ordPosTrkAdapter;
		readonly IOrdPosTrkUtility _ordPosTrkUtility;
		readonly OrderFilterData _orderFilterData;
		readonly SortingCriterion _sortingCriterion;
		readonly SortingOrder _sortingOrder;

		Range<Int32> _currentRequestedRange;
		Int32 _lastOrderRequestedIndex = -1;
		Int32 _requestedOrdersCount;

		IObserver<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>> _orderNotificationObserver;
		IObserver<IEnumerable<IOrderState>> _orderQueryObserver;
		readonly Dictionary<UniqueOrderId, IOrderState> _orders;
		Boolean _areAllOrdersRequested;
		Boolean _allOrdersWanted;

		IObserver<AccountId> _currentTradingDayChangesObserver;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="ordPosTrkAdapter">
		/// <see cref="IOrdPosTrkAdapter"/> instance providing relevant order data
		/// <para> May not be null. </para>
		/// </param>
		/// <param name="ordPosTrkUtility">
		/// <see cref="IOrdPosTrkUtility"/> instance providing conversion methods.
		/// <para> May not be null. </para>
		/// </param>
		/// <param name="orderFilterData">
		/// <see cref="OrderFilterData"/> which defines order filter.
		/// <para> May not be null. </para>
		/// </param>
		/// <param name="sortingCriterion">
		/// <see cref="SortingCriterion"/> for the orders received, allows returning
		/// orders sorted on the DB side.
		/// If null, no sorting is applied
		/// </param>
		/// <param name="sortingOrder">
		/// <see cref="SortingOrder"/> used when sorting is applied for orders.
		/// Defines if order returned is ascending or descending
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// If, at least, one of parameters is null.
		/// </exception>
		/// <exception cref="OrdPosTrkException">
		/// If some error occurs on the server side.
		/// </exception>
		public OrderCollectionProvider(IOrdPosTrkAdapter ordPosTrkAdapter, IOrdPosTrkUtility ordPosTrkUtility,
									   OrderFilterData orderFilterData, SortingCriterion sortingCriterion,
									   SortingOrder sortingOrder)
		{
			_ordPosTrkAdapter = ordPosTrkAdapter.EnsureArgumentNotNull("ordPosTrkAdapter");
			_ordPosTrkUtility = ordPosTrkUtility.EnsureArgumentNotNull("ordPosTrkUtility");
			_orderFilterData = orderFilterData.EnsureArgumentNotNull("orderFilterData");
			_sortingCriterion = sortingCriterion;
			_sortingOrder = sortingOrder;
			_orders = new Dictionary<UniqueOrderId, IOrderState>();

			subscribeToOrderNotifications();
			subscribeToCurrentTradingDayChangeNotifications();
		}

		#endregion

		#region IUnsubscribable Members

		/// <summary>
		/// Cancels all subscriptions.
		/// Instance should not be used after that method has been called.
		/// </summary>
		public void Unsubscribe()
		{
			releaseOrderNotificationObserver();
			releaseOrderQueryObserver();
			releaseCurrentTradingDayChangesObserver();

			// Reset so that a later check of AreAllOrdersReceived does not report a finished load
			// for a released instance.
			_lastOrderRequestedIndex = -1;
			_currentRequestedRange = null;
			AreAllOrdersReceived = false;

			Log.Info(
				"[OrderCollectionProvider.Unsubscribe] Instance with HashCode:{0} destroyed. Order filter data: {1}.",
				GetHashCode(), _orderFilterData);
		}

		#endregion

		#region IOrderCollectionProvider Members

		/// <summary>
		/// Occurs when orders collection is changed.
		/// </summary>
		public event EventHandler OrderCollectionChanged;

		/// <summary>
		/// Returns all orders received so far.
		/// </summary>
		public IEnumerable<IOrderState> GetOrders() => _orders.Values;

		/// <summary>
		/// Requests received order that satisfies given filter using sorting criterion and place into
		/// collection of orders.
		/// </summary>
		public void RequestAllOrders()
		{
			// Only one query runs at a time; a request while one is pending is ignored, not
			// queued.
			if (AreAllOrdersReceived || _orderQueryObserver != null)
				return;

			_areAllOrdersRequested = true;
			_allOrdersWanted = true;
			// A null range asks for every matching order in a single query.
			requestOrders(new OrderFilterData(_orderFilterData, null), _sortingCriterion, _sortingOrder);
		}

		/// <summary>
		/// Requests <paramref name="ordersCount"/> received orders that satisfies
		/// given filter using sorting criterion and place into collection of orders.
		/// </summary>
		public void RequestOrders(Int32 ordersCount)
		{
			// Zero is allowed; it only records the target count and requests nothing while no
			// order is held.
			QUAREVIAUtils.Verify(ordersCount >= 0, "ordersCount");
			if (AreAllOrdersReceived || _orderQueryObserver != null)
				return;

			_requestedOrdersCount = ordersCount;

			// The count is stored before this check so that later rerequests and follow-up pages
			// aim for the latest requested total even when nothing new is fetched now.
			if (ordersCount <= _orders.Count)
				return;

			Int32 start = _lastOrderRequestedIndex + 1;
			// Pages are at least 10 orders. Example: 25 held, 30 wanted, last index 24 gives range
			// 25..34 rather than 25..29.
			Int32 count = Math.Max(10, ordersCount - _orders.Count);
			Int32 end = start + count - 1;
			_currentRequestedRange = new Range<Int32>(start, end);
			requestOrders(new OrderFilterData(_orderFilterData, _currentRequestedRange), _sortingCriterion, _sortingOrder);
		}

		/// <summary>
		/// Flag indicating that requests to gateway are still in progress.
		/// </summary>
		public Boolean HasDataRequestsInProgress =>
			_orderQueryObserver != null && _orderQueryObserver.GetState().Status == ObserverStatus.Pending;

		/// <summary>
		/// <see cref="Boolean"/> flag indicating whether all needed orders with the filter specified are received.
		/// </summary>
		public Boolean AreAllOrdersReceived { get; private set; }

		#endregion

		#region Private Methods

		void subscribeToOrderNotifications()
		{
			try
			{
				// Cancel and untriggered order should be received only via IOrderQueryProvider.Subscribe () method.
				// Discard updates by filter these orders on the client side.
				var orderFilterData = new OrderFilterData(_orderFilterData.AccountCollection, _orderFilterData.Symbol, null, null,
					OrderStatusFilter.All, _orderFilterData.ParentOrderId);

				_orderNotificationObserver = _ordPosTrkAdapter.OrderNotificationProvider.SubscribeOnOrdersStatus(orderFilterData);
				_orderNotificationObserver.LastChanged += orderNotificationObserverOnLastChanged;
				_orderNotificationObserver.StateChanged += orderNotificationObserverOnStateChanged;

				// The observer can already be Ready at subscription, in which case no StateChanged
				// arrives for the current data, so it is merged now.
				if (_orderNotificationObserver.GetState().Status == ObserverStatus.Ready)
				{
					IEnumerable<IOrderState> receivedOrders = convertOrderStates(_orderNotificationObserver.GetLast());
					merge(receivedOrders);
				}

				Log.Info("[OrderCollectionProvider.subscribeToOrderNotifications] " +
					"Instance with HashCode:{0} created. Order filter data: {1}.",
					GetHashCode(), _orderFilterData);
			}
			catch (OrdPosTrkException exception)
			{
				Log.Error(exception, "[OrderCollectionProvider.subscribeToOrderNotifications] " +
					"Error during subscribing for observers.");
				// Releases whatever was subscribed before the failure, then rethrows so
				// construction fails.
				Unsubscribe();
				throw;
			}
		}

		void subscribeToCurrentTradingDayChangeNotifications()
		{
			try
			{
				_currentTradingDayChangesObserver =
					_ordPosTrkAdapter.CurrentTradingDayChangeProvider.Subscribe(_orderFilterData.AccountCollection.AccountIds);
				_currentTradingDayChangesObserver.LastChanged += currentTradingDayChangesObserverOnLastChanged;
				_currentTradingDayChangesObserver.StateChanged += currentTradingDayChangesObserverOnStateChanged;

				Log.Info(
					"[OrderCollectionProvider.subscribeToCurrentTradingDayChangeNotifications: " +
					"Account Ids {0}]", _orderFilterData.AccountCollection);
			}
			catch (OrdPosTrkException exception)
			{
				Log.Error(exception,
					"[OrderCollectionProvider.subscribeToCurrentTradingDayChangeNotifications] " +
					"Error during subscribing for observers.");
				Unsubscribe();
				throw;
			}
		}

		void requestOrders(OrderFilterData orderFilterData, SortingCriterion sortingC, SortingOrder sortingO)
		{
			try
			{
				Log.Info(
				"[OrderCollectionProvider.requestOrders] " +
				"Orders requested with filter data: {0}, sorting criterion: {1}, sorting order: {2}.",
				orderFilterData, sortingC, sortingO);

				_orderQueryObserver = _ordPosTrkAdapter.OrderQueryProvider.Subscribe(orderFilterData, sortingC, sortingO);
				_orderQueryObserver.StateChanged += orderQueryObserverOnStateChanged;
				mergeOrderQueryObserverOrders();
			}
			catch (OrdPosTrkException exception)
			{
				Log.Error(exception,
					"[OrderCollectionProvider.requestOrders] " +
					"Error during subscribing for observers.");
				Unsubscribe();
				throw;
			}
		}

		void rerequestOrders(Int32 ordersCount)
		{
			// The pending query is dropped so its result cannot be merged into the list rebuilt
			// for the new trading day.
			releaseOrderQueryObserver();
			_lastOrderRequestedIndex = -1;
			_currentRequestedRange = null;
			AreAllOrdersReceived = false;
			_areAllOrdersRequested = false;

			// Tell subscribers orders are empty
			Boolean needNotify = _orders.Count() > 0;
			_orders.Clear();
			if (needNotify)
				OrderCollectionChanged.SafeInvoke(this, new DataEventArgs<IEnumerable<IOrderState>>(_orders.Values));
			// Reloads all orders if they were requested, otherwise as many as were last requested, in pages.
			if (_allOrdersWanted)
				RequestAllOrders();
			else
				RequestOrders(_requestedOrdersCount);
		}

		#region Observer_eventhandlers

		void orderQueryObserverOnStateChanged(object sender, DataEventArgs<ObserverState> e)
		{
			Log.Debug("[OrderCollectionProvider.orderQueryObserverOnStateChanged] " +
				"Query observer state changed: {0}.", e.Data);

			mergeOrderQueryObserverOrders();
		}

		void currentTradingDayChangesObserverOnStateChanged(object sender, DataEventArgs<ObserverState> e)
		{
			Log.Info(
				"[OrderCollectionProvider.currentTradingDayChangesObserverOnStateChanged] " +
				"Current trading day change observer state changed: {0}.", e.Data);

			// Currently, there is no way to receive current trading day change.
			// If observer state is changed to a pending state, it means that current trading day for one
			// of the accounts is about to change. In this case order collection will not be updated until
			// current trading day changed successfully.
			if (e.Data.Status == ObserverStatus.Ready)
				rerequestOrders(_requestedOrdersCount);
		}

		void currentTradingDayChangesObserverOnLastChanged(object sender, DataEventArgs<AccountId> e)
		{
			Log.Info(
				"[OrderCollectionProvider.currentTradingDayChangesObserverOnLastChanged] " +
				"Current trading day change is received for account {0}.", e.Data);

			rerequestOrders(_requestedOrdersCount);
		}

		void orderNotificationObserverOnStateChanged(object sender, DataEventArgs<ObserverState> e)
		{
			Log.Debug("[OrderCollectionProvider.orderNotificationObserverOnStateChanged] " +
				"Notification observer state changed: {0}.", e.Data);

			if (e.Data.Status == ObserverStatus.Ready)
			{
				IEnumerable<IOrderState> receivedOrders = convertOrderStates(_orderNotificationObserver.GetLast());
				merge(receivedOrders);
			}
		}

		void orderNotificationObserverOnLastChanged(object sender, DataEventArgs<IEnumerable<TypedPair<IOrderState,
					OrderStatusUpdate>>> e)
		{
			Log.Debug("[OrderCollectionProvider.orderNotificationObserverOnLastChanged] " +
				"Orders collection changed.");

			IEnumerable<IOrderState> receivedOrders = convertOrderStates(e.Data);
			merge(receivedOrders);
		}

		#endregion //Observer_eventhandlers

		void mergeOrderQueryObserverOrders()
		{
			// Called both right after subscribing and on every state change; results are taken
			// only once Ready.
			if (_orderQueryObserver.GetState().Status != ObserverStatus.Ready)
				return;

			IEnumerable<IOrderState> orders = _orderQueryObserver.GetLast();

			if (_areAllOrdersRequested)
				AreAllOrdersReceived = true;
			else
			{
				// The query asked for End - Start + 1 orders; receiving fewer means the server has
				// no more, so paging stops. Example: range 0..9 asks for 10; 7 returned marks all
				// orders received.
				Int32 requestedCount = _currentRequestedRange.End - _currentRequestedRange.Start + 1;
				AreAllOrdersReceived = requestedCount > orders.Count();
				// Next page starts after this range; removals in updateOrdersCollection move this
				// index back so paging stays aligned with server positions.
				_lastOrderRequestedIndex = _currentRequestedRange.End;
				_currentRequestedRange = null;
			}

			// The observer is released before merging so that RequestOrders, called next, sees no
			// query in progress and can start the following page.
			releaseOrderQueryObserver();
			merge(orders);
			if (!_areAllOrdersRequested)
				RequestOrders(_requestedOrdersCount);
			// Reset after the chained call, which returns at once because AreAllOrdersReceived was
			// set for a full load.
			_areAllOrdersRequested = false;
		}

		void merge(IEnumerable<IOrderState> newOrders)
		{
			// Subscribers are notified once per batch, only when at least one order was added,
			// replaced or removed.
			Boolean needNotify = false;
			foreach (IOrderState orderState in newOrders)
				needNotify |= updateOrdersCollection(orderState);

			if (needNotify)
				OrderCollectionChanged.SafeInvoke(this, new DataEventArgs<IEnumerable<IOrderState>>(_orders.Values));
		}

		/// <summary>
		/// Method updates order in orders collection.
		/// If new order state is more recent than order state already present in collection, these states will be merged.
		/// </summary>
		Boolean updateOrdersCollection(IOrderState newOrderState)
		{
			try
			{
				Log.Debug("[OrderCollectionProvider.updateOrdersCollection] " +
					"New order state received: {0}.", newOrderState);

				IOrderState orderState;
				// Orders are keyed by gateway account and client id, so repeated states of one
				// order replace each other.
				var orderUniqueId = new UniqueOrderId(newOrderState.AccountId.GatewayAccountId,
				newOrderState.PlacedOrder.ClientId);
				Boolean orderMatchFilter = doesOrderMatchFilter(newOrderState);

				if (_orders.TryGetValue(orderUniqueId, out orderState))
				{
					// The copy is done before the recency check so the merged state carries
					// modification data whichever state wins.
					if (newOrderState.Status == OrderStatus.Filled)
					{
						// GW server can send order state with empty modification data for a modified order.
						// It can be caused by race conditions.
						// In this case we copy modification data from the previous state.
						if (newOrderState.ModificationData == null && orderState.ModificationData != null)
							_ordPosTrkUtility.CopyModificationData(orderState, newOrderState);
					}

					// Update only if new state is more recent than the one already in collection
					if (_ordPosTrkUtility.IsOrderMostRecent(newOrderState, orderState))
					{
						if (orderMatchFilter)
							_orders[orderUniqueId] = newOrderState;
						else
						{
							_orders.Remove(orderUniqueId);
							// An order leaving the filter shrinks the server's matching list by
							// one, so the next page must start one index earlier or an order would
							// be skipped.
							if (!AreAllOrdersReceived && _lastOrderRequestedIndex >= 0)
								_lastOrderRequestedIndex--;
						}
						return true;
					}
				}
				// Add only if the filter matches
				else if (orderMatchFilter)
				{
					_orders.Add(orderUniqueId, newOrderState);
					return true;
				}
				return false;
			}
			catch (OrdPosTrkException exception)
			{
				Log.Error(exception, "[OrderCollectionProvider.updateOrdersCollection] " +
					"Error during merge order. OrderState {0}.", newOrderState);
				// A failing order is logged and skipped so the rest of the batch is still merged.
				return false;
			}
		}

		Boolean doesOrderMatchFilter(IOrderState orderState)
		{
			if (!_ordPosTrkUtility.DoesOrderMatchFilter(_ordPosTrkAdapter.AccountProvider,
				_ordPosTrkAdapter.AstiEnablementsProvider, orderState, _orderFilterData))
			{
				return false;
			}

			// For show only parent order and exclude all child orders, until specific ParentOrderId passed
			if (String.IsNullOrEmpty(_orderFilterData.ParentOrderId) &&
				!String.IsNullOrEmpty(orderState.ParentGatewayOrderId))
			{
				return false;
			}

			// Exclude denied (rejected) child order from the list only if there are no fills (rejects new order reason)
			// Don't filter rejected routing child order to show reject reason
			if (!String.IsNullOrEmpty(orderState.ParentGatewayOrderId) &&
				orderState.Status == OrderStatus.Denied && orderState.FillCount == 0)
			{
				return false;
			}

			// Filter Synthetic parent order and synthetic leg orders from regular order collection
			// because synthetic parent and synthetic leg orders in whole represent a synthetic strategy order
			if (_ordPosTrkUtility.IsUdsOrder(orderState) || _ordPosTrkUtility.IsSyntheticStrategyOrder(orderState) ||
				_ordPosTrkUtility.IsSyntheticStrategyLegOrder(orderState))
			{
				return false;
			}

			return true;
		}

		static IEnumerable<IOrderState> convertOrderStates(IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>> orderStates)
		{
			var convertedOrderStates = new List<IOrderState>();
			// Only the order state is kept; the status update paired with it is dropped.
			foreach (var orderState in orderStates)
				convertedOrderStates.Add(orderState.First);
			return convertedOrderStates;
		}

		void releaseOrderQueryObserver()
		{
			if (_orderQueryObserver != null)
			{
				_orderQueryObserver.StateChanged -= orderQueryObserverOnStateChanged;
				_orderQueryObserver.Release();
				_orderQueryObserver = null;
			}
		}

		void releaseOrderNotificationObserver()
		{
			if (_orderNotificationObserver != null)
			{
				_orderNotificationObserver.LastChanged -= orderNotificationObserverOnLastChanged;
				_orderNotificationObserver.StateChanged -= orderNotificationObserverOnStateChanged;
				_orderNotificationObserver.Release();
				_orderNotificationObserver = null;
			}
		}

		void releaseCurrentTradingDayChangesObserver()
		{
			if (_currentTradingDayChangesObserver != null)
			{
				_currentTradingDayChangesObserver.LastChanged -= currentTradingDayChangesObserverOnLastChanged;
				_currentTradingDayChangesObserver.StateChanged -= currentTradingDayChangesObserverOnStateChanged;
				_currentTradingDayChangesObserver.Release();
				_currentTradingDayChangesObserver = null;
			}
		}

		#endregion
	}
}
