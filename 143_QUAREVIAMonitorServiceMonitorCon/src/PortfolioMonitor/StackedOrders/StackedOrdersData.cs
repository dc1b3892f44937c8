/*
 * Keeps a filtered list of working orders for one side, Ask or Bid, at a fixed price, and rebuilds
 * it as orders and market data change. Subscribe opens a working-order observer and a market data
 * observer for the filter's symbol and wraps both in a composite state provider. Until that
 * provider reports HasValue, processChangedOrders leaves the list untouched. Each order, market
 * data or state change re-runs the order filter with the latest bid and ask, replaces the list
 * contents and raises ListChanged. Unsubscribe, or a Removed state, releases everything, after
 * which Subscribe may run again.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.StackedOrders
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.Data;
    using QUAREVIA.Framework.Domain.Data.Observers;
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    using QUAREVIA.Market.Domain.Data;
    using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
    using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
    using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
    using QUAREVIA.Monitor.Model.TradingSupervisor;
    using QUAREVIA.Monitor.Model.TradingSupervisorContract;
    using QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager;

    /// <summary>
    /// The list of stacked orders.
    /// </summary>
    internal sealed class StackedOrdersData
    {
        /// <summary>
        /// Only Ask or Bid; the constructor rejects any other value.
        /// </summary>
        private readonly PriceType _priceType;
        private readonly IContractCustomPriceCalculator _priceCalculator;
        private readonly IOrderFilter _orderFilter;
        /// <summary>
        /// Starts as a copy of the orders given to the constructor and is refilled whole on each
        /// processed update.
        /// </summary>
        private readonly List<IOrderState> _list;

        /// <summary>
        /// Delivers working orders paired with an optional status update; only the order half of
        /// each pair is used.
        /// </summary>
        private QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>>> _workingOrderObserver;
        private QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<MarketData> _marketDataObserver;
        /// <summary>
        /// Non-null only while subscribed: Subscribe uses it to detect a repeated call, and State
        /// reports Waiting while it is null.
        /// </summary>
        private CompositeObserverStateProvider _compositeObserversStateProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="StackedOrdersData"/> class.
        /// </summary>
        /// <param name="orderFilter">Used to filter orders.</param>
        /// <param name="priceCalculator">Used to calculate price for working order.</param>
        /// <param name="priceType">Type of the price.</param>
        /// <param name="currentPrice">Current Price.</param>
        /// <param name="orders">All the orders for this position.</param>
        internal StackedOrdersData(
            IOrderFilter orderFilter,
            IContractCustomPriceCalculator priceCalculator,
            PriceType priceType,
            PriceKey currentPrice,
            IEnumerable<IOrderState> orders)
        {
            QUAREVIAUtils.VerifyArgument(
                priceType == PriceType.Ask || priceType == PriceType.Bid,
                "Incorrect price type: {0}",
                priceType);

            _orderFilter = orderFilter.EnsureArgumentNotNull("orderFilter");
            _priceCalculator = priceCalculator.EnsureArgumentNotNull("priceCalculator");
            Price = currentPrice;
            _priceType = priceType;
            _list = new List<IOrderState>(orders);
        }

        /// <summary>
        /// Fires when list is changed.
        /// </summary>
        public event EventHandler ListChanged;

        /// <summary>
        /// Gets price type.
        /// </summary>
        public PriceType PriceType
        {
            [DebuggerStepThrough]get { return _priceType; }
        }

        /// <summary>
        /// Gets price key.
        /// </summary>
        public PriceKey Price { get; private set; }

        /// <summary>
        /// Gets the list of orders.
        /// </summary>
        public ReadOnlyCollection<IOrderState> List
        {
            [DebuggerStepThrough]
            get
            {
                // AsReadOnly wraps the live list without copying, so a caller holding the returned
                // collection sees its contents change after later updates.
                return _list.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets price of <paramref name="orderState"/>.
        /// </summary>
        /// <param name="orderState">Used to determine.</param>
        /// <returns>Gets price of <paramref name="orderState"/>.</returns>
        public double GetOrderPrice(IOrderState orderState)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(orderState, "orderState");
            return getOrderPrice(orderState);
        }

        /// <summary>
        /// Subscribes for order and market data changes.
        /// </summary>
        /// <param name="workingOrderProvider">Used to subscribe for order changes.</param>
        /// <param name="marketDataProvider">Used to subscribe for market data changes.</param>
        /// <param name="orderFilterData">Filter data to determine orders to publish.</param>
        public void Subscribe(IWorkingOrderProvider workingOrderProvider, IMarketDataProvider marketDataProvider, OrderFilterData orderFilterData)
        {
            // A repeated Subscribe is ignored rather than replacing the observers; unsubscribe
            // nulls this field, so subscribing again afterwards is allowed.
            if (_compositeObserversStateProvider != null)
            {
                Log.Warn("[StackedOrdersData.Subscribe] Data already subscribed to notifications. Subscription ignored.");
                return;
            }

            QUAREVIAUtils.VerifyArgumentNotNull(workingOrderProvider, "workingOrderProvider");
            QUAREVIAUtils.VerifyArgumentNotNull(marketDataProvider, "marketDataProvider");
            QUAREVIAUtils.VerifyArgumentNotNull(orderFilterData, "orderFilterData");

            Log.Debug("[StackedOrdersData.Subscribe] Started.");
            // Observers are created only when absent, and unsubscribe nulls both, so each
            // Subscribe after an Unsubscribe opens fresh ones.
            if (_workingOrderObserver == null)
            {
                _workingOrderObserver = workingOrderProvider.Subscribe(orderFilterData);
                _workingOrderObserver.LastChanged += workingOrderObserverOnLastChanged;
            }
            if (_marketDataObserver == null)
            {
                _marketDataObserver = marketDataProvider.Subscribe(orderFilterData.Symbol);
                _marketDataObserver.LastChanged += onMarketDataObserverLastChanged;
            }

            // The composite provider wraps both observers, so it is built only after they exist.
            // The immediate processing fills the list only if the provider already reports
            // HasValue; otherwise a later StateChanged event re-runs it.
            _compositeObserversStateProvider = createCompositeStateProvider();
            processChangedOrders(_workingOrderObserver.GetLast());
            Log.Debug("[StackedOrdersData.Subscribe] Finished.");
        }

        /// <summary>
        /// Unsubscribes from data notifications.
        /// </summary>
        public void Unsubscribe()
        {
            Log.Debug("[StackedOrdersData.Unsubscribe] Started.");
            
            unsubscribe();
            
            Log.Debug("[StackedOrdersData.Unsubscribe] Finished.");
        }

        /// <summary>
        /// Gets the data value state.
        /// </summary>
        public ValueRequestState State
        {
            get
            {
                // Before Subscribe or after Unsubscribe the state is Waiting; otherwise it is the
                // aggregated status of both observers converted to a ValueRequestState.
                return
                    _compositeObserversStateProvider == null
                    ? ValueRequestState.Waiting
                    : _compositeObserversStateProvider.GetState().Status.Convert();
            }
        }

        private void processChangedOrders(IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>> rawOrders)
        {
            // Guards every handler path, so the list keeps its last contents while the state is
            // anything but HasValue or after unsubscribing.
            if (State != ValueRequestState.HasValue)
            {
                return;
            }

            if (rawOrders == null)
            {
                return;
            }
            IEnumerable<IOrderState> orders = prepareOrders(rawOrders);

            MarketData marketData = _marketDataObserver.GetLast();
            double? bidPrice = marketData.BidPrice;
            double? askPrice = marketData.AskPrice;

            // The filter receives the orders, price calculator, this level's price value, the
            // side, and the current bid and ask. ListChanged fires on every processed update, even
            // when the filtered orders are the same as before.
            _list.Clear();
            _orderFilter.SetParameters(orders, _priceCalculator, Price.PriceValue, _priceType, bidPrice, askPrice);
            _list.AddRange(_orderFilter.Filter().FilteredOrders);
            ListChanged.InvokeEventHandler(this, EventArgs.Empty);
        }

        private static IEnumerable<IOrderState> prepareOrders(IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>> rawOrders)
        {
            List<IOrderState> orders = new List<IOrderState>();
            // Keeps the delivered order of the pairs and drops each status update.
            foreach (TypedPair<IOrderState, OrderStatusUpdate?> rawOrder in rawOrders)
            {
                orders.Add(rawOrder.First);
            }
            return orders;
        }

        private void onObserversStateProviderStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            // Removed from the composite provider ends the whole subscription; any other state
            // change re-runs processing, which itself waits for HasValue.
            if (e.Data.Status == ObserverStatus.Removed)
            {
                Log.Debug("[StackedOrdersData.onObserversStateProviderStateChanged] One of observers has no data.");
                unsubscribe();
                return;
            }
            processChangedOrders(_workingOrderObserver.GetLast());
        }

        private void onMarketDataObserverLastChanged(object sender, DataEventArgs<MarketData> e)
        {
            // A market data change re-filters the latest orders against the new bid and ask.
            processChangedOrders(_workingOrderObserver.GetLast());
        }

        private void workingOrderObserverOnLastChanged(object sender, DataEventArgs<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>>> e)
        {
            processChangedOrders(e.Data);
        }

        /// <summary>
        /// The provider's StateChanged is routed to onObserversStateProviderStateChanged, so state
        /// changes of either observer drive reprocessing or teardown.
        /// </summary>
        private CompositeObserverStateProvider createCompositeStateProvider()
        {
            CompositeObserverStateProvider provider = CompositeObserverStateProvider.Create(
                new List<IObserverStateProvider>
                {
                    new ObserverStateProvider<MarketData>(_marketDataObserver, "StackedOrdersList._marketDataObserver"),
                    new ObserverStateProvider<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>>>(_workingOrderObserver, "StackedOrdersList._orderObserver"),
                },
                StateAggregator.CreateStrongAggregator());
            provider.StateChanged += onObserversStateProviderStateChanged;
            return provider;
        }

        private void releaseCompositeStateProvider()
        {
            if (_compositeObserversStateProvider != null)
            {
                _compositeObserversStateProvider.StateChanged -= onObserversStateProviderStateChanged;
                _compositeObserversStateProvider.Release();
                _compositeObserversStateProvider = null;
            }
        }

        private void unsubscribe()
        {
            // Releasing the composite provider first detaches its StateChanged handler before the
            // observers it wraps are released.
            releaseCompositeStateProvider();

            if (_workingOrderObserver != null)
            {
                _workingOrderObserver.LastChanged -= workingOrderObserverOnLastChanged;
                _workingOrderObserver.Release();
                _workingOrderObserver = null;
            }
            if (_marketDataObserver != null)
            {
                _marketDataObserver.LastChanged -= onMarketDataObserverLastChanged;
                _marketDataObserver.Release();
                _marketDataObserver = null;
            }
        }

        private double getOrderPrice(IOrderState orderState)
        {
            // Unlike processChangedOrders, this works without a subscription: a missing observer
            // or missing market data passes null bid and ask prices to
            // OrdersUtility.GetOrderPrice.
            var marketData = _marketDataObserver == null ? null : _marketDataObserver.GetLast();
            double? bidPrice = marketData == null ? null : marketData.BidPrice;
            double? askPrice = marketData == null ? null : marketData.AskPrice;
            return OrdersUtility.GetOrderPrice(orderState, bidPrice, askPrice);
        }
    }
}
