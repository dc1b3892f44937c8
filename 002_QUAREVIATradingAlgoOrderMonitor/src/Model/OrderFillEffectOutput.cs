/*
 * Exposes the placed order's fill effect. The raw value is the enum itself. The text is the name
 * the order graphics service gives that enum. The graphics service is stored before the
 * constructor calls Update.
 */
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using System;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class OrderFillEffectOutput : OrderValueOutputBase<Enum>
    {
        public OrderFillEffectOutput(IOrderGraphics orderGraphics, IOrderState orderState)
        {
            _orderGraphics = orderGraphics;

            Update(orderState);
        }

        protected override Enum GetValue(IOrderState orderState)
            => orderState.PlacedOrder.OrderFillEffect;

        protected override string GetFormattedValue(IOrderState orderState)
            => _orderGraphics.GetOrderFillEffectName(orderState.PlacedOrder.OrderFillEffect);

        private readonly IOrderGraphics _orderGraphics;
    }
}
