/*
 * Exposes the order side. The raw value is reduced to a private four-value enum that merges the
 * extended side and the plain side. The displayed text comes from the order graphics service,
 * which is given the unwrapped order state.
 */
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using System;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class OrderSideOutput : OrderValueOutputBase<Enum>
    {
        public OrderSideOutput(IOrderGraphics orderGraphics, IOrderState orderState)
        {
            _orderGraphics = orderGraphics;

            Update(orderState);
        }

        protected override Enum GetValue(IOrderState orderState)
        {
            // Short takes precedence: when ExtendedSide is Short, Side is not examined at all.
            if (orderState.ExtendedSide == QUAREVIA.Market.Service.OrdPosTrkAdapterContract.ExtendedOrderSide.Short)
            {
                return ExtendedOrderSide.Short;
            }

            switch (orderState.Side)
            {
                case Market.Service.OrdPosTrkAdapterContract.OrderSide.Buy:
                    return ExtendedOrderSide.Buy;
                case Market.Service.OrdPosTrkAdapterContract.OrderSide.Sell:
                    return ExtendedOrderSide.Sell;
            }

            // Any Side other than Buy or Sell yields Undefined rather than an exception.
            return ExtendedOrderSide.Undefined;
        }

        protected override string GetFormattedValue(IOrderState orderState)
            => _orderGraphics.GetOrderSideText(OrderProviderFactory.Unwrap(orderState));

        /// <summary>
        /// Gives the raw value its own numbering, independent of the contract enums: Undefined 0,
        /// Buy 1, Sell 2, Short 3.
        /// </summary>
        private enum ExtendedOrderSide
        {
            Undefined = 0,
            Buy = 1,
            Sell = 2,
            Short = 3
        }

        private readonly IOrderGraphics _orderGraphics;
    }
}
