/*
 * Gives one symbol's price ladder in which distance zero can be pinned to a custom price, while
 * every other distance comes from live market prices. It owns two underlying calculators. One is a
 * plain ContractPriceCalculator that is never compressed. The other is the main calculator,
 * compressed or plain depending on the current DomCompressionMode. The states of both are merged
 * into one composite state, but price-change notifications are forwarded only from the main
 * calculator. Create builds the calculators and then subscribes, SetDomCompressionMode rebuilds
 * them in place, and Release tears them down.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PriceCalculatorManager
{
    internal sealed class ContractCustomPriceCalculator : IContractCustomPriceCalculator
    {
        private readonly IMarketDataProvider _marketDataProvider;
        private readonly ITickSizeProvider _tickSizeProvider;
        private readonly IPriceDisplayHintProvider _priceDisplayHintProvider;
        private readonly IMonitorVolumeProvider _monitorVolumeProvider;
        private readonly IPriceCalculatorFactory _priceCalculatorFactory;
        private readonly SymbolId _symbolId;
        private readonly SymbolSpecification _symbolSpecification;
        private readonly IPriceComparator _priceComparator;
        private readonly Framework.Domain.Data.PriceType _priceType;
        /// <summary>
        /// Custom price, already rounded by the main calculator and tagged as custom. Null means
        /// distance zero falls back to the market price. It survives compression-mode changes and
        /// is cleared only by Release, ResetCustomPrice, or a SetCustomPrice whose rounding yields
        /// null.
        /// </summary>
        private PriceKey? _customPrice;
        /// <summary>
        /// Built uncompressed whatever the mode, so GetLastNotCompressedMarketPrice and
        /// GetNotCompressedDistance keep working on the uncompressed ladder while the main
        /// calculator may be compressed.
        /// </summary>
        private IContractPriceCalculator _contractNotCompressedPriceCalculator;
        /// <summary>
        /// Main calculator for prices, distances and rounding. It is a
        /// CompressedContractPriceCalculator in Compressed mode and a ContractPriceCalculator
        /// otherwise. Only its PriceChanged is forwarded.
        /// </summary>
        private IContractPriceCalculator _contractPriceCalculator;
        /// <summary>
        /// Merges the states of both underlying calculators. It is swapped for a constant NotActive
        /// provider on release and rebuilt on every recreation, so subscribe must run after each
        /// rebuild to reattach StateChanged.
        /// </summary>
        private CompositeObserverStateProvider _compositeObserversStateProvider;
        private DomCompressionMode _domCompressionMode;

        #region [C'tors]

        /// <summary>
        /// Builds the underlying calculators but attaches no handlers. Create adds the
        /// subscription; without it PriceChanged and StateChanged would never be forwarded.
        /// </summary>
        private ContractCustomPriceCalculator(IMarketDataProvider marketDataProvider,
                                              ITickSizeProvider tickSizeProvider,
                                              IPriceDisplayHintProvider priceDisplayHintProvider,
                                              IMonitorVolumeProvider monitorVolumeProvider,
                                              IPriceCalculatorFactory priceCalculatorFactory,
                                              SymbolId symbolId,
                                              SymbolSpecification symbolSpecification,
                                              IPriceComparator priceComparator,
                                              Framework.Domain.Data.PriceType priceType,
                                              DomCompressionMode domCompressionMode)
        {
            _marketDataProvider = marketDataProvider;
            _tickSizeProvider = tickSizeProvider;
            _priceDisplayHintProvider = priceDisplayHintProvider;
            _priceCalculatorFactory = priceCalculatorFactory;
            _symbolSpecification = symbolSpecification;
            _priceComparator = priceComparator;
            _priceType = priceType;
            _domCompressionMode = domCompressionMode;
            _monitorVolumeProvider = monitorVolumeProvider;
            _symbolId = symbolId;
            
            createUnderlyingContractPriceCalculators();
        }

        #endregion

        #region [Public]

        public bool HasCustomPrice
        {
            get { return _customPrice.HasValue; }
        }

        public double? GetLastMarketPrice(int distance)
        {
            return _contractPriceCalculator.GetLastPrice(distance);
        }

        public double? GetLastNotCompressedMarketPrice(int distance)
        {
            return _contractNotCompressedPriceCalculator.GetLastPrice(distance);
        }

        public ObserverState GetState()
        {
            return _compositeObserversStateProvider.GetState();
        }

        public event DataEventHandler<ObserverState> StateChanged;

        public event EventHandler<EventArgs> PriceChanged;

        public MarketData MarketData => _contractPriceCalculator.MarketData;

        /// <summary>
        /// At distance zero, returns the custom price when one is set. Every other distance, and
        /// zero without a custom price, is read from the main calculator and wrapped as a market
        /// PriceKey, or null when that calculator gives no price.
        /// </summary>
        public PriceKey? GetLastPrice(int distance)
        {
            if (_customPrice.HasValue && distance == 0)
            {
                return _customPrice;
            }

            double? result = GetLastMarketPrice(distance);
            return result.HasValue ? PriceKey.GetMarketPrice(result.Value) : (PriceKey?)null;
        }

        /// <summary>
        /// Maps a price key back to a ladder distance. Market prices go straight to the main
        /// calculator. A custom key can only match distance zero: it is rounded the same way
        /// SetCustomPrice rounds, then compared with the stored value. For example, if the stored
        /// custom price is 100.05 and rounding turns 100.04 into 100.05, the result is 0. Any other
        /// rounded value, a failed rounding, or no stored custom price gives null.
        /// </summary>
        public int? GetDistance(PriceKey price)
        {
            if (!price.IsCustom)
            {
                return _contractPriceCalculator.GetDistance(price.PriceValue);
            }

            if (!_customPrice.HasValue)
            {
                return null;
            }

            double? roundedPrice = RoundToNearest(price.PriceValue);
            if (!roundedPrice.HasValue)
            {
                return null;
            }

            // object.Equals on the two boxed doubles compares their values exactly, so a match
            // needs both sides to have come out of rounding identically.
            return object.Equals(roundedPrice.Value, _customPrice.Value.PriceValue) ? 0 : (int?)null;
        }

        public int? GetNotCompressedDistance(double price)
        {
            return _contractNotCompressedPriceCalculator.GetDistance(price);
        }

        public double? RoundToNearest(double price)
        {
            return _contractPriceCalculator.RoundToNearest(price);
        }

        /// <summary>
        /// Tears down both underlying calculators and drops the custom price. Afterwards GetState
        /// reports the constant NotActive state installed by
        /// releaseUnderlyingContractPriceCalculators.
        /// </summary>
        public void Release()
        {
            releaseUnderlyingContractPriceCalculators();
            _customPrice = null;
        }

        /// <summary>
        /// Snaps the price to the main calculator's grid before storing it. If rounding yields
        /// null, any existing custom price is cleared instead; this happens, for instance, when a
        /// ContractPriceCalculator main calculator is not in Ok state. PriceChanged is raised in
        /// both cases.
        /// </summary>
        public void SetCustomPrice(double price)
        {
            var roundedPrice = RoundToNearest(price);
            _customPrice = roundedPrice.HasValue
                               ? PriceKey.GetCustomPrice(roundedPrice.Value)
                               : (PriceKey?)null;
            EventsHelper.SafeInvoke(PriceChanged, this, EventArgs.Empty);
        }

        public void ResetCustomPrice()
        {
            _customPrice = null;
            EventsHelper.SafeInvoke(PriceChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Rebuilds both underlying calculators in place. The custom price survives because only
        /// the calculators are released, not this object. Afterwards both events are raised so
        /// listeners re-read state and prices from the new calculators. Setting the mode already in
        /// use does nothing.
        /// </summary>
        public void SetDomCompressionMode(DomCompressionMode domCompressionMode)
        {
            if (_domCompressionMode == domCompressionMode)
            {
                return;
            }

            _domCompressionMode = domCompressionMode;
            // Release must come before create. It unsubscribes from the old main calculator and
            // the old composite, and the next step overwrites the fields that point to them.
            releaseUnderlyingContractPriceCalculators();
            createUnderlyingContractPriceCalculators();
            subscribe();
            onStateChanged(this, new DataEventArgs<ObserverState>(GetState()));
            onPriceChanged(this, EventArgs.Empty);
        }

        #endregion

        #region [Internal]

        /// <summary>
        /// Builds the instance and only then attaches to the underlying calculators' events, so the
        /// returned object already forwards PriceChanged and StateChanged.
        /// </summary>
        public static ContractCustomPriceCalculator Create(IMarketDataProvider marketDataProvider,
                                                           ITickSizeProvider tickSizeProvider,
                                                           IPriceDisplayHintProvider priceDisplayHintProvider,
                                                           IMonitorVolumeProvider monitorVolumeProvider,
                                                           IPriceCalculatorFactory priceCalculatorFactory,
                                                           SymbolId symbolId,
                                                           SymbolSpecification symbolSpecification,
                                                           IPriceComparator priceComparator,
                                                           Framework.Domain.Data.PriceType priceType,
                                                           DomCompressionMode domCompressionMode)
        {
            var result = new ContractCustomPriceCalculator(marketDataProvider,
                                                           tickSizeProvider,
                                                           priceDisplayHintProvider,
                                                           monitorVolumeProvider,
                                                           priceCalculatorFactory,
                                                           symbolId,
                                                           symbolSpecification,
                                                           priceComparator,
                                                           priceType,
                                                           domCompressionMode);
            result.subscribe();
            return result;
        }

        #endregion

        #region [Private]

        /// <summary>
        /// Creates the uncompressed calculator and the main calculator, then builds the composite
        /// over both. In Compressed mode a volume subscription for the symbol is opened and handed
        /// to the compressed calculator; plain mode opens none.
        /// </summary>
        private void createUnderlyingContractPriceCalculators()
        {
            _contractNotCompressedPriceCalculator = ContractPriceCalculator.Create(_priceCalculatorFactory,
                                                                                   _marketDataProvider,
                                                                                   _tickSizeProvider,
                                                                                   _symbolSpecification,
                                                                                   _priceComparator,
                                                                                   _priceType);
            _contractPriceCalculator = _domCompressionMode == DomCompressionMode.Compressed
                                           ? CompressedContractPriceCalculator.Create
                                                     (_priceCalculatorFactory,
                                                      _marketDataProvider,
                                                      _tickSizeProvider,
                                                      _priceDisplayHintProvider,
                                                      _monitorVolumeProvider.Subscribe(_symbolId),
                                                      _symbolSpecification,
                                                      _priceComparator,
                                                      _priceType)
                                           : ContractPriceCalculator.Create(_priceCalculatorFactory,
                                                                            _marketDataProvider,
                                                                            _tickSizeProvider,
                                                                            _symbolSpecification,
                                                                            _priceComparator,
                                                                            _priceType);

            // Rebuilt with every new pair of calculators, so it watches the current instances and
            // not released ones.
            _compositeObserversStateProvider = CompositeObserverStateProvider.Create(
                                                                                     new IObserverStateProvider[]
                                                                                         {
                                                                                             _contractNotCompressedPriceCalculator,
                                                                                             _contractPriceCalculator
                                                                                         },
                                                                                     StateAggregator.CreateStrongAggregator());
        }

        private void subscribe()
        {
            _contractPriceCalculator.PriceChanged += onPriceChanged;
            _compositeObserversStateProvider.StateChanged += onStateChanged;
        }

        private void unsubscribe()
        {
            _contractPriceCalculator.PriceChanged -= onPriceChanged;
            _compositeObserversStateProvider.StateChanged -= onStateChanged;
        }

        /// <summary>
        /// Unsubscribes first so the old calculators can no longer raise events through this
        /// object. Then it swaps in a constant NotActive state so GetState stays callable while no
        /// calculators are live, and finally releases both calculators.
        /// </summary>
        private void releaseUnderlyingContractPriceCalculators()
        {
            unsubscribe();
            _compositeObserversStateProvider =
                CompositeObserverStateProvider.Create(
                    new IObserverStateProvider[] { new ConstantObserverStateProvider(new ObserverState(ObserverStatus.NotActive, "Not subscribed.")) },
                    StateAggregator.CreateStrongAggregator());
            _contractPriceCalculator.Release();
            _contractNotCompressedPriceCalculator.Release();
        }

        /// <summary>
        /// Re-raises with this object as sender, passing the composite's state unchanged.
        /// </summary>
        private void onStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            EventsHelper.SafeInvoke(StateChanged, this, e);
        }

        /// <summary>
        /// Forwards price changes from the main calculator only, with this object as sender and
        /// empty arguments.
        /// </summary>
        private void onPriceChanged(object sender, EventArgs e)
        {
            EventsHelper.SafeInvoke(PriceChanged, this, EventArgs.Empty);
        }

        #endregion
    }
}
