namespace QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider
{
    /// <summary>
    /// Responsible for creation of new instances of <see cref="IPriceCalculator"/>.
    /// </summary>
    public interface IPriceCalculatorFactory
    {
        /// <summary>
        /// Returns a new calculator; tick size data and origin price are then set on it.
        /// </summary>
        IPriceCalculator Create();
    }
}
