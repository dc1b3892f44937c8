using QUAREVIA.Framework.Math.NumericalMethods.Distribution;

namespace QUAREVIA.Options.Service.PricingCalculators.NumericalGreekSupport
{
    /// <summary>
    /// Pricing data that do not depend explicitly on independent 
    /// variables of input data are initialized by Accept method only once
    /// for all subsequent consecutive recalculations with different values 
    /// of necessary independent variables.
    /// Thus, the numerical procedure for calculation of greek doesn't contain
    /// the redundant calculation parts applied in the corresponding IPricingModel implementation.
    /// The latter may happen if greek is calculated separately instead of using common Greeks Metadata product.
    /// </summary>
    /// <typeparam name="PricingInput">
    /// Input data that must be in agreement with the exotic option whose pricing metadata product numerical greek is requested.
    /// </typeparam>
    internal interface ITheoVCalculator<PricingInput>
    {
        /// <summary>
        /// Gets the initial underlying security price (taken from last accepted pricing data)
        /// </summary>
        double UnderlyingPrice { get; }

        /// <summary>
        /// Gets the initial time to expiration (taken from last accepted pricing data)
        /// </summary>
        double TimeToExpiration { get; }

        /// <summary>
        /// Gets the initial interest rate (taken from last accepted pricing data)
        /// </summary>
        double InterestRate { get; }

        /// <summary>
        /// Gets the initial volatility (taken from last accepted pricing data)
        /// </summary>
        double Volatility { get; }

        /// <summary>
        /// Sets and gets the cumulative normal distribution calculator that is used to calculate cumulative normal distribution values in high precision.
        /// </summary>
        /// <remarks>Value must not be equal to null or it is ignored.</remarks>
        CumulativeNormalDistribution CumulativeNormalDistribution { get; set; }

        /// <summary>
        /// Initializes input data that does not have explicit dependency on independent variables.
        /// </summary>
        void Accept(PricingInput inData);
        
        /// <summary>
        /// Calculates theoretical option price using internal data as default
        /// </summary>
        /// <returns>Calculated theoretical price of the option</returns>
        double Calculate();

        /// <summary>
        /// Calculates theoretical option price by given underlying price, with all other data internal.
        /// </summary>
        /// <param name="underlyingPrice">Underlying security price.</param>
        /// <returns>Calculated theoretical price of the option</returns>
        double CalculateByUnderlyingPrice(double underlyingPrice);

        /// <summary>
        /// Calculates theoretical option price by given volatility, with all other data internal.
        /// </summary>
        /// <param name="volatility">Volatility.</param>
        /// <returns>Calculated theoretical price of the option</returns>
        double CalculateByVolatility(double volatility);

        /// <summary>
        /// Calculates theoretical option price by given time to expiration, with all other data internal.
        /// </summary>
        /// <param name="timeToExpiration">Time to expiration in years.</param>
        /// <returns>Calculated theoretical price of the option</returns>
        double CalculateByTimeToExpiration(double timeToExpiration);

        /// <summary>
        /// Calculates theoretical option price by given interest rate, with all other data internal.
        /// </summary>
        /// <param name="interestRate">Interest rate.</param>
        /// <returns>Calculated theoretical price of the option</returns>
        double CalculateByInterestRate(double interestRate);

	}
}
