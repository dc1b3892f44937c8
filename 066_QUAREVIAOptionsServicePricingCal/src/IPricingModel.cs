namespace QUAREVIA.Options.Service.PricingCalculators
{
    /// <summary>
    /// Interface that describes pricing model to be used in pricing engine
    /// </summary>
    /// <typeparam name="PricingInput">Type of input data for the pricing model</typeparam>
    public interface IPricingModel<PricingInput>
    {
        /// <summary>
        /// Initializes pricing model
        /// </summary>
        /// <param name="inData">Input data for intended price calculations</param>
        void Accept(PricingInput inData);

        /// <summary>
        /// Calculates theoretical price
        /// </summary>
        /// <returns>Theoretical price</returns>
        double CalculateTheoV();

        /// <summary>
        /// Calculates delta greek
        /// </summary>
        /// <returns>Delta greek</returns>
        double CalculateDelta();

        /// <summary>
        /// Calculates gamma greek
        /// </summary>
        /// <returns>Gamma greek</returns>
        double CalculateGamma();

        /// <summary>
        /// Calculates vega greek
        /// </summary>
        /// <returns>Vega greek</returns>
        double CalculateVega();

        /// <summary>
        /// Calculates theta greek
        /// </summary>
        /// <returns>Theta greek</returns>
        double CalculateTheta();

        /// <summary>
        /// Calculates rho greek
        /// </summary>
        /// <returns>Rho greek</returns>
        double CalculateRho();

        /// <summary>
        /// Calculates implied volatility
        /// </summary>
        /// <param name="optionPrice"> Option price to be implied</param>
        /// <returns>Requested implied volatility</returns>
        double CalculateImpliedVolatility(double optionPrice);
    }

    /// <summary>
    /// Underlying types 
    /// </summary>
    public enum UnderlyingType : byte
    {
        /// <summary>
        /// Stock
        /// </summary>
        Stock = 0,

        /// <summary>
        /// Futures
        /// </summary>
        Futures,

        /// <summary>
        /// Currency
        /// </summary>
        Currency
    }
}
