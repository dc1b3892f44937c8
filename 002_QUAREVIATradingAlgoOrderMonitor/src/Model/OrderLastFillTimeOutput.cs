/*
 * Exposes the time of the order's last fill. The raw value is LastFillTime as is. The text is that
 * time rendered by the order graphics service's GMT formatter.
 */
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using System;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class OrderLastFillTimeOutput : OrderValueOutputBase<DateTime>
    {
        public OrderLastFillTimeOutput(IOrderGraphics orderGraphics, IOrderState orderState)
        {
            _orderGraphics = orderGraphics;
            Update(orderState);
        }

        protected override DateTime GetValue(IOrderState orderState)
            => orderState.LastFillTime;

        protected override string GetFormattedValue(IOrderState orderState)
        {
            // An order with no fills shows an empty cell, although the raw value still returns
            // LastFillTime.
            if (orderState.FillCount == 0)
            {
                return string.Empty;
            }

            return _orderGraphics.GetGmtText(orderState.LastFillTime);
        }

        private readonly IOrderGraphics _orderGraphics;
    }
}
