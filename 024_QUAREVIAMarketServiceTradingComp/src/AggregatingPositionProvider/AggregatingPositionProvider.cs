/*
 * Hands out shared position observers, one instance per distinct set of subscription parameters.
 * Two keyed caches build instances on first request, one for aggregated positions and one for
 * quantity data. Each instance gets a release callback that decrements its cache reference when a
 * subscriber calls Release.
 */
using QUAREVIA.Framework.Core.Cache.ReferenceCache;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;
using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;

namespace QUAREVIA.Market.Service.TradingComponents.AggregatingPositionProvider
{
    public sealed class AggregatingPositionProvider : IAggregatingPositionProvider
    {
        private readonly IPositionProvider _positionProvider;
        /// <summary>
        /// Keyed by the full parameter set, so equal requests share one
        /// AggregatingPositionObserver.
        /// </summary>
        private readonly ObserverKeyedCache<PositionObserverIdentityKey, AggregatingPositionObserver> _aggregatingPositionObserverCache;
        private readonly ObserverKeyedCache<PositionObserverIdentityKey, PositionQuantityDataObserver> _positionQuantityObserverCache;
        public AggregatingPositionProvider(IOrdPosTrkAdapter ordPosTrkAdapter)
        {
            _positionProvider = ordPosTrkAdapter.PositionProvider;
            // The factory runs only when the cache has no item for the key; the key's fields
            // become the Create arguments.
            _aggregatingPositionObserverCache = new ObserverKeyedCache<PositionObserverIdentityKey, AggregatingPositionObserver>(
                key =>
                AggregatingPositionObserver.Create(_positionProvider, key.Contract, key.AccountId,
                                                   key.PositionTrackingType, key.OrderSide,
                                                   key.PositionTrackingDay,
                                                   key.IsPreferredSymbol, key.NeedQuoteUpdates,
                                                   releasePositionAggregatingObserver));
            // Separate cache, so a key equal to one in the aggregating cache still maps to its own
            // quantity observer.
            _positionQuantityObserverCache = new ObserverKeyedCache<PositionObserverIdentityKey, PositionQuantityDataObserver>(
                key =>
                PositionQuantityDataObserver.Create(_positionProvider, key.Contract, key.AccountId,
                                                   key.PositionTrackingType,
                                                   key.IsPreferredSymbol, key.NeedQuoteUpdates, key.NeedOutrightClearingPositions,
                                                   releasePositionQuantityDataObserver));
        }

        public IObserver<PositionData> Subscribe(string contract, AccountId accountId, PositionTrackingType positionTrackingType, OrderSide orderSide, PositionTrackingDay positionTrackingDay, bool isPreferredSymbol, bool needQuoteUpdates)
        {
            // The final key field, the outright-clearing flag, is always false for aggregated
            // position requests.
            PositionObserverIdentityKey observerKey = new PositionObserverIdentityKey(contract, accountId, positionTrackingType, orderSide, positionTrackingDay, isPreferredSymbol, needQuoteUpdates, false);

            // Returns the existing instance for an equal key or creates one; Create failures
            // arrive as OrdPosTrkException.
            AggregatingPositionObserver observer = _aggregatingPositionObserverCache.GetOrCreateItem(observerKey);

            Log.Debug("[AggregatingPositionProvider.Subscribe] Instance with HashCode:{0} returned for requested key: {1}.", observer.GetHashCode(), observerKey);

            return observer;
        }

        public IObserver<CompositePositionQuantityData> Subscribe(string contract, AccountId accountId, PositionTrackingType positionTrackingType, bool isPreferredSymbol, bool needQuoteUpdates, bool needOutrightClearingPositions)
        {
            // Quantity subscriptions have no side or day choice, so OrderSide.None and Today fill
            // those key fields.
            PositionObserverIdentityKey observerKey = new PositionObserverIdentityKey(contract, accountId, positionTrackingType, OrderSide.None, PositionTrackingDay.Today, isPreferredSymbol, needQuoteUpdates, needOutrightClearingPositions);

            PositionQuantityDataObserver observer = _positionQuantityObserverCache.GetOrCreateItem(observerKey);

            Log.Debug("[AggregatingPositionProvider.Subscribe] Instance with HashCode:{0} returned for requested key: {1}.", observer.GetHashCode(), observerKey);

            return observer;
        }

        /// <summary>
        /// Wired into every AggregatingPositionObserver as its release method, so each subscriber's
        /// Release returns one reference to the cache.
        /// </summary>
        private void releasePositionAggregatingObserver(AggregatingPositionObserver observer)
        {
            _aggregatingPositionObserverCache.ReleaseReference(observer);

            Log.Debug("[AggregatingPositionProvider.releasePositionAggregatingObserver] Reference count of instance with HashCode:{0} decrecmented.", observer.GetHashCode());
        }

        /// <summary>
        /// Same release path for quantity observers, applied to their own cache.
        /// </summary>
        private void releasePositionQuantityDataObserver(PositionQuantityDataObserver observer)
        {
            _positionQuantityObserverCache.ReleaseReference(observer);

            Log.Debug("[AggregatingPositionProvider.releasePositionQuantityDataObserver] Reference count of instance with HashCode:{0} decrecmented.", observer.GetHashCode());
        }
    }
}
