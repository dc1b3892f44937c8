/*
 * Placement request for a stop-limit order. The constructor forwards the common arguments to
 * OrderPlacementData with OrderType.StopLimit and a visible iceberg size of zero, then stores a
 * stop price and a limit price. The class is not sealed; TrailingStopLimitOrderPlacementData
 * derives from it and reuses this constructor.
 */
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public class StopLimitOrderPlacementData : OrderPlacementData
    {
        /// <summary>
        /// Stop price comes before limit price in the parameter list; both are doubles, so swapping
        /// them still compiles.
        /// </summary>
        public StopLimitOrderPlacementData(
            string clientOrderId,
            OrderSide side,
            string symbol,
            AccountId accountId,
            decimal size,
            double stopPrice,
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
                OrderType.StopLimit,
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
            LimitPrice = limitPrice;
        }

        public double StopPrice { get; private set; }

        public double LimitPrice { get; private set; }

        /// <summary>
        /// Appends LimitPrice before StopPrice, the reverse of the constructor order, after the
        /// base string nested under "Base".
        /// </summary>
        public override string ToString()
        {
            return new ToStringUtility(typeof(StopLimitOrderPlacementData))
                .Append("Base", base.ToString())
                .Append("LimitPrice", LimitPrice)
                .Append("StopPrice", StopPrice)
                .ToString();
        }
    }
}
