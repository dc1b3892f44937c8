/*
 * Prices an option through an ITheoVCalculator and derives greeks numerically. Accept loads inputs
 * into the calculator and unlocks every calculation. Each greek differentiates a delegate bound to
 * a calculator method, at the calculator's current value, with its own step. Vega and implied
 * volatility share the ModelFunctionOfVolatility wrapper, and implied volatility inverts it with a
 * Brent solver over [0.01, 100]. Each result is checked for NaN or infinity before it is returned.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using QUAREVIA.Framework.Math.NumericalMethods.Differentiation;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.NumericalGreekSupport
{
    /// <summary>
    /// Implements numerical pricing calculations implemented by
    /// employing the central differences for approximating derivatives.
    /// </summary>
    public class NumericalGreekModel<PricingInput> : IPricingModel<PricingInput>
    {
        /// <summary>
        /// Instance field initializers have already run, so _vegaH is 0.0001 when it is passed to
        /// the volatility wrapper here.
        /// </summary>
        internal NumericalGreekModel(ITheoVCalculator<PricingInput> theoVCalculator)
        {
            _differentiator = new CentralDifferentiation();
            _theoVCalculator = theoVCalculator;
            _functionOfVolatility = new ModelFunctionOfVolatility(_differentiator, _theoVCalculator.CalculateByVolatility, _vegaH);
            _ivCalculator = ImpliedCalculatorFactory.CreateImpliedVolatilityCalculator(PricingCalculators.ImpliedVolatilitySolverType.BRENT, _defaultVolatilityInterval);
            // The delegates are bound once to the calculator instance, so they always price with
            // whatever inputs it last accepted.
            _functionOfUnderlyingPrice = _theoVCalculator.CalculateByUnderlyingPrice;
            _functionOfTimeToExpiration = _theoVCalculator.CalculateByTimeToExpiration;
            _functionOfInterestRate = _theoVCalculator.CalculateByInterestRate;
            _hasBeenInitialized = false;
        }

        /// <summary>
        /// These step sizes feed the numerical derivatives; each defaults to 0.0001.
        /// </summary>
        internal double DeltaH
        {
            get { return _deltaH; }
            set { _deltaH = value; }
        }

        internal double GammaH
        {
            get { return _gammaH; }
            set { _gammaH = value; }
        }

        internal double VegaH
        {
            get { return _vegaH; }
            set { _vegaH = value; }
        }

        internal double ThetaH
        {
            get { return _thetaH; }
            set { _thetaH = value; }
        }


        internal double RhoH
        {
            get { return _rhoH; }
            set { _rhoH = value; }
        }

        public double ImpliedVolatilityAccuracy
        {
            get { return _ivCalculator.Accuracy; }
            set { _ivCalculator.Accuracy = value; }
        }

        public ImpliedVolatilitySolverType ImpliedVolatilitySolverType
        {
            get { return _ivCalculator.SolverType; }
            set { _ivCalculator.SolverType = value; }
        }

        public double ImpliedVolatilityUpperBound
        {
            get { return _ivCalculator.VariableDefinitionInterval.RightBound; }
            // The upper bound must be at least 1, and the left bound is kept. Assigning a new
            // interval makes the calculator rebuild its solver with the current accuracy.
            set { _ivCalculator.VariableDefinitionInterval = new Interval(_ivCalculator.VariableDefinitionInterval.LeftBound, ArgumentVerifier.IsGreaterOrEqual(value, 1, nameof(ImpliedVolatilityUpperBound))); }
        }

        public CumulativeNormalDistribution CumulativeNormalDistribution
        {
            get { return _theoVCalculator.CumulativeNormalDistribution; }
            set { _theoVCalculator.CumulativeNormalDistribution = value; }
        }

        #region Other Methods

        public void Accept(PricingInput inData)
        {
            ArgumentVerifier.IsNotNull(inData, nameof(inData));
            _theoVCalculator.Accept(inData);
            // The flag is set only after Accept succeeds, so a throwing Accept on a fresh model
            // leaves it locked.
            _hasBeenInitialized = true;
        }

        public double CalculateTheoV()
        {
            // Every calculation starts with this guard, so any call before Accept throws
            // InvalidOperationException.
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            return ArgumentVerifier.IsValidOutput(_theoVCalculator.Calculate(), "Theoretical price");
        }

        public double CalculateDelta()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            // Delta is the first derivative of price with respect to the underlying price, taken
            // at its current value with step _deltaH.
            return ArgumentVerifier.IsValidOutput(_differentiator.CalculateFirstDerivative(_functionOfUnderlyingPrice, _theoVCalculator.UnderlyingPrice, _deltaH), "Delta greek");
        }

        public double CalculateGamma()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            // Gamma reuses the underlying-price delegate but takes the second derivative with
            // _gammaH.
            return ArgumentVerifier.IsValidOutput(_differentiator.CalculateSecondDerivative(_functionOfUnderlyingPrice, _theoVCalculator.UnderlyingPrice, _gammaH), "Gamma greek");
        }

        public double CalculateVega()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            // Vega goes through the wrapper, so it uses the step the wrapper captured in the
            // constructor.
            return ArgumentVerifier.IsValidOutput(_functionOfVolatility.CalculateDerivative(_theoVCalculator.Volatility), "Vega greek");
        }

        public double CalculateTheta()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            // Theta is the first derivative of price with respect to time to expiration, with the
            // sign that results.
            return ArgumentVerifier.IsValidOutput(_differentiator.CalculateFirstDerivative(_functionOfTimeToExpiration, _theoVCalculator.TimeToExpiration, _thetaH), "Theta greek");
        }

        public double CalculateRho()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            return ArgumentVerifier.IsValidOutput(_differentiator.CalculateFirstDerivative(_functionOfInterestRate, _theoVCalculator.InterestRate, _rhoH), "Rho greek");
        }

        public double CalculateImpliedVolatility(double optionPrice)
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            // Searches for the volatility whose price matches optionPrice, starting from 0.3. It
            // throws ArithmeticException when the solver misses its accuracy or the result is NaN
            // or infinite.
            return _ivCalculator.Calculate(_functionOfVolatility, optionPrice);
        }

        #endregion

        #region Private

        /// <summary>
        /// The lower bound is 0.01 here rather than the factory's default of 0.
        /// </summary>
        private static readonly Interval _defaultVolatilityInterval = new Interval(0.01, 100);

        private readonly CentralDifferentiation _differentiator;
        private readonly ITheoVCalculator<PricingInput> _theoVCalculator;
        private readonly ImpliedVariableCalculator _ivCalculator;
        private readonly ModelFunctionOfVolatility _functionOfVolatility;
        private readonly FunctionMethod1D _functionOfUnderlyingPrice;
        private readonly FunctionMethod1D _functionOfTimeToExpiration;
        private readonly FunctionMethod1D _functionOfInterestRate;
        private bool _hasBeenInitialized;

        private double _deltaH = 0.0001;
        private double _gammaH = 0.0001;
        private double _vegaH = 0.0001;
        private double _thetaH = 0.0001;
        private double _rhoH = 0.0001;

        #endregion
    }
}
