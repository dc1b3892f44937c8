/*
 * Exposes the placed order's speculation type. The raw value is the enum itself. The text is the
 * name that the order graphics service gives that enum. The graphics service is stored before the
 * constructor calls Update.
 */
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using System;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class OrderSpeculationTypeOutput : OrderValueOutputBase<Enum>
    {
        public OrderSpeculationTypeOutput(IOrderGraphics orderGraphics, IOrderState orderState)
        {
            _orderGraphics = orderGraphics;
            Update(orderState);
        }

        protected override Enum GetValue(IOrderState orderState)
            => orderState.PlacedOrder.OrderSpeculationType;

        protected override string GetFormattedValue(IOrderState orderState)
            => _orderGraphics.GetOrderSpeculationTypeName(orderState.PlacedOrder.OrderSpeculationType);

        private readonly IOrderGraphics _orderGraphics;
    }
}
