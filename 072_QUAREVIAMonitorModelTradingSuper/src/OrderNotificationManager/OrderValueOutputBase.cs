/*
 * Builds a cell value from one symbol's working orders and that symbol's Bid or Ask contract
 * price, and leaves the actual value building to the subclass's ProcessChangedOrders. Subscribe
 * opens a working-order observer for the order filter data, then gets the contract price
 * calculator, then wraps both in one composite state provider; it must run in this order because
 * the composite is built from the other two. Each new order snapshot, each price change and each
 * state change other than NoData sends the latest orders to ProcessChangedOrders, which stores its
 * result through the protected Value setter. A NoData state, or a call to Unsubscribe, detaches
 * all three sources and clears the output.
 */
namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderNotificationManager
{
    #region Using Directives

    using System.Collections.Generic;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.Data;
    using QUAREVIA.Framework.Domain.Data.Observers;
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    using QUAREVIA.Market.Domain.Data;
    using QUAREVIA.Market.Domain.Data.Output;
    using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
    using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
    using QUAREVIA.Monitor.Domain.Data.CellsData;
    using QUAREVIA.Monitor.Domain.Data.Identifiers;
    using QUAREVIA.Monitor.Model.Data;
    using QUAREVIA.Monitor.Model.TradingSupervisor.PriceCalculatorManager;
    using QUAREVIA.Monitor.Model.TradingSupervisorContract;
    using QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager;

    #endregion

    internal abstract class OrderValueOutputBase : ISubscribableValueOutput<WorkingOrderTradingCellData>
    {
        /// <summary>
        /// Shows the working size followed by the filled size in brackets. For example, if the
        /// formatter returns "5" and "2", FormatData produces "5[2]".
        /// </summary>
        internal const string WORKING_WITH_FILLED_ORDER_DISPLAY_FORMAT = "{0}[{1}]";
        private readonly SymbolId _symbolId;
        private readonly int _distance;
        private readonly PriceType _priceType;

        /// <summary>
        /// Not readonly because UpdateFilter replaces it at run time.
        /// </summary>
        private IOrderFilter _orderFilter;

        /// <summary>
        /// Not readonly because UpdateCalculator replaces it at run time.
        /// </summary>
        private IOrderValueCalculator<WorkingOrdersData> _orderValueCalculator;

        private readonly IPriceCalculatorManager _priceCalculatorManager;
        
        private readonly IWorkingOrderProvider _workingOrderProvider;

        /// <summary>
        /// Null until Subscribe and set back to null by unsubscribe, so a non-null value means a
        /// subscription is active.
        /// </summary>
        private IObserver<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>>> _workingOrderObserver;

		private IContractCustomPriceCalculator _contractPriceCalculator;

        private OutputData<WorkingOrderTradingCellData> _outputData;
        /// <summary>
        /// Tracks the combined state of the price calculator and the order observer. It is null
        /// whenever there is no subscription, and State then reports NotRequested.
        /// </summary>
        private CompositeObserverStateProvider _compositeObserversStateProvider;
        private readonly OrderFilterData _orderFilterData;
        private readonly IOrderSizeAndPositionFormatter _orderSizeFormatter;

        public abstract IList<IOrderState> OrderStates { get; }

        #region Constructors and destructors

        protected OrderValueOutputBase(IOrderFilter orderFilter, IOrderValueCalculator<WorkingOrdersData> orderValueCalculator, IWorkingOrderProvider workingOrderProvider, IPriceCalculatorManager priceCalculatorManager, IOrderSizeAndPositionFormatter orderSizeFormatter, OrderFilterData orderFilterData, SymbolId symbolId, int distance, PriceType priceType)
        {
            // Only the Bid and Ask sides are accepted; any other PriceType fails the Verify check.
            ExceptionUtils.Verify((priceType == PriceType.Bid) || (priceType == PriceType.Ask), "Incorrect price type: {0}", priceType);
            _orderFilter = ExceptionUtils.EnsureArgumentNotNull(orderFilter, "orderFilter");
            _orderValueCalculator = ExceptionUtils.EnsureArgumentNotNull(orderValueCalculator, "orderValueCalculator");
            _workingOrderProvider = ExceptionUtils.EnsureArgumentNotNull(workingOrderProvider, "workingOrderProvider");
            _priceCalculatorManager = ExceptionUtils.EnsureArgumentNotNull(priceCalculatorManager, "priceCalculatorManager");
            _orderSizeFormatter = ExceptionUtils.EnsureArgumentNotNull(orderSizeFormatter, "orderSizeFormatter");
            _orderFilterData = ExceptionUtils.EnsureArgumentNotNull(orderFilterData, "orderFilterData");
            _symbolId = ExceptionUtils.EnsureArgumentNotNull(symbolId, "symbolId");
            // Distance is stored without any range check and is only exposed to subclasses.
            _distance = distance;
            _priceType = priceType;
        }

        #endregion Constructors and destructors

        #region Properties

        public IOrderState NewestOrder { get; protected set; }

        #endregion Properties

        #region Public methods and operators

        /// <summary>
        /// Swaps the filter only when it differs by Equals. Unlike UpdateCalculator, this method
        /// does not reprocess the last order snapshot.
        /// </summary>
        public void UpdateFilter(IOrderFilter newFilter)
        {
            ExceptionUtils.VerifyArgumentNotNull(newFilter, "newFilter");

            // An equal filter returns early, so the existing instance and the log line are left
            // unchanged.
            if (newFilter.Equals(_orderFilter))
            {
                return;
            }
            
            _orderFilter = newFilter;
            Log.Debug("[OrderValueOutput.UpdateFilter] New filter set: {0}.", _orderFilter.GetType().Name);
        }

        public void UpdateCalculator(IOrderValueCalculator<WorkingOrdersData> newCalculator)
        {
            ExceptionUtils.VerifyArgumentNotNull(newCalculator, "newCalculator");

            if (newCalculator.Equals(_orderValueCalculator))
            {
                return;
            }

            _orderValueCalculator = newCalculator;

            Log.Debug("[OrderValueOutput.UpdateCalculator] New calculator set: {0}.", newCalculator.GetType().Name);
            // Recomputes at once only while subscribed. Before Subscribe, the new calculator is
            // first used by the ProcessChangedOrders call that Subscribe makes.
            if (_workingOrderObserver != null)
            {
                ProcessChangedOrders(_workingOrderObserver.GetLast());
            }
        }

        #endregion Public methods and operators

        #region Methods

        protected abstract void ProcessChangedOrders(IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>> rawOrders);    

        #endregion Methods

        #region Implementation of ISubscribableValueOutput<out TValue>

        object ISubscribableValueOutput.Value
        {
            get
            {
                return Value;
            }
        }

        public OutputData<WorkingOrderTradingCellData> Value
        {
            get
            {
                return _outputData;
            }

            protected set
            {
                _outputData = value;
            }
        }

        public ValueRequestState State
        {
            get
            {
                // Null both before the first Subscribe and after a teardown.
                if (_compositeObserversStateProvider == null)
                {
                    return ValueRequestState.NotRequested;
                }

                // The strong aggregator folds the price calculator's state and the order
                // observer's state into one status, which is then converted to a
                // ValueRequestState.
                return _compositeObserversStateProvider.GetState().Status.Convert();
            }
        }

        public void Subscribe()
        {
            try
            {
                Log.Info(
                    "[OrderValueOutput.Subscribe] orderFilterData: {0}, symbolId: {1}, distance: {2}, priceType: {3}, orderFilter: {4}, orderValueCalculator: {5}.",
                    _orderFilterData, 
                    _symbolId, 
                    _distance, 
                    _priceType,
                    _orderFilter.GetType().Name,
                    _orderValueCalculator.GetType().Name);

                // Reuses an existing observer, so a repeated Subscribe neither opens a second
                // observer nor attaches the handler twice.
                if (_workingOrderObserver == null)
                {
                    _workingOrderObserver = _workingOrderProvider.Subscribe(_orderFilterData);
                    _workingOrderObserver.LastChanged += workingOrderObserverOnLastChanged;
                }

                // The price calculator must exist before the composite provider is built, because
                // the composite takes it as one of its two members.
                subscribeContractPriceCalculator();
                subscribeCompositeObserverStateProvider();
                // Pushes the current snapshot right away, so Value is filled without waiting for
                // the first change event.
                ProcessChangedOrders(_workingOrderObserver.GetLast());
            }
            catch (OrdPosTrkException e)
            {
                // This and the next two handlers wrap OrdPosTrkException,
                // InvalidOperationException and ArgumentNullException in a logged exception that
                // names the symbol, then throw it. Other exception types pass through unchanged.
                throw ExceptionUtils.CreateAndLog(e, "OrderValueOutput", "Subscribe", "Exception during subscription on orders data. Symbol: {0}.", _orderFilterData.Symbol);
            }
            catch (System.InvalidOperationException ex)
            {
                throw ExceptionUtils.CreateAndLog(ex, "OrderValueOutput", "Subscribe", "Invalid operation exception during subscription on orders data. Symbol: {0}.", _orderFilterData.Symbol);
            }
            catch (System.ArgumentNullException ex)
            {
                throw ExceptionUtils.CreateAndLog(ex, "OrderValueOutput", "Subscribe", "Argument not null exception during subscription on orders data. Symbol: {0}.", _orderFilterData.Symbol);
            }
        }

        public void Unsubscribe()
        {
            // unsubscribe does not clear the filter or the calculator, so the log below can still
            // read their type names.
            unsubscribe();
            Log.Debug(
                    "[OrderValueOutput.Unsubscribe] orderFilterData: {0}, symbolId: {1}, distance: {2}, priceType: {3}, orderFilter: {4}, orderValueCalculator: {5}.",
                    _orderFilterData,
                    _symbolId,
                    _distance,
                    _priceType,
                    _orderFilter.GetType().Name,
                    _orderValueCalculator.GetType().Name);
        }
        #endregion

        #region Protected Properties

        protected SymbolId SymbolId
        {
            get
            {
                return _symbolId;
            }
        }

        protected IContractCustomPriceCalculator ContractPriceCalculator
        {
            get
            {
                return _contractPriceCalculator;
            }
        }

        protected IOrderFilter OrderFilter
        {
            get
            {
                return _orderFilter;
            }
        }

        protected IOrderValueCalculator<WorkingOrdersData> OrderValueCalculator
        {
            get
            {
                return _orderValueCalculator;
            }
        }

        protected int Distance
        {
            get
            {
                return _distance;
            }
        }

        protected PriceType PriceType
        {
            get
            {
                return _priceType;
            }
        }

        #endregion Protected Properties

        /// <summary>
        /// Keeps each order and drops its status update, in the same sequence as the input. Empty
        /// input gives an empty list.
        /// </summary>
        protected static IEnumerable<IOrderState> ConvertOrders(IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>> rawOrders)
        {
            var result = new List<IOrderState>();
            foreach (TypedPair<IOrderState, OrderStatusUpdate?> order in rawOrders)
            {
                result.Add(order.First);
            }

            return result;
        }

        #region Protected Methods
        
        /// <summary>
        /// Returns an empty string when OrdersCount is zero or negative, so the formatter is never
        /// called for an empty cell.
        /// </summary>
        protected string FormatData(WorkingOrdersData workingOrdersData)
        {
            if (workingOrdersData.OrdersCount <= 0)
            {
                return string.Empty;
            }
            
            var orderSizeFormatted = _orderSizeFormatter.FormatOrderSize(_symbolId, workingOrdersData.OrderSize);

            // The bracketed fill size appears only for WorkingWithFilledOrdersData with a positive
            // fill. A zero fill, or plain WorkingOrdersData, shows just the working size.
            if (workingOrdersData is WorkingWithFilledOrdersData orderData && orderData.OrderFillSize > 0m)
            {
                var fillSizeFormatted = _orderSizeFormatter.FormatOrderSize(_symbolId, orderData.OrderFillSize);
                return string.Format(WORKING_WITH_FILLED_ORDER_DISPLAY_FORMAT, orderSizeFormatted, fillSizeFormatted);
            }
            else
            {
                return orderSizeFormatted;
            }
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Tears down in this order: the state provider, then the order observer, then the price
        /// calculator. The provider and the observer are released. The price calculator is only
        /// detached and dropped, with no Release call. Clearing _outputData makes Value return null
        /// afterwards.
        /// </summary>
        private void unsubscribe()
        {
            if (_compositeObserversStateProvider != null)
            {
                _compositeObserversStateProvider.StateChanged -= new DataEventHandler<ObserverState>(onObserversStateProviderStateChanged);
                _compositeObserversStateProvider.Release();
                _compositeObserversStateProvider = null;
            }

            if (_workingOrderObserver != null)
            {
                _workingOrderObserver.LastChanged -= workingOrderObserverOnLastChanged;
                _workingOrderObserver.Release();
                _workingOrderObserver = null;
            }

            if (_contractPriceCalculator != null)
            {
                _contractPriceCalculator.PriceChanged -= onSymbolPriceCalculatorPriceChanged;
                _contractPriceCalculator = null;
            }

            _outputData = null;
        }

        private void onObserversStateProviderStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            // NoData from either member tears down the whole subscription, and State then reports
            // NotRequested until Subscribe is called again.
            if (e.Data.Status == ObserverStatus.NoData)
            {
                Log.Debug("[OrderValueOutput.onObserversStateProviderStateChanged] One of observers has no data.");
                unsubscribe();
            }
            else
            {
                // Any status other than NoData recomputes from the last order snapshot.
                ProcessChangedOrders(_workingOrderObserver.GetLast());
            }
        }

        /// <summary>
        /// A price change leaves the orders as they are but still recomputes, so that subclasses
        /// can take the new contract price into account.
        /// </summary>
        private void onSymbolPriceCalculatorPriceChanged(object sender, System.EventArgs e)
        {
            ProcessChangedOrders(_workingOrderObserver.GetLast());
        }

        /// <summary>
        /// Uses the snapshot carried by the event, not GetLast.
        /// </summary>
        private void workingOrderObserverOnLastChanged(object sender, DataEventArgs<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>>> e)
        {
            ProcessChangedOrders(e.Data);
        }

        private void subscribeContractPriceCalculator()
        {
            if (_contractPriceCalculator == null)
            {
				// The calculator is chosen by symbol and by the Bid/Ask side that the constructor
				// checked.
				_contractPriceCalculator = _priceCalculatorManager.GetContractPriceCalculator(_symbolId, _priceType);
                _contractPriceCalculator.PriceChanged += onSymbolPriceCalculatorPriceChanged;
            }
        }

        private void subscribeCompositeObserverStateProvider()
        {
            if (_compositeObserversStateProvider == null)
            {
                // These two members are the only inputs to the combined state: the contract price
                // calculator and the working-order observer wrapped as a state provider.
                var observers = new List<IObserverStateProvider>
                {
                    _contractPriceCalculator,
                    new ObserverStateProvider<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>>>(_workingOrderObserver, "OrderValueOutput._orderObserver"),
                };

                _compositeObserversStateProvider = CompositeObserverStateProvider.Create(observers, StateAggregator.CreateStrongAggregator());
                _compositeObserversStateProvider.StateChanged += onObserversStateProviderStateChanged;
            }
        }
        #endregion Private Methods
    }
}
