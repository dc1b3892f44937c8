/*
 * Exposes the duration of the placed order. The raw value is the duration enum itself. The
 * displayed text comes from the order graphics service, which is given the order state after
 * OrderProviderFactory.Unwrap.
 */
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using System;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class OrderDurationOutput : OrderValueOutputBase<Enum>
    {
        public OrderDurationOutput(IOrderGraphics orderGraphics, IOrderState orderState)
        {
            _orderGraphics = orderGraphics;

            Update(orderState);
        }

        protected override Enum GetValue(IOrderState orderState)
            => orderState.PlacedOrder.Duration;

        protected override string GetFormattedValue(IOrderState orderState)
            => _orderGraphics.GetOrderDurationText(OrderProviderFactory.Unwrap(orderState));

        private readonly IOrderGraphics _orderGraphics;
    }
}
