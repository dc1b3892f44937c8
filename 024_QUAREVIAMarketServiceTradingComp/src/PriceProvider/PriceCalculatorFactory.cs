/*
 * Factory that returns a new PriceCalculator on every Create call and holds no state of its own.
 */
using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;

namespace QUAREVIA.Market.Service.TradingComponents.PriceProvider
{
    internal sealed class PriceCalculatorFactory : IPriceCalculatorFactory
    {
        public IPriceCalculator Create()
        {
            return new PriceCalculator();
        }
    }
}
