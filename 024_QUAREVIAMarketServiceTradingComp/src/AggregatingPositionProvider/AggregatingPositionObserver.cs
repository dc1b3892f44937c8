/*
 * Combines one or more position subscriptions for a symbol and account into a single position
 * stream. Create picks the underlying subscriptions from the tracking type, order side and
 * tracking day, then wraps their states in one composite state provider. Whenever that composite
 * state is Active, the child positions are summed into one PositionData with a quantity-weighted
 * average price. The result is stored in _last and raised through LastChanged. Release hands the
 * instance back to the owner's callback, and Unsubscribe detaches from and releases every child.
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
    internal sealed class AggregatingPositionObserver : IObserver<PositionData>, IUnsubscribable
    {
        /// <summary>
        /// Child subscriptions whose last values are aggregated; the list is null before Create
        /// fills it and after Unsubscribe.
        /// </summary>
        private List<IObserver<CompositePositionData>> _positionObservers;
        /// <summary>
        /// Composite of the children's observer states; the status it reports decides whether
        /// updates are aggregated.
        /// </summary>
        private CompositeObserverStateProvider _stateProvider;
        /// <summary>
        /// Callback supplied by the owner; Release only forwards to it and does not free anything
        /// itself.
        /// </summary>
        private readonly Action<AggregatingPositionObserver> _releaseMethod;
        /// <summary>
        /// Aggregated snapshot, starting as PositionData.Empty and recalculated only while the
        /// composite state is Active.
        /// </summary>
        private PositionData _last;

        #region "Constructors"

        private AggregatingPositionObserver(Action<AggregatingPositionObserver> releaseMethod)
        {
            _releaseMethod = releaseMethod;
            _last          = PositionData.Empty;
        }

        public static AggregatingPositionObserver Create(IPositionProvider positionProvider, string symbol, AccountId accountId, PositionTrackingType positionTrackingType, OrderSide orderSide, PositionTrackingDay positionTrackingDay, bool isPreferredSymbol, bool needQuoteUpdates, Action<AggregatingPositionObserver> releaseMethod)
        {
            // The instance is built before the try so that the catch can release it even if
            // building the children fails.
            AggregatingPositionObserver aggregatingPositionObserver = new AggregatingPositionObserver(releaseMethod);

            try
            {
                // ToList forces the lazy createObservers iterator, so its parameter-validation
                // exceptions and subscription failures are raised here inside the try and wrapped
                // below.
                aggregatingPositionObserver._positionObservers = createObservers(positionProvider, symbol, accountId, positionTrackingType, orderSide, positionTrackingDay, isPreferredSymbol, needQuoteUpdates).ToList();

                IList<IObserverStateProvider> stateProviders = new List<IObserverStateProvider>();
                foreach (IObserver<CompositePositionData> posObserver in aggregatingPositionObserver._positionObservers)
                {
                    stateProviders.Add(new ObserverStateProvider<CompositePositionData>(posObserver, string.Empty));
                    // Each child's updates are routed to onLastChanged, which re-aggregates all
                    // children rather than only the one that fired.
                    posObserver.LastChanged += aggregatingPositionObserver.onLastChanged;
                }

                aggregatingPositionObserver._stateProvider = CompositeObserverStateProvider.Create(stateProviders, StateAggregator.CreateStrongAggregator());
                aggregatingPositionObserver._stateProvider.StateChanged += aggregatingPositionObserver.onStateChanged;
                // The children may already be Active when subscribed, so the first aggregate is
                // computed now instead of waiting for an event.
                if (aggregatingPositionObserver._stateProvider.GetState().Status == ObserverStatus.Active)
                {
                    aggregatingPositionObserver._last = aggregatingPositionObserver.calculateLast();
                }

                return aggregatingPositionObserver;
            }
            catch (Exception ex)
            {
                // Undoes the partial setup through the owner's callback before the failure is
                // rethrown with the request parameters.
                aggregatingPositionObserver.Release();
                throw new OrdPosTrkException(string.Format("Failed to create aggregating position observer for symbol: {0} accountId: {1} positionTrackingType: {2}, order side: {3} position tracking day: {4}", symbol, accountId, positionTrackingType, orderSide, positionTrackingDay), ex);
            }
        }

        #endregion

        public void Release() { _releaseMethod(this); }

        public ObserverState GetState() { return _stateProvider.GetState(); }

        public PositionData GetLast() { return _last; }

        public event DataEventHandler<ObserverState> StateChanged;

        public event DataEventHandler<PositionData> LastChanged;

        /// <summary>
        /// Tolerates null fields and null children, so it can run on an instance that Create left
        /// half-built. Handlers are detached before each release so that late events do not reach
        /// this instance.
        /// </summary>
        public void Unsubscribe() {
            if (_stateProvider != null)
            {
                _stateProvider.StateChanged -= onStateChanged;
                _stateProvider.Release();
                _stateProvider = null;
            }

            if (_positionObservers == null)
                return;

            foreach (IObserver<CompositePositionData> posObserver in _positionObservers)
            {
                if (posObserver != null)
                {
                    posObserver.LastChanged -= onLastChanged;
                    posObserver.Release();
                }
            }

            _positionObservers.Clear();
            _positionObservers = null;
        }

        private void onStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            // On a state change, the aggregate is refreshed only if the new composite status is
            // Active, but the state event is forwarded in every case.
            if (_stateProvider.GetState().Status == ObserverStatus.Active)
            {
                _last = calculateLast();
            }
            StateChanged.SafeInvoke(this, e);
        }

        private void onLastChanged(object sender, DataEventArgs<CompositePositionData> e)
        {
            // Child updates are ignored until the composite state is Active, so subscribers never
            // receive an aggregate built from children that are not yet ready.
            if (_stateProvider.GetState().Status != ObserverStatus.Active)
                return;
            _last = calculateLast();
            LastChanged.SafeInvoke(this, new DataEventArgs<PositionData>(_last));
        }

        private PositionData calculateLast()
        {
            // Reads the current last value of every child in list order.
            List<PositionData> posDatas = _positionObservers.Select(observer => observer.GetLast().PositionData).ToList();

            return calculateAggregatedPositionData(posDatas);
        }

        /// <summary>
        /// Quantities are summed, flags are ORed, and the decimal places are the largest non-null
        /// value. The average price is weighted by quantity. For example, 10 at 100 and -4 at 110
        /// give a numerator of 1000 - 440 = 560 and a quantity of 6, so the average is about 93.33.
        /// Option, fit, spread and profit/loss values come from the first entry only.
        /// </summary>
        private PositionData calculateAggregatedPositionData(IEnumerable<PositionData> positionDatas)
        {
            decimal quantity        = default(decimal);
            double? oteSum          = 0.0;
            double? numerator       = 0.0;
            int? maxCurrencyDecimalPlaces = null;
            bool isOTECalculatedAsRequested = false;
            bool isCombinedPosition = false;
            bool wereManualFillsInvolved = false;

            // First throws on an empty sequence; createObservers either yields at least one
            // observer or throws.
            PositionData first = positionDatas.First();
            bool isOption = first.IsOption;
            bool isFit = first.IsFit;
            bool areSpreadPositions = first.IsSpreadPosition;
            double? profitLost = first.ProfitLost;
            foreach (PositionData positionData in positionDatas)
            {
                // If any constituent equals PositionData.Empty, that Empty value is the whole
                // result and partial sums are dropped.
                if (positionData == PositionData.Empty) return positionData;

                isOTECalculatedAsRequested |= positionData.IsOTECalculatedAsRequested;
                isCombinedPosition         |= positionData.IsCombinedPosition;
                wereManualFillsInvolved    |= positionData.WereManualFillsInvolved;
                quantity += positionData.Quantity;
                // Nullable addition: one null Ote makes the sum null for good, and the same
                // applies to the numerator when a nonzero quantity has a null AveragePrice.
                oteSum += positionData.Ote;
                // Nullable.Compare ranks null below any value, so null, 2, 4 gives 4, and nulls
                // never replace a known value.
                maxCurrencyDecimalPlaces = Nullable.Compare(maxCurrencyDecimalPlaces, positionData.CurrencyDecimalPlaces) > 0 ? maxCurrencyDecimalPlaces : positionData.CurrencyDecimalPlaces;

                numerator += positionData.Quantity != decimal.Zero ? decimal.ToDouble(positionData.Quantity) * positionData.AveragePrice : 0.0;
            }

            // A net quantity of zero yields a null average price instead of dividing by zero.
            double? averagePrice = quantity != decimal.Zero ? numerator / decimal.ToDouble(quantity) : default(double?);

            return new PositionData(quantity, oteSum, averagePrice, profitLost, maxCurrencyDecimalPlaces, isOption, isFit, 
                isOTECalculatedAsRequested, isCombinedPosition, wereManualFillsInvolved, areSpreadPositions);
        }

        private static IEnumerable<IObserver<CompositePositionData>> createObservers(IPositionProvider positionProvider, string symbol, AccountId accountId, PositionTrackingType positionTrackingType, OrderSide orderSide, PositionTrackingDay positionTrackingDay, bool isPreferredSymbol, bool needQuoteUpdates)
        {
            // OrderSide.None is only accepted together with Today; any other day with None is
            // rejected for every tracking type.
            if (orderSide == OrderSide.None && positionTrackingDay != PositionTrackingDay.Today)
            {
                throw new OrdPosTrkException(string.Format("Invalid combination of parameters: order side {0}, position tracking day {1}", orderSide, positionTrackingDay));
            }

            switch (positionTrackingType)
            {
                // By-account tracking only has a Today total across both sides. Requests for a
                // specific side get a constant observer whose value is
                // CompositePositionData.Empty.
                case PositionTrackingType.ByAccount:
                    if (orderSide == OrderSide.None && positionTrackingDay == PositionTrackingDay.Today)
                    {
                        yield return positionProvider.Subscribe(symbol, accountId, positionTrackingType,
                                                                orderSide, positionTrackingDay, isPreferredSymbol,
                                                                needQuoteUpdates, false);
                    }
                    else
                    {
                        yield return new ConstantObserver<CompositePositionData>(CompositePositionData.Empty);
                    }
                    break;
                // For a specific side, Today subscribes that side directly, and other days get the
                // constant empty observer. None subscribes Sell and BuyCover separately, so the
                // two are added together.
                case PositionTrackingType.ByAccountAndOrderSide:
                    if (positionTrackingDay != PositionTrackingDay.Today)
                    {
                        yield return new ConstantObserver<CompositePositionData>(CompositePositionData.Empty);
                    }
                    else if (orderSide == OrderSide.None)
                    {
                        yield return positionProvider.Subscribe(symbol, accountId, positionTrackingType, OrderSide.Sell, positionTrackingDay, isPreferredSymbol,
                                                                needQuoteUpdates, false);
                        yield return positionProvider.Subscribe(symbol, accountId, positionTrackingType, OrderSide.BuyCover, positionTrackingDay, isPreferredSymbol,
                                                                needQuoteUpdates, false);
                    }
                    else
                    {
                        yield return positionProvider.Subscribe(symbol, accountId, positionTrackingType, orderSide, positionTrackingDay, isPreferredSymbol, needQuoteUpdates, false);
                    }
                    break;
                // Here Today is not subscribed directly but assembled from the Yesterday and Older
                // buckets. With None, both sides of both buckets are used, giving four
                // subscriptions. With a side, two subscriptions are used. Any other day is
                // subscribed as given.
                case PositionTrackingType.ByAccountAndPositionTrackingDay:
                    if (orderSide == OrderSide.None && positionTrackingDay == PositionTrackingDay.Today)
                    {
                        yield return positionProvider.Subscribe(symbol, accountId, positionTrackingType, OrderSide.Sell,
                                                                PositionTrackingDay.Yesterday, isPreferredSymbol,
                                                                needQuoteUpdates, false);
                        yield return positionProvider.Subscribe(symbol, accountId, positionTrackingType, OrderSide.BuyCover,
                                                                PositionTrackingDay.Yesterday, isPreferredSymbol,
                                                                needQuoteUpdates, false);
                        yield return positionProvider.Subscribe(symbol, accountId, positionTrackingType, OrderSide.Sell,
                                                                PositionTrackingDay.Older, isPreferredSymbol,
                                                                needQuoteUpdates, false);
                        yield return positionProvider.Subscribe(symbol, accountId, positionTrackingType, OrderSide.BuyCover,
                                                                PositionTrackingDay.Older, isPreferredSymbol,
                                                                needQuoteUpdates, false);
                    }
                    else if (positionTrackingDay == PositionTrackingDay.Today)
                    {
                        yield return positionProvider.Subscribe(symbol, accountId, positionTrackingType, orderSide, PositionTrackingDay.Yesterday, isPreferredSymbol, needQuoteUpdates, false);
                        yield return positionProvider.Subscribe(symbol, accountId, positionTrackingType, orderSide, PositionTrackingDay.Older, isPreferredSymbol, needQuoteUpdates, false);
                    }
                    else
                    {
                        yield return positionProvider.Subscribe(symbol, accountId, positionTrackingType, orderSide, positionTrackingDay, isPreferredSymbol, needQuoteUpdates, false);
                    }
                    break;
                default:
                    // Unknown tracking types fail on enumeration, which happens inside Create's
                    // try.
                    throw new OrdPosTrkException(string.Format("Invalid position tracking type {0}", positionTrackingType));
            }
        }
    }
}
