using System.Collections.Generic;

using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    /// <summary>
    /// Places, modifies and cancels orders. OrderSide here is the contract enum, since the
    /// enclosing namespace takes precedence over the using directive.
    /// </summary>
    public interface ITradeRouting
    {
        void PlaceMarketOrder(string contract, decimal quantity, OrderSide orderSide, OrderFillEffect fillEffect);
        /// <summary>
        /// executionPattern is the string made by ILimitExecutionPattern.Serialize.
        /// </summary>
        void PlaceLimitOrder(string contract, decimal quantity, OrderSide orderSide, double price, string executionPattern, OrderFillEffect fillEffect);

        /// <summary>
        /// Check this before ModifyOrder; IsOrderHang gives the related state where the order
        /// cannot be changed right now.
        /// </summary>
        bool CanOrderBeModified(IOrderState order);

        /// <summary>
        /// Determines whether order can't be immediately canceled or modified.
        /// </summary>
        bool IsOrderHang(IOrderState order);

        /// <summary>
        /// Modifies order price and/or size.
        /// </summary>
        /// <param name="order">Original order to modify.</param>
        /// <param name="newOrderPrice">New modified order price (can be null if price doesn't needed to be modified).</param>
        /// <param name="newOrderSize">New modified order size (can be null if size doesn't needed to be modified).</param>
        /// <param name="positionSizes">List of existed instrument positions.</param>
        void ModifyOrder(IOrderState order, double? newOrderPrice, decimal? newOrderSize, IEnumerable<PositionQuantityData> positionSizes);

        /// <summary>
        /// Cancels every order on one side of a contract; the interface id names where the request
        /// comes from.
        /// </summary>
        void CancelOrders(string contract, OrderSide orderSide, AllOrdersCancellationInterfaceId allOrdersCancellationInterfaceId);
        /// <summary>
        /// invertCancellationInstruction reverses the cancellation behaviour that would otherwise
        /// apply to this order.
        /// </summary>
        void CancelOrder(IOrderState order, bool invertCancellationInstruction);

        ILimitExecutionPattern GetLimitExecutionPattern();

        /// <summary>
        /// Lookup least or most liquid (depending on best ask size/best bid size)
        /// of two active legs or all the legs of spread.
        /// </summary>
        /// <returns>
        /// Returns false if failed to determine liquidity.
        /// </returns>
        bool GetMostLeastLiquidLegs(string symbol, out int mostLiquidLeg, out int leastLiquidLeg);
    }
}
