/*
 * Prices American vanilla options by delegating to one of two strategies chosen for each input
 * set. Accept picks plain Black-Scholes for calls whose cost of carry is at least the interest
 * rate, or for any option whose rate is below 1.0E-4, and the quadratic approximation strategy
 * otherwise. Every later calculation goes to that choice. Configuration setters write to both
 * strategies, so a switch in Accept keeps the same settings. Accept must precede any calculation.
 */
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Equation;
using QUAREVIA.Options.Service.PricingCalculators.VanillaOptions.BlackScholes;
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.VanillaOptions.Whaley
{
    /// <summary>
    /// Whaley's quadratic approximation model for American vanilla options.
    /// Valuation formulas are based on approximations obtained by solving the free boundary partial differential equation.
    /// Falls back to the Black-Scholes model when early exercise is never optimal or the interest rate is too low.
    /// </summary>
    public sealed class WhaleyModel : IPricingModel<VanillaPricingInput>
    {
        /// <summary>
        /// Besides serving as the default accuracy, this value is the lowest interest rate handed
        /// to the approximation strategy.
        /// </summary>
        private const double DEFAULT_IMPLIED_VOLATILITY_ACCURACY = 1.0E-4;

        private readonly WhaleyApproximationStrategy _whaleyStrategy;
        private readonly BlackScholesModel _bsStrategy;
        /// <summary>
        /// Null until the first Accept; the _hasBeenInitialized check in each method guards calls
        /// made before that.
        /// </summary>
        private IPricingModel<VanillaPricingInput> _currentStrategy;
        private bool _hasBeenInitialized;

        public WhaleyModel()
        {
            _whaleyStrategy = new WhaleyApproximationStrategy();
            _bsStrategy = new BlackScholesModel();
            initialModelConfiguration();
            _hasBeenInitialized = false;
        }

        #region IPricingModel Members
        public double ImpliedVolatilityAccuracy
        {
            get { return _whaleyStrategy.ImpliedVolatilityAccuracy; }
            set
            {
                _whaleyStrategy.ImpliedVolatilityAccuracy = value;
                _bsStrategy.ImpliedVolatilityAccuracy = value;
            }
        }

        public ImpliedVolatilitySolverType ImpliedVolatilitySolverType
        {
            get { return _whaleyStrategy.ImpliedVolatilitySolverType; }
            set
            {
                _whaleyStrategy.ImpliedVolatilitySolverType = value;
                _bsStrategy.ImpliedVolatilitySolverType = value;
            }
        }

        public double ImpliedVolatilityUpperBound
        {
            get { return _whaleyStrategy.ImpliedVolatilityUpperBound; }
            set
            {
                _whaleyStrategy.ImpliedVolatilityUpperBound = value;
                _bsStrategy.ImpliedVolatilityUpperBound = value;
            }
        }

        public CumulativeNormalDistribution CumulativeNormalDistribution
        {
            // Read from the approximation strategy only, since the setter keeps both strategies
            // equal.
            get { return _whaleyStrategy.CumulativeNormalDistribution; }
            set
            {
                // The value is checked for null before it is assigned to either strategy.
                _bsStrategy.CumulativeNormalDistribution = ArgumentVerifier.IsNotNull(value, "CumulativeNormalDistribution");
                _whaleyStrategy.CumulativeNormalDistribution = value;
            }
        }

        public void Accept(VanillaPricingInput inData)
        {
            ArgumentVerifier.IsNotNull(inData, "inData");
            double costOfCarry = CostOfCarryRate.Calculate(inData.UnderlyingType, inData.InterestRate, inData.DividendYield, inData.ForeignInterestRate);
            // A call is never exercised early when the cost of carry is not below the interest rate,
            // and for too low interest rates the approximation cannot be solved.
            // Both cases are priced with the Black-Scholes model.
            if (inData.OptionType == OptionType.Call && costOfCarry >= inData.InterestRate ||
                inData.InterestRate < DEFAULT_IMPLIED_VOLATILITY_ACCURACY)
            {
                // Only the chosen strategy receives the inputs; the other keeps whatever it held
                // before.
                _bsStrategy.Accept(inData);
                _currentStrategy = _bsStrategy;
            }
            else
            {
                _whaleyStrategy.Accept(inData);
                _currentStrategy = _whaleyStrategy;
            }

            _hasBeenInitialized = true;
        }

        public double CalculateTheoV()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            return _currentStrategy.CalculateTheoV();
        }

        public double CalculateDelta()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            return _currentStrategy.CalculateDelta();
        }

        public double CalculateGamma()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            return _currentStrategy.CalculateGamma();
        }

        public double CalculateVega()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            return _currentStrategy.CalculateVega();
        }

        public double CalculateTheta()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            return _currentStrategy.CalculateTheta();
        }

        public double CalculateRho()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            return _currentStrategy.CalculateRho();
        }

        public double CalculateImpliedVolatility(double optionPrice)
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");

            // Implied volatility is solved by whichever strategy Accept chose, so the price is
            // matched against the model actually used for that input.
            return _currentStrategy.CalculateImpliedVolatility(optionPrice);
        }
        #endregion

        private void initialModelConfiguration()
        {
            // Setting properties rather than fields pushes each setting into both strategies. The
            // distribution is set first, which also rebuilds the approximation strategy's
            // critical-price function.
            CumulativeNormalDistribution = CumulativeNormalDistribution.PRECISION07;
            this.ImpliedVolatilitySolverType = ImpliedVolatilitySolverType.BRENT;
            ImpliedVolatilityAccuracy = DEFAULT_IMPLIED_VOLATILITY_ACCURACY;
        }
    }
}
