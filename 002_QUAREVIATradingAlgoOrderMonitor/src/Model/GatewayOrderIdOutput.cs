/*
 * Exposes the order's gateway order id, using the same string as both the raw value and the
 * displayed text, and calls Update with the given order state when constructed.
 */
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class GatewayOrderIdOutput : OrderValueOutputBase<string>
    {
        public GatewayOrderIdOutput(IOrderState orderState) => Update(orderState);

        protected override string GetValue(IOrderState orderState)
            => orderState.GatewayOrderId;

        protected override string GetFormattedValue(IOrderState orderState)
            => GetValue(orderState);
    }
}
