/*
 * One subscription to CompositePositionData for a contract and account, with tracking type, side,
 * tracking day and switches for preferred symbol, quote updates and outright clearing positions.
 */
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface IPositionProvider
    {
        IObserver<CompositePositionData> Subscribe(string contract, AccountId accountId,
            PositionTrackingType positionTrackingType, OrderSide orderSide, PositionTrackingDay positionTrackingDay,
            bool isPreferredSymbol, bool needQuoteUpdates, bool needOutrightClearingPositions);
    }
}
