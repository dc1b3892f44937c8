/*
 * Trailing variant of the stop-limit request. The stop and limit prices go to
 * StopLimitOrderPlacementData, so the order type stays OrderType.StopLimit and the visible iceberg
 * size stays zero. A trailing stop price, a trailing limit price and a trailing stop offset are
 * stored here.
 */
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public sealed class TrailingStopLimitOrderPlacementData : StopLimitOrderPlacementData
    {
        /// <summary>
        /// Five adjacent double parameters run stopPrice, limitPrice, trailingStopPrice,
        /// trailingLimitPrice, trailingStopOffset; any two can be swapped without a compile error,
        /// and none is validated here.
        /// </summary>
        public TrailingStopLimitOrderPlacementData(
            string clientOrderId,
            OrderSide side,
            string symbol,
            AccountId accountId,
            decimal size,
            double stopPrice,
            double limitPrice,
            double trailingStopPrice,
            double trailingLimitPrice,
            double trailingStopOffset,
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
                side,
                symbol,
                accountId,
                size,
                stopPrice,
                limitPrice,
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
            // There is a trailing limit price but no trailing limit offset; only the stop side
            // carries an offset.
            TrailingStopPrice = trailingStopPrice;
            TrailingLimitPrice = trailingLimitPrice;
            TrailingStopOffset = trailingStopOffset;
        }

        public double TrailingStopPrice { get; private set; }

        public double TrailingLimitPrice { get; private set; }

        public double TrailingStopOffset { get; private set; }

        /// <summary>
        /// Output nests three levels: this type, then the stop-limit string under "Base", then the
        /// OrderPlacementData string inside that.
        /// </summary>
        public override string ToString()
        {
            return new ToStringUtility(typeof(TrailingStopLimitOrderPlacementData))
                .Append("Base", base.ToString())
                .Append("TrailingStopPrice", TrailingStopPrice)
                .Append("TrailingLimitPrice", TrailingLimitPrice)
                .Append("TrailingStopOffset", TrailingStopOffset)
                .ToString();
        }
    }
}
