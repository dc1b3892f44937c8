/*
 * Computes one symbol's price ladder from live feeds. It subscribes to market data and tick-size
 * observers for the symbol's launch symbol and feeds both into an IPriceCalculator. A composite of
 * the two observer states gates everything: while it is not Ok, price, distance and rounding
 * queries return null and market data is reset to empty. When the state becomes Ok, the latest
 * tick sizes and market data are pushed into the price calculator; later updates raise
 * PriceChanged only when they can affect prices. Distances are sign-adjusted by the price
 * comparator both on the way in and on the way out.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PriceCalculatorManager
{
	using QUAREVIA.Framework.Domain.DataContract.Observers;
	internal sealed class ContractPriceCalculator : IContractPriceCalculator
	{
        #region [Private fields]

        private readonly IMarketDataProvider _marketDataProvider;
        private readonly ITickSizeProvider _tickSizeProvider;
        /// <summary>
        /// Null until subscribe and again after Release; the unsubscribe helpers check this to skip
        /// work.
        /// </summary>
        private IObserver<MarketData> _marketDataObserver;
        /// <summary>
        /// Same lifecycle as the market data observer: null before subscribe and after Release.
        /// </summary>
        private IObserver<IEnumerable<TickSizeData>> _tickSizeObserver;
        /// <summary>
        /// Starts as a constant NotActive provider and becomes a composite over the two observers
        /// on subscribe. It reverts to a constant NotActive provider on Release. Every query and
        /// update checks it first.
        /// </summary>
        private CompositeObserverStateProvider _compositeObserversStateProvider;
        private readonly IPriceCalculator _priceCalculator;
        /// <summary>
        /// Last market data applied. Its best or origin price for the price type decides whether
        /// the price calculator's origin has to move.
        /// </summary>
        private MarketData _marketData;
        private readonly SymbolSpecification _symbolSpecification;
        private readonly IPriceComparator _priceComparator;
        private readonly PriceType _priceType;

        #endregion

        #region [Constructors]

        /// <summary>
        /// Validates every argument and rejects an Undefined price type and a null calculator from
        /// the factory. It leaves the instance unsubscribed, with empty market data and a constant
        /// NotActive state, so a bare instance answers every query with null.
        /// </summary>
        private ContractPriceCalculator(IPriceCalculatorFactory priceCalculatorFactory,
                                        IMarketDataProvider marketDataProvider,
                                        ITickSizeProvider tickSizeProvider,
                                        SymbolSpecification symbolSpecification,
                                        IPriceComparator priceComparator,
                                        PriceType priceType)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(priceCalculatorFactory, "priceCalculatorFactory");

            _marketDataProvider = QUAREVIAUtils.EnsureArgumentNotNull(marketDataProvider, "marketDataProvider");
            _tickSizeProvider = QUAREVIAUtils.EnsureArgumentNotNull(tickSizeProvider, "tickSizeProvider");

            _symbolSpecification = QUAREVIAUtils.EnsureArgumentNotNull(symbolSpecification, "symbolSpecification");
            _priceComparator = QUAREVIAUtils.EnsureArgumentNotNull(priceComparator, "priceComparator");
            QUAREVIAUtils.VerifyArgument(priceType != PriceType.Undefined, "Price type should not be Undefined.");
            _priceType = priceType;

            _marketData = MarketData.Empty;
            _compositeObserversStateProvider =
                CompositeObserverStateProvider.Create(
                    new IObserverStateProvider[] {new ConstantObserverStateProvider(new ObserverState(ObserverStatus.NotActive, "Not subscribed."))},
                    StateAggregator.CreateStrongAggregator());
            _priceCalculator = QUAREVIAUtils.EnsureValueNotNull(priceCalculatorFactory.Create(), "Price calculator should not be null.");
        }

        #endregion

        #region [IContractPriceCalculator]

        public MarketData MarketData => _marketData;

        /// <summary>
        /// Returns null unless the combined observer state is Ok. The caller's distance is
        /// sign-adjusted before it reaches the price calculator, so callers use one convention
        /// whichever direction the comparator reports.
        /// </summary>
        public double? GetLastPrice(int distance)
        {
            if (_compositeObserversStateProvider.GetState().Status != ObserverStatus.Ok)
            {
                return null;
            }
            return _priceCalculator.GetPrice(adaptDistance(distance));
        }

        public int? GetDistance(double price)
        {
            if (_compositeObserversStateProvider.GetState().Status != ObserverStatus.Ok)
            {
                return null;
            }
            // The calculator's distance is adjusted back by the same negation rule. Negation is
            // its own inverse, so distances round-trip consistently with GetLastPrice.
            return adaptDistance(_priceCalculator.GetDistance(price));
        }

	    public double? RoundToNearest(double price)
	    {
            if (_compositeObserversStateProvider.GetState().Status != ObserverStatus.Ok)
            {
                return null;
            }
            return _priceCalculator.RoundToNearest(price);
	    }

	    public event EventHandler<EventArgs> PriceChanged;

        public ObserverState GetState()
        {
            return _compositeObserversStateProvider.GetState();
        }

        public event DataEventHandler<ObserverState> StateChanged;

        /// <summary>
        /// Detaches the composite first, so state changes caused by releasing the observers no
        /// longer reach updateState, which reads from those observers. The stored market data is
        /// left as it was.
        /// </summary>
        public void Release()
        {
            unsubscribeCompositeObserversStateProvider();
            unsubscribeTickSizeDataObserver();
            unsubscribeMarketDataObserver();
        }

        #endregion

        #region [Internal]

        /// <summary>
        /// Subscription happens here, so a returned calculator is already listening and has
        /// computed its initial state.
        /// </summary>
        public static IContractPriceCalculator Create(IPriceCalculatorFactory priceCalculatorFactory,
                                                      IMarketDataProvider marketDataProvider,
                                                      ITickSizeProvider tickSizeProvider,
                                                      SymbolSpecification symbolSpecification,
                                                      IPriceComparator priceComparator,
                                                      PriceType priceType)
        {
            var result = new ContractPriceCalculator(priceCalculatorFactory,
                                                     marketDataProvider,
                                                     tickSizeProvider,
                                                     symbolSpecification,
                                                     priceComparator,
                                                     priceType);
            result.subscribe();
            return result;
        }

        #endregion

        #region [Private]

        #region [Public member functions]

        /// <summary>
        /// The observers must exist before the composite that wraps them is built. updateState then
        /// loads any data already available and raises StateChanged. On ArgumentException the
        /// partial subscriptions are undone before rethrowing; the unsubscribe helpers skip
        /// observers that were never created.
        /// </summary>
        private void subscribe()
        {
            try
            {
                subscribeMarketDataObserver();
                subscribeTickSizeDataObserver();
                subscribeCompositeObserversStateProvider();
                updateState();
            }
            catch (ArgumentException)
            {
                Release();
                throw;
            }
        }

        #endregion

        #region [Private member functions]

        #region Market Data Observer

        private void subscribeMarketDataObserver()
        {
            Log.Info(
                         "[ContractPriceCalculator.subscribeMarketDataObserver] Subscribe to " +
                         $"symbol {_symbolSpecification.LaunchSymbol}, price type: {_priceType}.");
            _marketDataObserver = _marketDataProvider.Subscribe(_symbolSpecification.LaunchSymbol);
            _marketDataObserver.LastChanged += onMarketDataObserverLastChanged;
        }

        private void unsubscribeMarketDataObserver()
        {
            if (_marketDataObserver == null)
            {
                return;
            }

            _marketDataObserver.LastChanged -= onMarketDataObserverLastChanged;
            _marketDataObserver.Release();
            _marketDataObserver = null;
            Log.Info(
                    "[ContractPriceCalculator.unsubscribeMarketDataObserver] Unsubscribe from symbol: " +
                    $"{_symbolSpecification.LaunchSymbol}, price type:{_priceType}.");
        }

        /// <summary>
        /// Updates that arrive while the state is not Ok are dropped; updateState loads the latest
        /// value once the state turns Ok. PriceChanged fires only when the compared price moved,
        /// because only that price reaches the price calculator.
        /// </summary>
        private void onMarketDataObserverLastChanged(object sender, DataEventArgs<MarketData> e)
        {
            if (_compositeObserversStateProvider.GetState().Status != ObserverStatus.Ok)
            {
                return;
            }

            if (updateMarketData(e.Data))
            {
                EventsHelper.SafeInvoke(PriceChanged, this, EventArgs.Empty);
            }
        }

        #endregion

        #region Tick size data observer

        private void subscribeTickSizeDataObserver()
        {
            Log.Info(
                         "[ContractPriceCalculator.subscribeTickSizeDataObserver] Subscribe to " +
                         $"symbol: {_symbolSpecification.LaunchSymbol}, price type: {_priceType}.");
            _tickSizeObserver = _tickSizeProvider.Subscribe(_symbolSpecification.LaunchSymbol);
            _tickSizeObserver.LastChanged += onTickSizeObserverLastChanged;
        }

        private void unsubscribeTickSizeDataObserver()
        {
            if (_tickSizeObserver == null)
            {
                return;
            }

            _tickSizeObserver.LastChanged -= onTickSizeObserverLastChanged;
            _tickSizeObserver.Release();
            _tickSizeObserver = null;
            Log.Info(
                    "[ContractPriceCalculator.unsubscribeTickSizeDataObserver] Unsubscribe from symbol " +
                    $"{_symbolSpecification.LaunchSymbol}, price type: {_priceType}.");
        }

        /// <summary>
        /// Checks only the tick-size observer's own state, so tick sizes are applied even while
        /// market data is not Ok. PriceChanged is raised only when the combined state is Ok, which
        /// is also when queries return values.
        /// </summary>
        private void onTickSizeObserverLastChanged(object sender, DataEventArgs<IEnumerable<TickSizeData>> e)
        {
            if (_tickSizeObserver.GetState().Status != ObserverStatus.Ok)
            {
                return;
            }
            _priceCalculator.SetTickSizeData(e.Data);

            if (_compositeObserversStateProvider.GetState().Status == ObserverStatus.Ok)
            {
                EventsHelper.SafeInvoke(PriceChanged, this, EventArgs.Empty);
            }
        }

        #endregion

        #region CompositeObserverStateProvider

        /// <summary>
        /// Rebuilt over the current observers on every subscription. Its StateChanged drives
        /// updateState.
        /// </summary>
        private void subscribeCompositeObserversStateProvider()
        {
            _compositeObserversStateProvider = CompositeObserverStateProvider.Create(
                                                                                     new IObserverStateProvider[]
                                                                                         {
                                                                                             new ObserverStateProvider<MarketData>(_marketDataObserver, "ContractPriceCalculator._marketDataObserver"),
                                                                                             new ObserverStateProvider<IEnumerable<TickSizeData>>(_tickSizeObserver, "ContractPriceCalculator._tickSizeObserver")
                                                                                         },
                                                                                     StateAggregator.CreateStrongAggregator());
            _compositeObserversStateProvider.StateChanged += onCompositeObserverStateProviderStateChanged;
        }

        /// <summary>
        /// Restores the constant NotActive provider so that queries return null after release.
        /// </summary>
        private void unsubscribeCompositeObserversStateProvider()
        {
            _compositeObserversStateProvider.StateChanged -= onCompositeObserverStateProviderStateChanged;
            _compositeObserversStateProvider.Release();
            _compositeObserversStateProvider =
                CompositeObserverStateProvider.Create(
                    new IObserverStateProvider[] {new ConstantObserverStateProvider(new ObserverState(ObserverStatus.NotActive, "Not subscribed."))},
                    StateAggregator.CreateStrongAggregator());
        }

        private void onCompositeObserverStateProviderStateChanged(object sender,
                                                                  DataEventArgs<ObserverState> e)
        {
            updateState();
        }

        #endregion

        /// <summary>
        /// Runs on subscribe and on every change of the combined state. When Ok, tick sizes are
        /// applied before market data, so the origin price is set on a calculator that already has
        /// its tick sizes. Otherwise market data is reset to empty, which also updates the origin
        /// price if the empty data's price differs. StateChanged is raised every time, even when
        /// the status is unchanged.
        /// </summary>
        private void updateState()
        {
            if (_compositeObserversStateProvider.GetState().Status == ObserverStatus.Ok)
            {
                _priceCalculator.SetTickSizeData(_tickSizeObserver.GetLast());
                updateMarketData(_marketDataObserver.GetLast());
            }
            else
            {
                updateMarketData(MarketData.Empty);
            }

            EventsHelper.SafeInvoke(StateChanged, this,
                                    new DataEventArgs<ObserverState>(_compositeObserversStateProvider.GetState()));
        }

        /// <summary>
        /// Picks either the best price or the origin price for the price type, as the branding flag
        /// decides, for both the old and the new data so the two are comparable. The new data is
        /// always stored, but the price calculator is updated only when DoubleUtility.Compare finds
        /// the prices different. Callers use the returned flag to decide whether to raise
        /// PriceChanged.
        /// </summary>
        private bool updateMarketData(MarketData newMarketData)
        {
            var oldOriginPrice = BrandingHelper.Instance.SpreadsheetTraderUseOnlyBidAskAsBestPrice
                                     ? _marketData.GetBestPrice(_priceType)
                                     : _marketData.GetOriginPrice(_priceType);
            var newOriginPrice = BrandingHelper.Instance.SpreadsheetTraderUseOnlyBidAskAsBestPrice
                                     ? newMarketData.GetBestPrice(_priceType)
                                     : newMarketData.GetOriginPrice(_priceType);
            var originPriceChanged = DoubleUtility.Compare(oldOriginPrice, newOriginPrice) != 0;
            _marketData = newMarketData;
            if (originPriceChanged)
            {
                _priceCalculator.UpdateOriginPrice(newOriginPrice);
            }

            return originPriceChanged;
        }

        #endregion

        #region [Helper functions]

        private int? adaptDistance(int? distance)
        {
            if (!distance.HasValue)
            {
                return null;
            }

            return adaptDistance(distance.Value);
        }

        /// <summary>
        /// Negates the distance when the comparator says prices don't rise with distance for this
        /// price type. Example: with such a price type, public distance 3 becomes -3 for the price
        /// calculator, and a calculator distance of -3 comes back as 3.
        /// </summary>
        private int adaptDistance(int distance)
        {
            if (!_priceComparator.IsPriceIncreasedWithDistance(_priceType))
            {
                return -distance;
            }

            return distance;
        }

        #endregion

        #endregion
    }
}
