/*
 * Declares subscriptions to aggregated position data for a contract and account; both overloads
 * return an observer and differ in the data type delivered and the filters taken.
 */
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;

namespace QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider
{
    public interface IAggregatingPositionProvider
    {
        /// <summary>
        /// Filters by order side and tracking day, delivering PositionData.
        /// </summary>
        IObserver<PositionData> Subscribe(string contract, AccountId accountId,
                                          PositionTrackingType positionTrackingType, OrderSide orderSide,
                                          PositionTrackingDay positionTrackingDay, bool isPreferredSymbol,
                                          bool needQuoteUpdates);

        /// <summary>
        /// Omits side and day, delivering composite quantities, optionally including outright
        /// clearing positions.
        /// </summary>
        IObserver<CompositePositionQuantityData> Subscribe(string contract, AccountId accountId,
                                                           PositionTrackingType positionTrackingType, bool isPreferredSymbol, bool needQuoteUpdates, bool needOutrightClearingPositions);
    }
}
