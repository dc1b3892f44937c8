/*
 * Order output whose value and display text are both the order's Symbol string, captured at
 * construction through Update and refreshed by later Update calls.
 */
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class OrderSymbolOutput : OrderValueOutputBase<string>
    {
        public OrderSymbolOutput(IOrderState orderState)
        {
            Update(orderState);
        }

        protected override string GetValue(IOrderState orderState)
        {
            return orderState.Symbol;
        }

        protected override string GetFormattedValue(IOrderState orderState)
        {
            return GetValue(orderState);
        }
    }
}
