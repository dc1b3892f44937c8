using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Trading.FxQuoteboard.ModelContract;

namespace QUAREVIA.Trading.FxQuoteboard.Controller
{
    /// <summary>
    /// Output of a row that has no price output (an unresolved symbol): never subscribed, empty
    /// price data.
    /// </summary>
    internal sealed class EmptyPriceOutput : IFxQuoteboardOutput<PriceData>
    {
        public PriceData GetValue()
        {
            return PriceData.Empty;
        }

        public ValueRequestState State
        {
            get { return ValueRequestState.NotSubscribed; }
        }
    }
}
