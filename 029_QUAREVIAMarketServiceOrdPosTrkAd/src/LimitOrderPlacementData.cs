/*
 * Placement request for a limit order. It forwards every common argument to OrderPlacementData
 * with the order type fixed to OrderType.Limit, and adds a limit price. Together with its trailing
 * subclass, it is the only placement type here that passes a caller-given visible iceberg size on;
 * the market, stop and stop-limit types pass zero.
 */
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public class LimitOrderPlacementData : OrderPlacementData
    {
        public LimitOrderPlacementData(
            string clientOrderId,
            OrderSide side,
            string symbol,
            AccountId accountId,
            decimal size,
            decimal visibleIcebergSize,
            double limitPrice,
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
                OrderType.Limit,
                side,
                symbol,
                accountId,
                size,
                visibleIcebergSize,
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
            LimitPrice = limitPrice;
        }

        public double LimitPrice { get; private set; }

        /// <summary>
        /// Nests the base class's string under "Base" before the limit price, so a subclass that
        /// does the same produces nested output.
        /// </summary>
        public override string ToString()
        {
            return new ToStringUtility(typeof(LimitOrderPlacementData))
                .Append("Base", base.ToString())
                .Append("LimitPrice", LimitPrice)
                .ToString();
        }
    }
}
