/*
 * Exposes the algo strategy of the order as placed, using the same string as both the raw value
 * and the displayed text, and calls Update with the given order state when constructed.
 */
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class OrderAlgoStrategyOutput : OrderValueOutputBase<string>
    {
        public OrderAlgoStrategyOutput(IOrderState orderState) => Update(orderState);

        protected override string GetValue(IOrderState orderState)
            => orderState.PlacedOrder.AlgoStrategy;

        protected override string GetFormattedValue(IOrderState orderState)
            => GetValue(orderState);
    }
}
