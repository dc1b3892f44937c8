/*
 * Exposes how much of the order is still open. The raw value is RemainSize as a decimal. The
 * displayed text comes from the order graphics service, which is given the order state after
 * OrderProviderFactory.Unwrap.
 */
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class OrderRemainingSizeOutput : OrderValueOutputBase<decimal>
    {
        public OrderRemainingSizeOutput(IOrderGraphics orderGraphics, IOrderState orderState)
        {
            _orderGraphics = orderGraphics;
            Update(orderState);
        }

        protected override decimal GetValue(IOrderState orderState)
            => orderState.RemainSize;

        protected override string GetFormattedValue(IOrderState orderState)
            => _orderGraphics.GetOrderRemainingSizeText(OrderProviderFactory.Unwrap(orderState));

        private readonly IOrderGraphics _orderGraphics;
    }
}
