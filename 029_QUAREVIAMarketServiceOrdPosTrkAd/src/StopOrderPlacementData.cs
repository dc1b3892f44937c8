/*
 * Placement request for a stop order. It forwards the common arguments to OrderPlacementData with
 * OrderType.Stop and a visible iceberg size of zero, and adds a stop price. The class is not
 * sealed; TrailingStopOrderPlacementData extends it.
 */
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public class StopOrderPlacementData : OrderPlacementData
    {
        /// <summary>
        /// Unlike the limit request, it has no visibleIcebergSize parameter, so a stop order here
        /// cannot carry an iceberg portion.
        /// </summary>
        public StopOrderPlacementData(
            string clientOrderId,
            OrderSide side,
            string symbol,
            AccountId accountId,
            decimal size,
            double stopPrice,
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
                OrderType.Stop,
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
            StopPrice = stopPrice;
        }

        public double StopPrice { get; private set; }

        /// <summary>
        /// The base class output is nested under "Base", followed by the stop price; the trailing
        /// subclass wraps this string again.
        /// </summary>
        public override string ToString()
        {
            return new ToStringUtility(typeof(StopOrderPlacementData))
                .Append("Base", base.ToString())
                .Append("StopPrice", StopPrice)
                .ToString();
        }
    }
}
