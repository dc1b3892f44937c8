/*
 * Keeps a single order's state current by combining a live-update notification observer with a
 * transactions query observer. Create builds the instance and calls run. run subscribes to both
 * sources, merges the latest order from each source that is Active, and computes the aggregate
 * status. Later events repeat that merge and recompute. StateChanged fires only when the aggregate
 * status changes, and LastChanged publishes the merged order only while that status is Active.
 * Release unsubscribes and releases both sources, and run calls it itself when subscribing fails.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using System;

namespace QUAREVIA.Market.Service.TradingComponents.OrderProvider
{
	using QUAREVIA.Framework.Domain.DataContract.Observers;

	internal sealed class OrderDetailsObserver : IObserver<IOrderState>, IReleasable
	{
		public event DataEventHandler<ObserverState> StateChanged;
		public event DataEventHandler<IOrderState> LastChanged;
		/// <summary>
		/// Null arguments come out as an InvalidOperationException wrapping the
		/// ArgumentNullException. An OrdPosTrkException thrown while subscribing is also rethrown
		/// as InvalidOperationException, after the sources are released.
		/// </summary>
		public static OrderDetailsObserver Create(IOrderState orderState, IOrderNotificationProvider orderNotificationProvider, IOrderQueryProvider orderQueryProvider, IOrdPosTrkUtility ordPosTrkUtility)
		{
			try
			{
				var orderDetailsObserver = new OrderDetailsObserver(orderState, orderNotificationProvider, orderQueryProvider, ordPosTrkUtility);
				orderDetailsObserver.run();
				return orderDetailsObserver;
			}
			catch (ArgumentNullException e)
			{
				Log.Error(e, "[OrderDetailsObserver.Create] Failed.");
				throw new InvalidOperationException("[OrderDetailsObserver.Create] Failed.", e);
			}
		}

		/// <summary>
		/// The disconnect helpers null their fields, so a second call skips both and only logs.
		/// </summary>
		public void Release()
		{
			disconnectOrderNotificationObserver();
			disconnectOrderTransactionsQueryObserver();
			Log.Info("[OrderDetailsObserver.Release] Observer released.");
		}
		public ObserverState GetState()
		{
			return _state;
		}
		public IOrderState GetLast()
		{
			return _order;
		}
		private OrderDetailsObserver(IOrderState orderState, IOrderNotificationProvider orderNotificationProvider, IOrderQueryProvider orderQueryProvider, IOrdPosTrkUtility ordPosTrkUtility)
		{
			_orderNotificationProvider = QUAREVIAUtils.EnsureArgumentNotNull(orderNotificationProvider, "orderNotificationProvider");
			_orderQueryProvider = QUAREVIAUtils.EnsureArgumentNotNull(orderQueryProvider, "orderQueryProvider");
			_ordPosTrkUtility = QUAREVIAUtils.EnsureArgumentNotNull(ordPosTrkUtility, "ordPosTrkUtility");
			_order = QUAREVIAUtils.EnsureArgumentNotNull(orderState, "orderState");
			// The status starts as Unavialbe, so the first calculateStateAndNotify in run raises
			// StateChanged only if the computed aggregate differs from it.
			_state = new ObserverState(ObserverStatus.Unavialbe, "Data is not requested");
		}
		private void run()
		{
			try
			{
				connectOrderNotificationObserver();
				// If this call throws, the notification observer is already connected, and the
				// Release in the catch block detaches it.
				connectOrderTransactionsQueryObserver();
				// Each merge takes data only from a source whose own status is Active; inactive
				// sources contribute nothing yet.
				merge(_orderTransactionsQueryObserver);
				merge(_orderNotificationObserver);
				calculateStateAndNotify();
			}
			catch (OrdPosTrkException e)
			{
				Log.Error(e, "[OrderDetailsObserver.run] Error during subscribing for observers.");
				Release();
				throw new InvalidOperationException("[OrderDetailsObserver.run] Error during subscribing for observers.", e);
			}
		}
		private void orderTransactionsQueryObserverOnStateChanged(object sender, DataEventArgs<ObserverState> e)
		{
			onObserverStateChange(_orderTransactionsQueryObserver);
		}
		private void orderNotificationObserverOnStateChanged(object sender, DataEventArgs<ObserverState> e)
		{
			onObserverStateChange(_orderNotificationObserver);
		}
		private void orderNotificationObserverOnLastChanged(object sender, DataEventArgs<IOrderState> e)
		{
			merge(e.Data);
			// What is published is the merged _order, not e.Data, which may have been rejected or
			// only had its transactions folded in.
			if (_state.Status == ObserverStatus.Active)
			{
				EventsHelper.SafeInvoke(LastChanged, this, new DataEventArgs<IOrderState>(_order));
			}
		}
		private void onObserverStateChange(IObserver<IOrderState> observer)
		{
			merge(observer);
			// While Active, a source state change re-merges and republishes the order. The
			// aggregate status is recomputed in either case.
			if (_state.Status == ObserverStatus.Active)
			{
				EventsHelper.SafeInvoke(LastChanged, this, new DataEventArgs<IOrderState>(_order));
			}
			calculateStateAndNotify();
		}
		private void calculateStateAndNotify()
		{
			var state = calculateState();
			if (state.Status != _state.Status)
			{
				_state = state;
				EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
			}
		}
		/// <summary>
		/// This returns Unavialbe when either source is missing, for example after Release.
		/// </summary>
		private ObserverState calculateState()
		{
			if (null == _orderTransactionsQueryObserver || null == _orderNotificationObserver)
			{
				return new ObserverState(ObserverStatus.Unavialbe, "Data unavailable");
			}
			var observerStateProviders = new IObserverStateProvider[]
			{
				new ConstantObserverStateProvider(_orderNotificationObserver.GetState()),
				new ConstantObserverStateProvider(_orderTransactionsQueryObserver.GetState()),
			};
			return StateAggregator.CreateWeakAggregator().GetCompositeState(observerStateProviders);
		}
		private void merge(IObserver<IOrderState> observer)
		{
			var state = observer.GetState();
			if (state.Status == ObserverStatus.Active)
			{
				var orderState = observer.GetLast();
				merge(orderState);
			}
		}
		/// <summary>
		/// Inputs that are null or carry a different ClientId are logged and ignored. Otherwise the
		/// utility decides which state is newer. If the new state is newer, it replaces _order and
		/// the old _order becomes the stale one. If not, _order stays and the new state is the
		/// stale one. In both cases MergeTransactions receives the stale state and the kept _order.
		/// </summary>
		private void merge(IOrderState newOrderState)
		{
			if (null == newOrderState)
			{
				Log.Error("[OrderDetailsObserver.merge] newOrderState is null.");
				return;
			}
			if (newOrderState.PlacedOrder.ClientId != _order.PlacedOrder.ClientId)
			{
				Log.Error("[OrderDetailsObserver.merge] Unexpected order Id. Expected: {0}. Actualy: {1}.", _order.PlacedOrder.ClientId, newOrderState.PlacedOrder.ClientId);
				return;
			}
			var staleOrderState = newOrderState;
			if (_ordPosTrkUtility.IsOrderMostRecent(newOrderState, _order))
			{
				staleOrderState = _order;
				_order = newOrderState;
			}
			_ordPosTrkUtility.MergeTransactions(staleOrderState, _order);
		}
		private void connectOrderTransactionsQueryObserver()
		{
			// Only StateChanged is subscribed here, so query results reach _order only through
			// merge(observer) when this source's state changes.
			_orderTransactionsQueryObserver = _orderQueryProvider.RequestTransactions(_order);
			_orderTransactionsQueryObserver.StateChanged += orderTransactionsQueryObserverOnStateChanged;
		}
		private void disconnectOrderTransactionsQueryObserver()
		{
			if (null != _orderTransactionsQueryObserver)
			{
				_orderTransactionsQueryObserver.StateChanged -= orderTransactionsQueryObserverOnStateChanged;
				_orderTransactionsQueryObserver.Release();
				_orderTransactionsQueryObserver = null;
			}
		}

		private void connectOrderNotificationObserver()
		{
			_orderNotificationObserver = _orderNotificationProvider.SubscribeOnOrderUpdates(_order);
			_orderNotificationObserver.LastChanged += orderNotificationObserverOnLastChanged;
			_orderNotificationObserver.StateChanged += orderNotificationObserverOnStateChanged;
		}
		private void disconnectOrderNotificationObserver()
		{
			if (null != _orderNotificationObserver)
			{
				_orderNotificationObserver.LastChanged -= orderNotificationObserverOnLastChanged;
				_orderNotificationObserver.StateChanged -= orderNotificationObserverOnStateChanged;
				_orderNotificationObserver.Release();
				_orderNotificationObserver = null;
			}
		}
		private readonly IOrderNotificationProvider _orderNotificationProvider;
		private readonly IOrderQueryProvider _orderQueryProvider;
		private readonly IOrdPosTrkUtility _ordPosTrkUtility;
		/// <summary>
		/// Both source fields are null before the connect calls and after Release, which
		/// calculateState treats as unavailable.
		/// </summary>
		private IObserver<IOrderState> _orderNotificationObserver;
		private IObserver<IOrderState> _orderTransactionsQueryObserver;
		/// <summary>
		/// This is never null: the constructor rejects null, and merge replaces it only with a
		/// non-null state.
		/// </summary>
		private IOrderState _order;
		/// <summary>
		/// This is replaced only when the recomputed status differs, so changes in the message
		/// alone are not stored or raised.
		/// </summary>
		private ObserverState _state;
	}
}
