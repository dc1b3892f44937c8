/*
 * Two position actions with the same parameters, liquidate and reverse, for a symbol and account,
 * each tagged with a speculation type and a placement interface id.
 */
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface IPositionManager
    {
        void LiquidatePosition(string symbol, AccountId accountId, OrderSpeculationType orderSpeculationType,
            OrderPlacementInterfaceId orderPlacementInterfaceId);

        void ReversePosition(string symbol, AccountId accountId, OrderSpeculationType orderSpeculationType,
            OrderPlacementInterfaceId orderPlacementInterfaceId);
    }
}
