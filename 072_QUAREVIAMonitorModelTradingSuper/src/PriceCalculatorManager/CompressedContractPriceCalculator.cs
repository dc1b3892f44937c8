/*
 * Converts between ladder distances and prices on a compressed ladder. Inside the range of the DOM
 * snapshot, the rows are only the DOM's price levels of one price type, plus the display-hint high
 * and low. Beyond that range, rows continue in whole ticks taken from an inner
 * ContractPriceCalculator. Create builds the object and then subscribes to the inner calculator,
 * the DOM observer and a price display hint observer, combining all three into one
 * strong-aggregated state. Before subscription and after Release, a constant Stalled state makes
 * GetLastPrice, GetDistance and RoundToNearest return null. Each change event rebuilds the sorted
 * price list and the index of the origin price in it, and all distance-to-index conversions start
 * from that index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PriceCalculatorManager
{
    public sealed class CompressedContractPriceCalculator : IContractPriceCalculator
    {
        #region Ctors

        private CompressedContractPriceCalculator(IPriceCalculatorFactory priceCalculatorFactory,
                                                  IMarketDataProvider marketDataProvider,
                                                  ITickSizeProvider tickSizeProvider,
                                                  IPriceDisplayHintProvider priceDisplayHintProvider,
                                                  QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<ISeries<VolumeData>> domDataObserver,
                                                  SymbolSpecification symbolSpecification,
                                                  IPriceComparator priceComparator,
                                                  PriceType priceType)
        {
            _priceDisplayHintProvider = priceDisplayHintProvider.EnsureArgumentNotNull("priceDisplayHintProvider");
            _domDataObserver = domDataObserver.EnsureArgumentNotNull("domDataObserver");
            _symbolSpecification = symbolSpecification.EnsureArgumentNotNull("symbolSpecification");
            _priceComparator = priceComparator.EnsureArgumentNotNull("priceComparator");
            // Undefined is rejected because the price type both filters the DOM entries and
            // selects the origin price that anchors the list.
            QUAREVIAUtils.VerifyArgument(priceType != PriceType.Undefined, "Price type should not be Undefined.");
            _priceType = priceType;

            // This inner calculator is owned here and released in Release; it supplies market data
            // and the tick distances and tick rounding used outside the DOM range.
            _contractPriceCalculator = ContractPriceCalculator.Create(priceCalculatorFactory,
                                                                      marketDataProvider,
                                                                      tickSizeProvider,
                                                                      symbolSpecification,
                                                                      priceComparator,
                                                                      priceType);

            // Placeholder state: until subscribe replaces it, status is Stalled, so queries return
            // null and updateDomData only clears.
            _compositeObserversStateProvider =
                CompositeObserverStateProvider.Create(new IObserverStateProvider[]
                                                          {
                                                              new ConstantObserverStateProvider(new ObserverState(ObserverStatus.Stalled,
                                                                                                                  "Not subscribed."))
                                                          },
                                                      StateAggregator.CreateStrongAggregator());

            _domData = new List<double>();
            _originPriceIndex = null;
        }

        #endregion

        #region IContractPriceCalculator Members 

        public MarketData MarketData
        {
            get
            {
                return _contractPriceCalculator.MarketData;
            }
        }

        public double? GetLastPrice(int distance)
        {
            // The origin index is the anchor for every index conversion below, so without it no
            // distance can be mapped.
            if (_compositeObserversStateProvider.GetState().Status != ObserverStatus.Active ||
                !_originPriceIndex.HasValue)
            {
                return null;
            }
            // The branding flag only changes which price must exist for a result; the origin index
            // itself always comes from GetOriginPrice in updateDomData.
            var originPrice = BrandingHelper.Instance.SpreadsheetTraderUseOnlyBidAskAsBestPrice
                                  ? _contractPriceCalculator.MarketData.GetBestPrice(_priceType)
                                  : _contractPriceCalculator.MarketData.GetOriginPrice(_priceType);
            if (!originPrice.HasValue)
            {
                return null;
            }
            if (_domData.Count == 0)
            {
                //_domData is empty - use distances from CPC
                return _contractPriceCalculator.GetLastPrice(distance);
            }
            // Example: origin index 5 and distance 2 give index 7 when prices rise with distance,
            // and index 3 when they fall.
            var adaptedDistance = adaptDistance(distance);
            if (adaptedDistance >= 0 && adaptedDistance < _domData.Count)
            {
                //requested price is in _domData range - return it
                return _domData[adaptedDistance];
            }
            //get inverted corrected distance for OrdPosTrk
            int res;
            if (adaptedDistance < 0)
            {
                // Below the lowest DOM price the ladder continues in full ticks: the overshoot
                // past index 0 is added to that price's tick distance, in ladder direction.
                // Example with rising prices: _domData[0] at tick distance 10 and adaptedDistance
                // -3 give tick distance 7.
                res = _contractPriceCalculator.GetDistance(_domData[0]).Value + distance - unadaptDistance(0);
            }
            else
            {
                // Above the highest DOM index the overshoot is added in ticks; example with rising
                // prices: Count 5, last DOM price at tick distance 12 and adaptedDistance 6 give
                // 12 + 6 - 4 = 14.
                res = _contractPriceCalculator.GetDistance(_domData[_domData.Count - 1]).Value +
                      adaptedDistance -
                      _domData.Count + 1;
            }

            //requested price is outside _domData range - use inverted corrected distance for OrdPosTrk
            return _contractPriceCalculator.GetLastPrice(res);
        }

        public int? GetDistance(double price)
        {
            // RoundToNearest returns null when the state is not Active or no origin index exists,
            // so the uses of _originPriceIndex.Value below depend on this check.
            var nearestPrice = RoundToNearest(price);

            if (nearestPrice == null)
            {
                return null;
            }

            if (_domData.Count == 0)
            {
                return _contractPriceCalculator.GetDistance(nearestPrice.Value);
            }

            // Exact lookup works because RoundToNearest returns DOM entries unchanged when it
            // picks one.
            var index = _domData.IndexOf(nearestPrice.Value);

            if (index != -1)
            {
                // Example: origin index 3 and found index 5 give distance 2 for rising prices and
                // -2 for falling ones.
                return unadaptDistance(index);
            }

            if (nearestPrice.Value < _domData[0])
            {
                // A price below the DOM range is placed by its tick offset from the lowest DOM
                // price, shifted by the ladder distance of index 0. This branch relies on
                // _originPriceIndex having a value, which RoundToNearest checks before returning
                // non-null.
                return _contractPriceCalculator.GetDistance(nearestPrice.Value).Value
                        - _contractPriceCalculator.GetDistance(_domData[0]).Value
                        + unadaptDistance(0);
            }
            // Above the DOM range, the tick offset from the highest DOM price is added to that
            // price's ladder distance, Count - 1 - origin index; example: Count 5, origin index 1
            // and a price 3 ticks past the last entry give 3 + 3 = 6.
            return _contractPriceCalculator.GetDistance(nearestPrice.Value).Value
                    - _contractPriceCalculator.GetDistance(_domData[_domData.Count - 1]).Value
                    + _domData.Count - 1 - _originPriceIndex.Value;
        }

        public double? RoundToNearest(double price)
        {
            if (_compositeObserversStateProvider.GetState().Status != ObserverStatus.Active ||
                !_originPriceIndex.HasValue)
            {
                return null;
            }
            if (_domData.Count == 0)
            {
                return _contractPriceCalculator.RoundToNearest(price);
            }
            // Finds the DOM price closest to the input; on equal distance the later, higher entry
            // wins because only a strictly closer current value is kept.
            var domPrice =
                _domData.Aggregate(_domData[0],
                                   (currentNearest, next) => Math.Abs(currentNearest - price) < Math.Abs(next - price)
                                                                 ? currentNearest
                                                                 : next);
            // A nearest DOM price strictly inside the range is always a ladder row, so it is the
            // answer.
            if (_domData[0] < domPrice && domPrice < _domData[_domData.Count - 1])
                return domPrice;
            var pricePrice = _contractPriceCalculator.RoundToNearest(price);
            // The nearest DOM price is an endpoint here, so the input may lie beyond the range,
            // where tick rounding applies. A tick price that falls strictly inside the range is
            // not a row, so the endpoint is used if it is at least as close. Example: with DOM
            // 10.0, 10.5, 11.0 and input 10.2 rounding to 10.25, the result is 10.0.
            if (pricePrice.HasValue && !(Math.Abs(pricePrice.Value - price) > Math.Abs(domPrice - price))
                && _domData[0] < pricePrice && pricePrice < _domData[_domData.Count - 1])
                return domPrice;
            // Reached when the tick-rounded price is outside or on the edge of the DOM range (for
            // example 11.25 for input 11.3 with the same DOM).
            return pricePrice.Value;
        }

        public event EventHandler<EventArgs> PriceChanged;

        #endregion

        #region IObserverStateProvider Members 

        public ObserverState GetState()
        {
            return _compositeObserversStateProvider.GetState();
        }

        public event DataEventHandler<ObserverState> StateChanged;

        #endregion

        #region IReleasable Members 

        /// <summary>
        /// The composite state is swapped to Stalled first, so the final updateDomData only clears
        /// the list instead of reading observers that have just been released and nulled. Each
        /// unsubscribe step returns early on a null field, so this also runs after a partial
        /// subscribe.
        /// </summary>
        public void Release()
        {
            unsubscribeCompositeObserversStateProvider();
            unsubscribePriceDisplayHintObserver();
            unsubscribeDomDataObserver();
            unsubscribeContractPriceCalculator();
            updateDomData(); //clear dom data
        }

        #endregion

        #region Public Methods

        public static IContractPriceCalculator Create(IPriceCalculatorFactory priceCalculatorFactory,
                                                      IMarketDataProvider marketDataProvider,
                                                      ITickSizeProvider tickSizeProvider,
                                                      IPriceDisplayHintProvider priceDisplayHintProvider,
                                                      QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<ISeries<VolumeData>> domDataObserver,
                                                      SymbolSpecification symbolSpecification,
                                                      IPriceComparator priceComparator,
                                                      PriceType priceType)
        {
            var calculator = new CompressedContractPriceCalculator(priceCalculatorFactory,
                                                      marketDataProvider,
                                                      tickSizeProvider,
                                                      priceDisplayHintProvider,
                                                      domDataObserver,
                                                      symbolSpecification,
                                                      priceComparator,
                                                      priceType);
            // Subscription happens after construction so that the placeholder Stalled state is in
            // place while the observers are being attached.
            calculator.subscribe();
            return calculator;
        }

        #endregion

        #region Private Methods

        private void subscribe()
        {
            try
            {
                // Order matters: the composite state needs the inner calculator and both
                // observers, including _priceDisplayHintObserver created one step earlier, and
                // updateDomData needs the resulting state.
                subscribeContractPriceCalculator();
                subscribeDomDataObserver();
                subscribePriceDisplayHintObserver();
                subscribeCompositeObserversStateProvider();
                updateDomData();
            }
            catch (ArgumentException)
            {
                // Only ArgumentException triggers cleanup; everything already subscribed is
                // released before the exception propagates.
                Release();
                throw;
            }
        }

        private void subscribeContractPriceCalculator()
        {
            Log.Info("[CompressedContractPriceCalculator.subscribeContractPriceCalculator] " +
                     "Subscribe to symbol {0}, price type: {1}.", _symbolSpecification.FullSymbol, _priceType);

            _contractPriceCalculator.PriceChanged += onContractPriceCalculatorPriceChanged;
        }

        private void unsubscribeContractPriceCalculator()
        {
            if (_contractPriceCalculator == null)
            {
                return;
            }
            _contractPriceCalculator.PriceChanged -= onContractPriceCalculatorPriceChanged;
            _contractPriceCalculator.Release();
            // Nulling the field lets a second Release skip this step.
            _contractPriceCalculator = null;

            Log.Info("[CompressedContractPriceCalculator.unsubscribeContractPriceCalculator] " +
                     "Unsubscribe from symbol: {0}, price type:{1}.", _symbolSpecification.FullSymbol, _priceType);
        }

        private void onContractPriceCalculatorPriceChanged(object sender, EventArgs e)
        {
            // While inactive, updateDomData would only clear the list, so the event is ignored
            // entirely.
            if (_compositeObserversStateProvider.GetState().Status != ObserverStatus.Active)
            {
                return;
            }
            updateDomData();
            // Raised even when the list is unchanged, because the origin price and the tick prices
            // beyond the DOM range may have moved.
            PriceChanged.SafeInvoke(this, EventArgs.Empty);
        }

        private void subscribeDomDataObserver()
        {
            _domDataObserver.LastChanged += onDomDataObserverLastChanged;
        }

        private void unsubscribeDomDataObserver()
        {
            if (_domDataObserver == null)
            {
                return;
            }
            _domDataObserver.LastChanged -= onDomDataObserverLastChanged;
            _domDataObserver.Release();
            _domDataObserver = null;
        }

        private void onDomDataObserverLastChanged(object sender, DataEventArgs<ISeries<VolumeData>> e)
        {
            // The event is raised only when updateDomData reports a rebuild or a clear.
            if (updateDomData())
            {
                PriceChanged.SafeInvoke(this, EventArgs.Empty);
            }
        }

        private void subscribePriceDisplayHintObserver()
        {
            Log.Info(
                "[ContractPriceCalculator.subscribeMarketDataObserver] " +
                "Subscribe to symbol {0}, price type: {1}.",
                _symbolSpecification.FullSymbol,
                _priceType);

            // The hint observer is created here, owned by this object and released in
            // unsubscribePriceDisplayHintObserver; updateDomData reads its High and Low.
            _priceDisplayHintObserver = _priceDisplayHintProvider.Subscribe(_symbolSpecification);
            _priceDisplayHintObserver.LastChanged += onPriceDisplayHintObserverLastChanged;
        }

        private void unsubscribePriceDisplayHintObserver()
        {
            if (_priceDisplayHintObserver == null)
            {
                return;
            }
            _priceDisplayHintObserver.LastChanged -= onPriceDisplayHintObserverLastChanged;
            _priceDisplayHintObserver.Release();
            _priceDisplayHintObserver = null;
        }

        private void onPriceDisplayHintObserverLastChanged(object sender, DataEventArgs<PriceDisplayHint> e)
        {
            if (updateDomData())
            {
                PriceChanged.SafeInvoke(this, EventArgs.Empty);
            }
        }

        private void subscribeCompositeObserversStateProvider()
        {
            // The strong aggregator combines the inner calculator and both observers into one
            // status; the queries and updateDomData treat anything other than Active as unusable.
            _compositeObserversStateProvider =
                CompositeObserverStateProvider.Create(
                    new IObserverStateProvider[]
                        {
                            _contractPriceCalculator,
                            new ObserverStateProvider<ISeries<VolumeData>>(_domDataObserver,
                                                                           "ContractPriceCalculator._domDataObserver"),
                            new ObserverStateProvider<PriceDisplayHint>(_priceDisplayHintObserver,
                                                                        "ContractPriceCalculator._priceDisplayHintObserver")
                        },
                    StateAggregator.CreateStrongAggregator());
            _compositeObserversStateProvider.StateChanged += onCompositeObserverStateProviderStateChanged;
        }

        private void unsubscribeCompositeObserversStateProvider()
        {
            // No null check is needed because the constructor and the lines below always leave a
            // provider in this field.
            _compositeObserversStateProvider.StateChanged -= onCompositeObserverStateProviderStateChanged;
            _compositeObserversStateProvider.Release();
            // The Stalled placeholder is reinstalled so that calls after Release return null
            // instead of touching released observers.
            _compositeObserversStateProvider =
                CompositeObserverStateProvider.Create(new IObserverStateProvider[]
                                                          {
                                                              new ConstantObserverStateProvider(new ObserverState(ObserverStatus.Stalled,
                                                                                                                  "Not subscribed."))
                                                          },
                                                      StateAggregator.CreateStrongAggregator());
        }

        private void onCompositeObserverStateProviderStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            // The list is rebuilt or cleared before StateChanged is raised, so handlers see prices
            // that match the new state.
            updateDomData();
            StateChanged.SafeInvoke(this, new DataEventArgs<ObserverState>(_compositeObserversStateProvider.GetState()));
        }

        //Updates DOM data according to contract, priceType, price display hints and range of visible prices.
        //Return true, if DOM data was changed.
        private bool updateDomData()
        {
            // When not Active, the origin index is dropped and the list is emptied; the result is
            // true only if there was something to clear.
            if (_compositeObserversStateProvider.GetState().Status != ObserverStatus.Active)
            {
                _originPriceIndex = null;
                if (_domData.Count != 0)
                {
                    _domData.Clear();
                    return true;
                }
                return false;
            }

            _domData.Clear();
            // Only entries of this calculator's price type become ladder rows.
            foreach (var vd in _domDataObserver.GetLast())
            {
                if (vd.PriceType == _priceType)
                {
                    _domData.Add(vd.Price);
                }
            }

            var high = _priceDisplayHintObserver.GetLast().High;
            // Both hint checks run on the list as read from the observer, before sorting and
            // before either hint is added; isInDomRange needs at least two entries.
            var needInsertHighPrice = high != null && !_domData.Contains(high.Value) && isInDomRange(high.Value);
            var low = _priceDisplayHintObserver.GetLast().Low;
            // The high != low test stops the same hint price from being added twice.
            var needInsertLowPrice = low != null && !_domData.Contains(low.Value) && isInDomRange(low.Value) && high != low;
            if (needInsertHighPrice)
            {
                _domData.Add(high.Value);
            }
            if (needInsertLowPrice)
            {
                _domData.Add(low.Value);
            }
            // Ascending order is what the index conversions and the first/last range checks rely
            // on.
            _domData.Sort();

            // The origin index is reset before recomputing, so a missing origin price leaves it
            // null and the queries return null.
            _originPriceIndex = null;
            if (_domData.Count > 0)
            {
                var originPrice = _contractPriceCalculator.MarketData.GetOriginPrice(_priceType);
                if (originPrice.HasValue)
                {
                    // An exact match is needed; if the origin price is not a DOM level, IndexOf
                    // returns -1, which is turned into null below.
                    _originPriceIndex = _domData.IndexOf(originPrice.Value);
                    if (_originPriceIndex == -1)
                    {
                        _originPriceIndex = null;
                    }
                }
            }
            // Returns true after any rebuild, even if the contents are the same as before.
            return true;
        }

        //Return true, if price is between [min(_dom),max(_dom)] or between [max(_dom),min(_dom)].
        private bool isInDomRange(double price)
        {
            // The price must lie between the last and first entries in ladder order given by
            // CompareOnLadder, with both ends inclusive; fewer than two entries means no range.
            return _domData.Count > 1 &&
                   _priceComparator.CompareOnLadder(_domData[_domData.Count - 1], price) <= 0 &&
                   _priceComparator.CompareOnLadder(price, _domData[0]) <= 0;
        }

        //Returns index of price in _domData corresponds given distance.
        //Result of method is not necessarily a valid index of element in _domData.
        private int adaptDistance(int distance)
        {
            // The ladder direction decides whether a positive distance moves up or down the
            // ascending list from the origin index.
            if (!_priceComparator.IsPriceIncreasedWithDistance(_priceType))
            {
                return _originPriceIndex.Value - distance;
            }
            return _originPriceIndex.Value + distance;
        }

        //Converts index of price in _domData into distance from contract price calculator.
        //Result of method is not necessarily a valid distance.
        private int unadaptDistance(int distance)
        {
            // Inverse of adaptDistance. Example: origin index 3 and list index 1 give -2 for
            // rising prices and 2 for falling ones.
            if (!_priceComparator.IsPriceIncreasedWithDistance(_priceType))
            {
                return _originPriceIndex.Value - distance;
            }
            return -_originPriceIndex.Value + distance;
        }

        #endregion

        #region Data members

        private readonly IPriceDisplayHintProvider _priceDisplayHintProvider;
        private QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<ISeries<VolumeData>> _domDataObserver;
        private readonly SymbolSpecification _symbolSpecification;
        private readonly IPriceComparator _priceComparator;
        private readonly PriceType _priceType;
        /// <summary>
        /// Nulled by Release; the composite state also includes this calculator's own state.
        /// </summary>
        private IContractPriceCalculator _contractPriceCalculator;
        private QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<PriceDisplayHint> _priceDisplayHintObserver;
        private CompositeObserverStateProvider _compositeObserversStateProvider;
        /// <summary>
        /// Ascending prices of the current DOM snapshot for this price type, plus any inserted
        /// hints; empty while not Active.
        /// </summary>
        private List<double> _domData;
        /// <summary>
        /// Position of the origin price in _domData, or null when the list is empty, the origin
        /// price is missing or the state is not Active.
        /// </summary>
        private int? _originPriceIndex;

        #endregion
    }
}
