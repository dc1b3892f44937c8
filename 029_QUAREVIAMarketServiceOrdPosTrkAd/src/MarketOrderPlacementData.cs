/*
 * Placement request for a market order that adds no fields of its own. The constructor forwards
 * its arguments to OrderPlacementData with OrderType.Market and a visible iceberg size of
 * decimal.Zero, so this type holds no price and no iceberg portion.
 */
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public sealed class MarketOrderPlacementData : OrderPlacementData
    {
        /// <summary>
        /// Has no visibleIcebergSize or price parameter, so a caller switching from a limit request
        /// must drop those arguments; the class is sealed, so no subclass adds them back.
        /// </summary>
        public MarketOrderPlacementData(
            string clientOrderId,
            OrderSide side,
            string symbol,
            AccountId accountId,
            decimal size,
            OrderPlacementInterfaceId orderPlacementInterfaceId,
            OrderDuration duration,
            ExecuteInstructions executeInstructions,
            AggressiveFlag aggressiveFlag,
			string algoStrategy,
            OrderSpeculationType orderSpeculationType,
            OrderFillEffect orderFillEffect,
            ExtendedOrderSide extendedOrderSide,
            string orderLocateId)
            : base(clientOrderId,
                OrderType.Market,
                side,
                symbol,
                accountId,
                size,
                decimal.Zero,
                orderPlacementInterfaceId,
                duration,
                executeInstructions,
                aggressiveFlag,
				algoStrategy,
                orderSpeculationType,
                orderFillEffect,
                extendedOrderSide,
				orderLocateId)
        {
        }
    }
}
