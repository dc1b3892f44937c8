/*
 * Exposes when the order was placed. The raw value is the PlaceTime DateTime, used as is. The text
 * is that same time rendered by the order graphics service's GMT formatter. The constructor calls
 * Update after storing the service.
 */
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using System;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class OrderPlaceTimeOutput : OrderValueOutputBase<DateTime>
    {
        public OrderPlaceTimeOutput(IOrderGraphics orderGraphics, IOrderState orderState)
        {
            _orderGraphics = orderGraphics;
            Update(orderState);
        }

        protected override DateTime GetValue(IOrderState orderState) => orderState.PlaceTime;

        protected override string GetFormattedValue(IOrderState orderState)
            => _orderGraphics.GetGmtText(orderState.PlaceTime);

        private readonly IOrderGraphics _orderGraphics;
    }
}
