/*
 * Combines one to four underlying position subscriptions for a symbol and account into a single
 * observer of long, short, long-yesterday and short-yesterday quantities. Create picks the
 * subscriptions from the tracking type, wires their LastChanged events and a composite state
 * provider built over them, and seeds the cached value if that state is already Receiving. After
 * that, each state change, and each data change while Receiving, recomputes the cached
 * CompositePositionQuantityData from the latest values of all inner observers. Unsubscribe
 * detaches the handlers and releases the inner subscriptions, while Release hands the observer to
 * the callback given at creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;

namespace QUAREVIA.Market.Service.TradingComponents.AggregatingPositionProvider
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    internal sealed class PositionQuantityDataObserver : IObserver<CompositePositionQuantityData>, IUnsubscribable
    {
        /// <summary>
        /// Inner subscriptions in the order createObservers yields them.
        /// calculatePositionQuantityData reads them by index, so that order must not change.
        /// </summary>
        private List<IObserver<CompositePositionData>> _positionObservers;
        /// <summary>
        /// Aggregates the state of every inner subscription; it is null after Unsubscribe.
        /// </summary>
        private CompositeObserverStateProvider _stateProvider;
        private readonly PositionTrackingType _positionTrackingType;
        /// <summary>
        /// Cached result returned by GetLast. It starts Empty and stays Empty until the combined
        /// state is Receiving at creation or on a later event.
        /// </summary>
        private CompositePositionQuantityData _last;
        private readonly Action<PositionQuantityDataObserver> _releaseMethod;

        private PositionQuantityDataObserver(PositionTrackingType positionTrackingType, Action<PositionQuantityDataObserver> releaseMethod)
        {
            _positionTrackingType = positionTrackingType;
            _releaseMethod = releaseMethod;
            _last = CompositePositionQuantityData.Empty;
        }

        /// <summary>
        /// If any step throws, Release is called on the half-built observer and the failure is
        /// rethrown, wrapped with the symbol, account and tracking type. The list constructor
        /// enumerates createObservers, so every subscription is made here, before any handler is
        /// attached.
        /// </summary>
        public static PositionQuantityDataObserver Create(IPositionProvider positionProvider, string symbol, AccountId accountId, PositionTrackingType positionTrackingType, bool isPreferredSymbol, bool needQuoteUpdates, bool needOutrightClearingPositions, Action<PositionQuantityDataObserver> releaseMethod)
        {
            var observer = new PositionQuantityDataObserver(positionTrackingType, releaseMethod);
            try
            {
                observer._positionObservers = new List<IObserver<CompositePositionData>>(createObservers(positionProvider, symbol, accountId, positionTrackingType, isPreferredSymbol, needQuoteUpdates, needOutrightClearingPositions));
                IList<IObserverStateProvider> observerStateProviders = new List<IObserverStateProvider>();
                foreach (var observer1 in observer._positionObservers)
                {
                    observerStateProviders.Add(new ObserverStateProvider<CompositePositionData>(observer1, string.Empty));
                    observer1.LastChanged += observer.onLastChanged;
                }
                // Built only after every inner observer is subscribed, so the combined state
                // covers all of them.
                observer._stateProvider = CompositeObserverStateProvider.Create(observerStateProviders, StateAggregator.CreateStrongAggregator());
                observer._stateProvider.StateChanged += observer.onStateChanged;
                // Seeds _last when data is already flowing; otherwise _last would stay Empty until
                // the next state or data event arrives.
                if (observer._stateProvider.GetState().Status == ObserverStatus.Receiving)
                {
                    observer._last = observer.calculateLast();
                }
                return observer;
            }
            catch (Exception e)
            {
                observer.Release();
                throw new OrdPosTrkException(string.Format("Failed to create position quantity data observer for symbol: {0} accountId: {1} positionTrackingType: {2}", symbol, accountId, positionTrackingType), e);
            }
        }

        public void Release()
        {
            // Delegates to the callback given at creation; this method detaches nothing by itself.
            _releaseMethod(this);
        }

        public ObserverState GetState()
        {
            return _stateProvider.GetState();
        }

        public CompositePositionQuantityData GetLast()
        {
            return _last;
        }

        public event DataEventHandler<ObserverState> StateChanged;
        public event DataEventHandler<CompositePositionQuantityData> LastChanged;
        /// <summary>
        /// Detaches each handler before releasing its source, so no later event reaches this
        /// observer. The null checks let this run after a partly failed Create, or a second time,
        /// without error.
        /// </summary>
        public void Unsubscribe()
        {
            if (_stateProvider != null)
            {
                _stateProvider.StateChanged -= onStateChanged;
                _stateProvider.Release();
                _stateProvider = null;
            }
            if (_positionObservers != null)
            {
                foreach (var positionObserver in _positionObservers)
                {
                    if (positionObserver != null)
                    {
                        positionObserver.LastChanged -= onLastChanged;
                        positionObserver.Release();
                    }
                }
                _positionObservers.Clear();
                _positionObservers = null;
                _last = CompositePositionQuantityData.Empty;
            }
        }

        /// <summary>
        /// The yield order fixes the index layout that calculatePositionQuantityData relies on. Net
        /// gives one subscription with no side over all days. Detailed gives Buy then Sell.
        /// DetailedPerDay gives Buy today, Sell today, Buy yesterday, then Sell yesterday. As an
        /// iterator it runs only when enumerated, and an unknown type throws at that point.
        /// </summary>
        private static IEnumerable<IObserver<CompositePositionData>> createObservers(IPositionProvider positionProvider, string symbol, AccountId accountId, PositionTrackingType positionTrackingType, bool isPreferredSymbol, bool needQuoteUpdates, bool needOutrightClearingPositions)
        {
            switch (positionTrackingType)
            {
            case PositionTrackingType.Net:
                yield return positionProvider.Subscribe(symbol, accountId, PositionTrackingType.Net, OrderSide.None, PositionTrackingDay.All, isPreferredSymbol, needQuoteUpdates, needOutrightClearingPositions);
                break;
            case PositionTrackingType.Detailed:
                yield return positionProvider.Subscribe(symbol, accountId, PositionTrackingType.Detailed, OrderSide.Buy, PositionTrackingDay.All, isPreferredSymbol, needQuoteUpdates, needOutrightClearingPositions);
                yield return positionProvider.Subscribe(symbol, accountId, PositionTrackingType.Detailed, OrderSide.Sell, PositionTrackingDay.All, isPreferredSymbol, needQuoteUpdates, needOutrightClearingPositions);
                break;
            case PositionTrackingType.DetailedPerDay:
                yield return positionProvider.Subscribe(symbol, accountId, PositionTrackingType.DetailedPerDay, OrderSide.Buy, PositionTrackingDay.Today, isPreferredSymbol, needQuoteUpdates, needOutrightClearingPositions);
                yield return positionProvider.Subscribe(symbol, accountId, PositionTrackingType.DetailedPerDay, OrderSide.Sell, PositionTrackingDay.Today, isPreferredSymbol, needQuoteUpdates, needOutrightClearingPositions);
                yield return positionProvider.Subscribe(symbol, accountId, PositionTrackingType.DetailedPerDay, OrderSide.Buy, PositionTrackingDay.Yesterday, isPreferredSymbol, needQuoteUpdates, needOutrightClearingPositions);
                yield return positionProvider.Subscribe(symbol, accountId, PositionTrackingType.DetailedPerDay, OrderSide.Sell, PositionTrackingDay.Yesterday, isPreferredSymbol, needQuoteUpdates, needOutrightClearingPositions);
                break;
            default:
                throw new OrdPosTrkException(string.Format("Invalid position tracking type: {0}", positionTrackingType));
            }
        }

        private void onStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            // Recomputes before raising StateChanged, so a handler that calls GetLast sees data
            // that matches the new state.
            if (_stateProvider.GetState().Status == ObserverStatus.Receiving)
            {
                _last = calculateLast();
            }
            // Should behave as last changed in case if state changed before last
            EventsHelper.SafeInvoke(StateChanged, this, e);
        }

        private void onLastChanged(object sender, DataEventArgs<CompositePositionData> e)
        {
            // Data events that arrive while the combined state is not Receiving are dropped and
            // raise nothing. The next change to Receiving recomputes from all inner values.
            if (_stateProvider.GetState().Status != ObserverStatus.Receiving)
            {
                return;
            }
            _last = calculateLast();
            EventsHelper.SafeInvoke(LastChanged, this, new DataEventArgs<CompositePositionQuantityData>(_last));
        }

        private CompositePositionQuantityData calculateLast()
        {
            // Reads the latest value of every inner observer, so one event from any observer
            // refreshes the whole result, not only that observer's part.
            var positionDatas = _positionObservers.Select(observer => observer.GetLast().PositionData).ToList();
            PositionQuantityData positionQuantityData = calculatePositionQuantityData(positionDatas);

            var legsPositionDatas = _positionObservers.Select(observer => observer.GetLast().LegsPositionData).ToList();
            // The leg count of the first observer decides the case. Zero leaves the legs list
            // empty. One means a plain instrument, whose single leg per observer is merged by
            // symbol. More than one means a strategy.
            int legCount = legsPositionDatas[0].Count();
            List<PositionQuantityData> legsPositionQuantityDatas = new List<PositionQuantityData>(legCount);
            if (legCount == 1)
            {
                // An observer without legs contributes LegPositionData.Empty in place of its first
                // leg.
                var selectedData = calculatePositionQuantityDataForLegs(legsPositionDatas.Select(positionDatas1 => positionDatas1.Any() ? positionDatas1.First() : LegPositionData.Empty).ToList());

                legsPositionQuantityDatas.AddRange(selectedData);
            }
            else if (legCount > 1) // if legCount > 1 ==> strategy
            {
                // Strategy legs are read only from the first observer, which matches the
                // single-subscription Net layout; any other tracking type throws here.
                if (_positionTrackingType != PositionTrackingType.Net)
                {
                    throw new OrdPosTrkException(string.Format("Only PositionTrackingType.Net is supported for strategies."));
                }

                var strategyLegsData = calculatePositionQuantityDataForLegs(legsPositionDatas[0]);
                legsPositionQuantityDatas.AddRange(strategyLegsData);
            }


            return new CompositePositionQuantityData(positionQuantityData, legsPositionQuantityDatas);
        }

        /// <summary>
        /// Merges leg entries by symbol, with each entry overwriting one slot of that symbol's
        /// record. Buy or Sell on any day except Yesterday fills Long or Short, and Yesterday fills
        /// the yesterday slots. Example: for symbol X, Buy today 5, then Sell today 3, then Buy
        /// yesterday 2 yields (5, 3, 2, 0). A no-side, all-days entry replaces the whole record,
        /// putting a non-negative quantity in Long and a negative one, still negative, in Short. An
        /// entry matching no branch leaves the record as it was but still registers its symbol.
        /// </summary>
        private static IEnumerable<PositionQuantityData> calculatePositionQuantityDataForLegs(IEnumerable<LegPositionData> legsPositionData)
        {
            var collectedPositions = new Dictionary<string, PositionQuantityData>();
            foreach (LegPositionData position in legsPositionData)
            {
                PositionQuantityData quantityData;
                if (!collectedPositions.TryGetValue(position.Symbol, out quantityData))
                {
                    quantityData = PositionQuantityData.Empty;
                }

                if (position.OrderSide == OrderSide.None && position.PositionTrackingDay == PositionTrackingDay.All)
                {
                    quantityData = position.Quantity >= 0
                        ? new PositionQuantityData(position.Quantity, 0, 0, 0)
                        : new PositionQuantityData(0, position.Quantity, 0, 0);
                }
                else if (position.OrderSide == OrderSide.Buy && position.PositionTrackingDay != PositionTrackingDay.Yesterday)
                {
                    quantityData = new PositionQuantityData(position.Quantity, quantityData.Short, quantityData.LongYesterday, quantityData.ShortYesterday);
                }
                else if (position.OrderSide == OrderSide.Sell && position.PositionTrackingDay != PositionTrackingDay.Yesterday)
                {
                    quantityData = new PositionQuantityData(quantityData.Long, position.Quantity, quantityData.LongYesterday, quantityData.ShortYesterday);
                }
                else if (position.OrderSide == OrderSide.Buy && position.PositionTrackingDay == PositionTrackingDay.Yesterday)
                {
                    quantityData = new PositionQuantityData(quantityData.Long, quantityData.Short, position.Quantity, quantityData.ShortYesterday);
                }
                else if (position.OrderSide == OrderSide.Sell && position.PositionTrackingDay == PositionTrackingDay.Yesterday)
                {
                    quantityData = new PositionQuantityData(quantityData.Long, quantityData.Short, quantityData.LongYesterday, position.Quantity);
                }

                collectedPositions[position.Symbol] = quantityData;
            }
            return collectedPositions.Values;
        }

        /// <summary>
        /// Maps the inner values by position onto the four quantities. Example: Net with quantity
        /// -4 gives (0, -4, 0, 0). Detailed with Buy 7 and Sell 2 gives (7, 2, 0, 0). Only
        /// DetailedPerDay fills the yesterday slots.
        /// </summary>
        private PositionQuantityData calculatePositionQuantityData(IList<PositionData> positionDatas)
        {
            switch (_positionTrackingType)
            {
            case PositionTrackingType.Net:
            {
                // Expects net position to be netted
                PositionData positionData = positionDatas[0];
                if (positionData.Quantity >= 0)
                {
                    return new PositionQuantityData(positionData.Quantity, 0, 0, 0);
                }
                else
                {
                    return new PositionQuantityData(0, positionData.Quantity, 0, 0);
                }
            }
            case PositionTrackingType.Detailed:
            {
                PositionData positionDataBuy = positionDatas[0];
                PositionData positionDataSell = positionDatas[1];
                return new PositionQuantityData(positionDataBuy.Quantity, positionDataSell.Quantity, 0, 0);
            }
            case PositionTrackingType.DetailedPerDay:
            {
                PositionData positionDataBuyToday = positionDatas[0];
                PositionData positionDataSellToday = positionDatas[1];
                PositionData positionDataBuyYesterday = positionDatas[2];
                PositionData positionDataSellYesterday = positionDatas[3];

                return new PositionQuantityData(positionDataBuyToday.Quantity, positionDataSellToday.Quantity, positionDataBuyYesterday.Quantity, positionDataSellYesterday.Quantity);
            }
            default:
                // Not reached through Create, because createObservers already throws for any other
                // tracking type during construction.
                QUAREVIAUtils.Verify(false, "Invalid position tracking type: {0}", _positionTrackingType);
                return PositionQuantityData.Empty;
            }
        }
    }
}
