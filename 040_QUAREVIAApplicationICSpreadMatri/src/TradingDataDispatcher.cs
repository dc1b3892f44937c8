/*
 * Collects working orders, position sizes, price scale and tick sizes for one symbol and one
 * trading account from injected low-level providers. It turns them into price formatting, price
 * stepping and order lists for its callers. Providers arrive through the InjectObject callbacks
 * registered in the constructor and must be in place before subscription starts. Subscribe,
 * SetFullSymbol and account changes all lead into the private subscribe, and unsubscribe releases
 * every observer and clears the shared list of state entries. The observers' combined state drives
 * IsDataInRequest, and each query reads an observer's last value only while that observer reports
 * Success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;
using QUAREVIA.Framework.Service.PriceFormatting;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    /// <summary>
    ///     Trading dispatcher for components which work with data from low level providers (OrdPosTrk adapter, CDP etc.).
    /// </summary>
    internal sealed class TradingDataDispatcher : ITradingDataDispatcher,
        IReceiver<ITradingAccountProvider>, IReceiver<IWorkingOrderProvider>, IReceiver<ICdpAdapter>,
        IReceiver<ITickSizeProvider>, IReceiver<IPriceCalculatorFactory>, IReceiver<IAggregatingPositionProvider>,
        IReceiver<IOrderGraphics>, IDisposable
    {
        /// <summary>
        /// Created once in the constructor and used by formatPrice and UnformatPrice together with
        /// the current scale data.
        /// </summary>
        private readonly IPriceFormatter _priceFormatter;

        /// <summary>
        /// Passed unchanged to the aggregating position provider each time position quantities are
        /// subscribed.
        /// </summary>
        private readonly PositionTrackingType _positionTrackingType;
        /// <summary>
        /// Used in onStateProviderStateChanged to move IsDataInRequestChanged onto the thread this
        /// object belongs to.
        /// </summary>
        private readonly ISynchronizeInvoke _synchronizeInvoke;

        private ITradingAccountProvider _tradingAccountProvider;
        private IWorkingOrderProvider _workingOrderProvider;
        private IAggregatingPositionProvider _aggregatingPositionProvider;
        private ICdpAdapter _cdpAdapter;
        private ITickSizeProvider _tickSizeProvider;

        /// <summary>
        /// Rebuilt from _stateObserverProviders on every subscribe and set to null by unsubscribe,
        /// so IsDataInRequest reads false while nothing is subscribed.
        /// </summary>
        private CompositeObserverStateProvider _stateProvider;
        /// <summary>
        /// Each subscribeOn method adds one entry per observer it creates; unsubscribe clears the
        /// list so the next composite is built only from fresh observers.
        /// </summary>
        private readonly List<IObserverStateProvider> _stateObserverProviders;
        
        private IOrderGraphics _orderGraphics;

        /// <summary>
        /// Stays empty until SetFullSymbol is called, and an empty symbol keeps subscribe from
        /// creating any observer.
        /// </summary>
        private string _fullSymbol = string.Empty;
        /// <summary>
        /// Records that Subscribe was called, whether or not observers could be created yet;
        /// Unsubscribe and Dispose clear it.
        /// </summary>
        private bool _subscriptionRequested;
        private IObserver<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>>> _workingOrderObserver;
        private IObserver<CompositePositionQuantityData> _positionQuantityDataObserver;
        private IObserver<ScaleData> _scaleDataObserver;
        private IObserver<IEnumerable<TickSizeData>> _tickSizeDataObserver;
        /// <summary>
        /// Built by the injected factory and reused; updatePriceCalculator reloads its tick sizes
        /// and origin price before each use.
        /// </summary>
        private IPriceCalculator _priceCalculator;
        /// <summary>
        /// Set at the end of Dispose; public methods check it first, log an error and return an
        /// empty result.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Registers this instance as receiver for seven provider types; the injector hands each
        /// one over through the matching InjectObject method.
        /// </summary>
        public TradingDataDispatcher(IInjector injector, PositionTrackingType positionTrackingType, ISynchronizeInvoke synchronizeInvoke)
        {
            _disposed = false;
            _positionTrackingType = positionTrackingType;
            _priceFormatter = new PriceFormatter();
            _stateObserverProviders = new List<IObserverStateProvider>();
            _synchronizeInvoke = synchronizeInvoke;
            
            injector.RegisterReceiver<ITradingAccountProvider>(this);
            injector.RegisterReceiver<IWorkingOrderProvider>(this);
            injector.RegisterReceiver<ICdpAdapter>(this);
            injector.RegisterReceiver<ITickSizeProvider>(this);
            injector.RegisterReceiver<IPriceCalculatorFactory>(this);
            injector.RegisterReceiver<IAggregatingPositionProvider>(this);
            injector.RegisterReceiver<IOrderGraphics>(this);
        }

        /// <summary>
        /// Accepted without a null assertion, while subscribe, unsubscribe and both subscribeOn
        /// methods read from this provider.
        /// </summary>
        public void InjectObject(ITradingAccountProvider provider)
        {
            _tradingAccountProvider = provider;
        }

        public void InjectObject(IWorkingOrderProvider provider)
        {
            ErrorHandlingUtils.Assert(provider != null, this, "WorkingOrderProvider is null.");
            _workingOrderProvider = provider;
        }

        public void InjectObject(ICdpAdapter adapter)
        {
            ErrorHandlingUtils.Assert(adapter != null, this, "CdpAdapter is null.");
            _cdpAdapter = adapter;
        }

        public void InjectObject(ITickSizeProvider provider)
        {
            ErrorHandlingUtils.Assert(provider != null, this, "TickSizeProvider is null.");
            _tickSizeProvider = provider;
        }

        public void InjectObject(IPriceCalculatorFactory factory)
        {
            ErrorHandlingUtils.Assert(factory != null, this, "PriceCalculatorFactory is null.");
            // Only the calculator created by the factory is kept, not the factory itself, so a
            // second injection replaces the calculator.
            _priceCalculator = factory.Create();
        }

        public void InjectObject(IAggregatingPositionProvider aggregatingPositionProvider)
        {
            ErrorHandlingUtils.Assert(aggregatingPositionProvider != null, "AggregatingPositionProvider is null");
            _aggregatingPositionProvider = aggregatingPositionProvider;
        }

        /// <summary>
        /// Implemented explicitly, so it can be called only through the
        /// IReceiver&lt;IOrderGraphics&gt; interface.
        /// </summary>
        void IReceiver<IOrderGraphics>.InjectObject(IOrderGraphics orderGraphics)
        {
            ErrorHandlingUtils.Assert(orderGraphics != null, "OrderGraphics is null");
            _orderGraphics = orderGraphics;
        }

        #region ITradingDataDispatcher

        /// <inheritdoc />
        public void Subscribe()
        {
            if (_disposed)
            {
                Log.Error("[TradingDataDispatcher.Subscribe] Instance is disposed.");
                return;
            }

            // Further Subscribe calls do nothing until Unsubscribe clears the flag.
            if (_subscriptionRequested)
                return;

            _subscriptionRequested = true;
            // Without a symbol the request is only stored; a later SetFullSymbol call then creates
            // the observers.
            if (!string.IsNullOrEmpty(_fullSymbol))
                subscribe();
        }

        /// <inheritdoc />
        public void Unsubscribe()
        {
            if (_disposed)
            {
                Log.Error("[TradingDataDispatcher.Unsubscribe] Instance is disposed.");
                return;
            }

            if (!_subscriptionRequested)
                return;

            // Observers are released before the flag is cleared, which mirrors the order Dispose
            // uses.
            unsubscribe();
            _subscriptionRequested = false;
        }

        /// <inheritdoc />
        public IEnumerable<PositionQuantityData> GetPositionSizes()
        {
            if (_disposed)
            {
                Log.Error("[TradingDataDispatcher.GetPositionSizes] Instance is disposed.");
                return CompositePositionQuantityData.Empty.LegsPositionQuantityData;
            }

            // Before subscription, or while data is pending or has failed, the legs of the shared
            // empty composite are returned instead of null.
            if (_positionQuantityDataObserver == null ||
                _positionQuantityDataObserver.GetState().Status != ObserverStatus.Success)
                return CompositePositionQuantityData.Empty.LegsPositionQuantityData;

            var data = _positionQuantityDataObserver.GetLast();
            return data.LegsPositionQuantityData;
        }

        /// <inheritdoc />
        public IList<IOrderState> GetWorkingOrders(OrderSide orderSide)
        {
            if (_disposed)
            {
                Log.Error("[TradingDataDispatcher.GetWorkingOrders] Instance is disposed.");
                return new List<IOrderState>();
            }

            // A new empty list is returned when there is no observer, which happens when the
            // account is the empty account id or subscribing threw.
            if (_workingOrderObserver == null || _workingOrderObserver.GetState().Status != ObserverStatus.Success)
                return new List<IOrderState>();

            var orderInfos = _workingOrderObserver.GetLast();
            IList<IOrderState> result = new List<IOrderState>();
            // Filters the last snapshot by side and ignores the paired status update; with two buy
            // orders and one sell order in the snapshot, asking for buy returns those two in
            // snapshot order.
            foreach (var info in orderInfos)
            {
                if (info.First.Side == orderSide)
                    result.Add(info.First);
            }

            return result;
        }

        /// <inheritdoc />
        public string GetPriceAtDistanceFromCurrent(double? bestPrice, string formattedCurrentPrice,
            int priceDeltaInDistanceSteps)
        {
            // Parses the displayed price, loads the latest tick sizes and bestPrice as origin into
            // the calculator, and converts the price to a distance. It then shifts that distance
            // by the given number of steps and converts it back to a formatted price. Any step
            // that fails yields an empty string.
            if (_disposed)
            {
                Log.Error("[TradingDataDispatcher.GetPriceAtDistanceFromCurrent] Instance is disposed.");
                return string.Empty;
            }

            var doubleCurrentPrice = UnformatPrice(formattedCurrentPrice);
            if (!doubleCurrentPrice.HasValue)
                return string.Empty;
            if (!updatePriceCalculator(bestPrice))
                return string.Empty;

            var distance = _priceCalculator.GetDistance(doubleCurrentPrice.Value);
            if (!distance.HasValue)
                return string.Empty;

            // For example, if the current price maps to distance 12 and the delta is -3, the price
            // at distance 9 is looked up and formatted.
            var currentDistance = distance.Value + priceDeltaInDistanceSteps;
            var doubleCurrentLadderPrice = _priceCalculator.GetPrice(currentDistance);
            // formatPrice returns an empty string when the calculator yields no price for the
            // shifted distance.
            return formatPrice(doubleCurrentLadderPrice);
        }

        public string FormatPrice(double price)
        {
            if (_disposed)
            {
                Log.Error("[TradingDataDispatcher.FormatPrice] Instance is disposed.");
                return string.Empty;
            }

            // The private overload takes a nullable price; here it always receives a value, so
            // only the scale checks can make it return empty.
            return formatPrice(price);
        }

        /// <inheritdoc />
        public double? UnformatPrice(string formattedPrice)
        {
            if (_disposed)
            {
                Log.Error("[TradingDataDispatcher.UnformatPrice] Instance is disposed.");
                return null;
            }

            if (string.IsNullOrEmpty(formattedPrice))
            {
                Log.Error("[TradingDataDispatcher.UnformatPrice] Price is empty.");
                return null;
            }

            // Like FormatOrderSize, this and formatPrice check the scale observer for null, so they
            // return no result before subscribe has run.
            if (_scaleDataObserver == null || _scaleDataObserver.GetState().Status != ObserverStatus.Success)
                return null;

            var scaleData = _scaleDataObserver.GetLast();
            double unformattedPrice;
            // Parses with the same scale, display specification and expression class that
            // formatPrice passes to Format.
            var success = _priceFormatter.Unformat(formattedPrice, scaleData.Scale,
                scaleData.AdaptivePriceDisplaySpecification, scaleData.ExpressionInfoClass, out unformattedPrice);
            // A failed parse gives null rather than the out value.
            return success ? (double?)unformattedPrice : null;
        }

        /// <inheritdoc />
        public string FormatOrderSize(decimal orderSize, ushort maxLength)
        {
            if (_disposed)
            {
                Log.Error("[TradingDataDispatcher.FormatOrderSize] Instance is disposed.");
                return string.Empty;
            }

            // The null-conditional chain treats a missing observer or missing state the same as
            // data that is not ready, and gives an empty string.
            var data = _scaleDataObserver?.GetState()?.Status == ObserverStatus.Success
                ? _scaleDataObserver.GetLast()
                : null;
            
            if (data == null)
                return string.Empty;
            
            // Passes the scale's ExtraResolutionForHighPrecision along, so the order graphics must
            // have been injected before this is reached with data.
            return _orderGraphics.FormatOrderSize(orderSize, maxLength,
                data.ExtraResolutionForHighPrecision);
        }

        /// <inheritdoc />
        public event EventHandler<EventArgs> WorkingOrdersChanged;

        public void Dispose()
        {
            // Everything subscribed is released here; Subscribe and Unsubscribe return early once
            // disposed, so the observers are not reached through them afterwards.
            if (_subscriptionRequested)
                unsubscribe();
            else
                unsubscribeFromWorkingOrders();
            // With the flags reset and _disposed set, every public method afterwards logs and
            // returns early.
            _subscriptionRequested = false;
            _disposed = true;
        }

        #endregion

        /// <inheritdoc />
        public bool IsDataInRequest
        {
            // Reports Pending as computed by the strong aggregator over all observers created in
            // the last subscribe.
            get { return _stateProvider != null && _stateProvider.GetState().Status == ObserverStatus.Pending; }
        }

        /// <inheritdoc />
        public event EventHandler<EventArgs> IsDataInRequestChanged;

        /// <summary>
        /// Handler for full symbol update.
        /// </summary>
        /// <param name="fullSymbol">Changed updated full symbol.</param>
        public void SetFullSymbol(string fullSymbol)
        {
            // The symbol is stored before subscribing so new observers use it, and subscribe
            // returns at once if Subscribe was never requested.
            _fullSymbol = fullSymbol;
            if (_subscriptionRequested)
                unsubscribe();
            // Passing an empty symbol leaves the old observers released and creates no new ones.
            subscribe();
        }

        /// <summary>
        /// The working order filter and the position subscription capture the account at subscribe
        /// time, so an account switch rebuilds all observers.
        /// </summary>
        private void onAccountChanged(object sender, DataEventArgs<Market.Domain.Data.AccountId> e)
        {
            unsubscribe();
            subscribe();
        }

        private void subscribe()
        {
            // Subscription happens only after both a Subscribe request and a non-empty symbol have
            // arrived; whichever comes last triggers it. SetFullSymbol unsubscribes before calling
            // this on every symbol change, so observers are created for the new symbol.
            if (!_subscriptionRequested || string.IsNullOrEmpty(_fullSymbol))
                return;
            // Each of these three calls adds its entries to _stateObserverProviders before the
            // composite is created from that list, so the composite covers every observer created
            // here.
            subscribeOnWorkingOrders();
            subscribeOnScaleData();
            subscribeOnPositionQuantity();
            // Attached on each subscribe and detached at the start of unsubscribe, which keeps the
            // calls paired.
            _tradingAccountProvider.AccountChanged += onAccountChanged;
            _stateProvider =
                CompositeObserverStateProvider.Create(_stateObserverProviders,
                    StateAggregator.CreateStrongAggregator());
            _stateProvider.StateChanged += onStateProviderStateChanged;
            // Raised right after subscribing so listeners can read IsDataInRequest for the new
            // observers.
            IsDataInRequestChanged?.Invoke(this, EventArgs.Empty);
        }

        private void unsubscribe()
        {
            _tradingAccountProvider.AccountChanged -= onAccountChanged;
            unsubscribeFromWorkingOrders();
            unsubscribeFromScaleData();
            unsubscribeFromPositionQuantity();
            // The entries still wrap the released observers, so clearing them keeps them out of
            // the next composite.
            _stateObserverProviders.Clear();

            if (_stateProvider != null)
            {
                _stateProvider.StateChanged -= onStateProviderStateChanged;
                // The composite is released and set to null, so IsDataInRequest reads false until
                // the next subscribe.
                _stateProvider.Release();
                _stateProvider = null;
            }
        }

        private void onStateProviderStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            // When the call comes from another thread it is posted through BeginInvoke, and the
            // posted call then finds InvokeRequired false and raises the event on the owning
            // thread.
            if (_synchronizeInvoke.InvokeRequired)
            {
                _synchronizeInvoke.BeginInvoke(new Action(() => onStateProviderStateChanged(this, e)), null);
                return;
            }

            IsDataInRequestChanged?.Invoke(this, EventArgs.Empty);
        }

        #region progress position quantity logic

        private void subscribeOnPositionQuantity()
        {
            // Subscribes for the current symbol and the account read at this moment, with the
            // configured tracking type.
            _positionQuantityDataObserver = _aggregatingPositionProvider.Subscribe(_fullSymbol,
                _tradingAccountProvider.GetAccount(), _positionTrackingType, false, true, true);
            _stateObserverProviders.Add(new ObserverStateProvider<CompositePositionQuantityData>(_positionQuantityDataObserver, string.Empty));
        }

        private void unsubscribeFromPositionQuantity()
        {
            releaseObserver(ref _positionQuantityDataObserver);
        }

        /// <summary>
        /// Takes the field by ref so the field itself is cleared; a second call on the same field
        /// does nothing because it is already null.
        /// </summary>
        private void releaseObserver<T>(ref IObserver<T> observer)
        {
            if (observer != null)
            {
                observer.Release();
                observer = null;
            }
        }

        #endregion progress position quantity logic

        #region progress working orders.

        private void subscribeOnWorkingOrders()
        {
            try
            {
                var account = _tradingAccountProvider.GetAccount();
                // Skips creation when an observer already exists or no account is selected, in
                // which case GetWorkingOrders returns an empty list.
                if (_workingOrderObserver == null && account != AccountData.Empty.AccountId)
                {
                    // The filter covers a single account, the current symbol and working orders
                    // only.
                    var filter = new OrderFilterData(Market.Domain.Data.AccountCollection.FromAccount(account),
                        _fullSymbol, null, null, OrderStatusFilter.Working);
                    _workingOrderObserver = _workingOrderProvider.Subscribe(filter);
                    _workingOrderObserver.StateChanged += onWorkingOrderObserverStateChanged;
                    _workingOrderObserver.LastChanged += onWorkingOrderObserverLastChanged;
                    // The state entry is added only when an observer was actually created.
                    _stateObserverProviders.Add(new ObserverStateProvider<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>>>(_workingOrderObserver, string.Empty));
                }
            }
            catch (OrdPosTrkException ex)
            {
                // A failure is logged and any observer set up before the exception is released,
                // while scale and position subscription still proceed.
                Log.Error(ex, "[TradingDataDispatcher] Failed to subscribe on working orders.");
                unsubscribeFromWorkingOrders();
            }
        }

        private void unsubscribeFromWorkingOrders()
        {
            if (_workingOrderObserver != null)
            {
                _workingOrderObserver.StateChanged -= onWorkingOrderObserverStateChanged;
                _workingOrderObserver.LastChanged -= onWorkingOrderObserverLastChanged;
                _workingOrderObserver.Release();
                _workingOrderObserver = null;
            }
        }

        private void onWorkingOrderObserverLastChanged(object sender,
            DataEventArgs<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>>> e)
        {
            // Value changes and state changes both raise the same event without data, so listeners
            // read the orders again through GetWorkingOrders.
            EventsHelper.SafeInvoke(WorkingOrdersChanged, this, EventArgs.Empty);
        }

        private void onWorkingOrderObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            EventsHelper.SafeInvoke(WorkingOrdersChanged, this, EventArgs.Empty);
        }

        #endregion progress working orders.

        #region progress scale data

        /// <summary>
        /// The null checks keep repeated subscribe calls from adding duplicate observers and
        /// state entries.
        /// </summary>
        private void subscribeOnScaleData()
        {
            if (_scaleDataObserver == null)
            {
                // Uses continuous update mode, so the scale observer keeps delivering new values
                // after the first one.
                _scaleDataObserver = _cdpAdapter.ScaleProvider.Subscribe(_fullSymbol, DataUpdateMode.Continuous);
                _stateObserverProviders.Add(new ObserverStateProvider<ScaleData>(_scaleDataObserver, string.Empty));
            }

            if (_tickSizeDataObserver == null)
            {
                _tickSizeDataObserver = _tickSizeProvider.Subscribe(_fullSymbol);
                _stateObserverProviders.Add(new ObserverStateProvider<IEnumerable<TickSizeData>>(_tickSizeDataObserver, string.Empty));
            }
        }

        private void unsubscribeFromScaleData()
        {
            releaseObserver(ref _scaleDataObserver);
            releaseObserver(ref _tickSizeDataObserver);
        }

        #endregion progress scale data

        #region progress price calculator

        private bool updatePriceCalculator(double? originPrice)
        {
            // Returns false while tick size data is not yet successful, and
            // GetPriceAtDistanceFromCurrent then yields an empty string.
            if (_tickSizeDataObserver.GetState().Status != ObserverStatus.Success)
                return false;

            var tickSizesData = _tickSizeDataObserver.GetLast();
            // Tick sizes and origin are set before every use, so the calculator works from the
            // latest snapshot and the caller's best price.
            _priceCalculator.SetTickSizeData(tickSizesData);
            _priceCalculator.UpdateOriginPrice(originPrice);
            return true;
        }

        #endregion progress price calculator

        private string formatPrice(double? price)
        {
            if (!price.HasValue)
                return string.Empty;
            // Also returns an empty string before subscribe has run or while scale data is still
            // pending.
            if (_scaleDataObserver == null || _scaleDataObserver.GetState().Status != ObserverStatus.Success)
                return string.Empty;

            var scaleData = _scaleDataObserver.GetLast();
            return _priceFormatter.Format(price.Value, scaleData.Scale, scaleData.AdaptivePriceDisplaySpecification,
                scaleData.ExpressionInfoClass);
        }
    }
}
