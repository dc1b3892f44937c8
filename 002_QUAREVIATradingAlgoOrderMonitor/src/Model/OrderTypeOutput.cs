/*
 * Order output whose raw value is the order's Type enum and whose display text comes from the
 * order graphics service for the unwrapped order state.
 */
using System;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class OrderTypeOutput : OrderValueOutputBase<Enum>
    {
        private readonly IOrderGraphics _orderGraphics;

        public OrderTypeOutput(IOrderGraphics orderGraphics, IOrderState orderState)
        {
            // Assigned before Update because Update calls GetFormattedValue, which needs the
            // graphics service.
            _orderGraphics = orderGraphics;
            Update(orderState);
        }

        protected override Enum GetValue(IOrderState orderState)
        {
            return orderState.Type;
        }

        protected override string GetFormattedValue(IOrderState orderState)
        {
            return _orderGraphics.GetOrderTypeText(OrderProviderFactory.Unwrap(orderState));
        }
    }
}
