/*
 * Prices American vanilla options with the quadratic early-exercise approximation and derives
 * their Greeks. Accept stores the inputs and clears a lazy flag. The first value or Greek call
 * then runs initializeContextForCalculations, which solves for the critical commodity price with a
 * Newton solver, decides whether the spot lies inside that boundary, and caches the Black-Scholes
 * value, delta and gamma together with q and A. Value, delta and gamma are closed-form from that
 * cache. Vega, theta, rho and implied volatility instead re-run the whole calculation at shifted
 * inputs through the calculateBy methods. All of these paths share _bsPricingInput, _bsModel and
 * _calculationContext, so concurrent calls on one instance would overwrite each other's inputs.
 */
using System;
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using EquationSolvingResult = QUAREVIA.Framework.Math.NumericalMethodsContract.Equation.EquationSolvingResult;
using QUAREVIA.Framework.Math.NumericalMethods.Differentiation;
using QUAREVIA.Framework.Math.NumericalMethods;
using QUAREVIA.Framework.Math.NumericalMethods.Equation;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Equation;
using QUAREVIA.Options.Service.PricingCalculators.NumericalGreekSupport;
using QUAREVIA.Options.Service.PricingCalculators.VanillaOptions.BlackScholes;
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.VanillaOptions.Whaley
{
    /// <summary>
    /// Implementation of the model's stratedgy for Whaley approximation.
    /// </summary>
    internal sealed class WhaleyApproximationStrategy : IPricingModel<VanillaPricingInput>
    {
        // Defined from the BlackScholes domain
        private static readonly Interval _defaultVolatilityInterval = new Interval(1.0E-5, 100.0);

        // Maximum number of iterations for the Newton solver of the critical commodity price
        private const uint DEFAULT_MAX_ITERATIONS = 50;

        public const double MIN_POSSIBLE_IR_FOR_CALCULATION = 0.0001;

        // User settings
        private OptionType _optionType;
        private double _underlyingPrice;
        private UnderlyingType _underlyingType;
        private double _strike;
        private double _timeToExpiration;
        private double _volatility;
        private double _foreignInterestRate;
        private double _interestRate;
        private double _dividendYield;

        private readonly BlackScholesModel _bsModel; // BlackScholes strategy 
        private readonly VanillaPricingInput _bsPricingInput; // Black scholes input object
        private readonly IEquationSolver _criticalCommodityPriceSolver; // Numeric solver fo equation like f(x) = 0
        /// <summary>
        /// Set only through the CumulativeNormalDistribution property, which also rebuilds the
        /// critical-price function around the same instance.
        /// </summary>
        private CumulativeNormalDistribution _cnd;
        private WhaleyFunctionOfCriticalCommodityPrice _functionOfCriticalCommodityPrice; // Equation of type f(x) = 0
        /// <summary>
        /// Gives central finite differences for theta and rho, and is also handed to
        /// _functionOfVolatility for vega.
        /// </summary>
        private readonly CentralDifferentiation _differentiator;
        private readonly ImpliedVariableCalculator _ivCalculator; // Numeric class to calulate IV
        /// <summary>
        /// Built from calculateByVolatility, so each evaluation re-solves the critical price at the
        /// trial volatility. It serves both vega and the implied-volatility search.
        /// </summary>
        private readonly ModelFunctionOfVolatility _functionOfVolatility; // f(volatility)
        private readonly FunctionMethod1D _functionOfTimeToExpiration; // f(time to expiration)
        private readonly FunctionMethod1D _functionOfInterestRate; // f(interest rate)

        /// <summary>
        /// The three steps are absolute. Theta and rho return NaN when the step is not smaller than
        /// the time or the rate being shifted.
        /// </summary>
        private readonly double _vegaH = 1.0E-4; // h for finite difference
        private readonly double _thetaH = 1.0E-4; // h for finite difference
        private readonly double _rhoH = 1.0E-4; // h for finite difference

        // Calculation cnntext
        private double _optionTypeAdjustment;
        /// <summary>
        /// True for a call when S &lt; S* and for a put when S &gt; S*. Only then is the
        /// early-exercise premium added; otherwise the option is priced at immediate exercise.
        /// </summary>
        private bool _assetPriceWithinCriticalBoundary;
        private bool _hasBeenInitialized = false;
        /// <summary>
        /// Cleared by Accept and set by initializeContextForCalculations, so the critical price is
        /// solved once per input set however many outputs are requested.
        /// </summary>
        private bool _isPrecalculatedCoefsInitialized = false;
        /// <summary>
        /// Black-Scholes value, delta and gamma at the unshifted inputs. They are filled only when
        /// the spot is inside the boundary.
        /// </summary>
        private double _bsTheoValue;
        private double _bsDelta;
        private double _bsGamma;
        private double _criticalCommodityPrice;
        /// <summary>
        /// q and A hold NaN outside the boundary, where none of the formulas that use them are
        /// evaluated.
        /// </summary>
        private double _q;
        private double _A;
        /// <summary>
        /// A single instance is reused by every calculateCoefs call, so its values must be read
        /// before the next call overwrites them.
        /// </summary>
        private readonly Coefficients _calculationContext = new Coefficients(); // context for Critical Commodity Price calculation


        /// <summary>
        /// The property assignment at the end also creates _functionOfCriticalCommodityPrice, so it
        /// has to run before any Accept or calculation.
        /// </summary>
        public WhaleyApproximationStrategy()
        {
            _bsModel = new BlackScholesModel();
            _ivCalculator = ImpliedCalculatorFactory.CreateImpliedVolatilityCalculator(ImpliedVolatilitySolverType.BRENT,
                                                                                       _defaultVolatilityInterval);
            _bsPricingInput = new VanillaPricingInput();
            // The Newton tolerance starts equal to the implied-volatility accuracy.
            _criticalCommodityPriceSolver = new NewtonSolver(_ivCalculator.Accuracy, DEFAULT_MAX_ITERATIONS);
            _differentiator = new CentralDifferentiation();
            _functionOfVolatility = new ModelFunctionOfVolatility(_differentiator, calculateByVolatility, _vegaH);
            _functionOfTimeToExpiration = calculateByTimeToExpiration;
            _functionOfInterestRate = calculateByInterestRate;
            CumulativeNormalDistribution = CumulativeNormalDistribution.PRECISION07;

            _hasBeenInitialized = false;
        }

        #region IPricingModel Members
        /// <summary>
        /// Setting this also sets the Newton solver tolerance, so the critical commodity price is
        /// solved to the same accuracy as the volatility.
        /// </summary>
        public double ImpliedVolatilityAccuracy
        {
            get { return _ivCalculator.Accuracy; }
            set
            {
                _ivCalculator.Accuracy = value;
                _criticalCommodityPriceSolver.Accuracy = value;
            }
        }

        public ImpliedVolatilitySolverType ImpliedVolatilitySolverType
        {
            get { return _ivCalculator.SolverType; }
            set { _ivCalculator.SolverType = value; }
        }

        public double ImpliedVolatilityUpperBound
        {
            get { return _ivCalculator.VariableDefinitionInterval.RightBound; }
            set
            {
                // The new right bound is checked against 1.0 by ArgumentVerifier.IsGreaterOrEqual
                // and combined with the existing left bound.
                _ivCalculator.VariableDefinitionInterval = new Interval(_ivCalculator.VariableDefinitionInterval.LeftBound,
                                                                        ArgumentVerifier.IsGreaterOrEqual(value, 1.0, "ImpliedVolatilityUpperBound"));
            }
        }

        public CumulativeNormalDistribution CumulativeNormalDistribution
        {
            get
            {
                return _cnd;
            }
            set
            {
                // The critical-price function keeps its distribution in a readonly field, so it is
                // rebuilt below rather than updated. The Black-Scholes model receives the same
                // instance.
                _bsModel.CumulativeNormalDistribution = value;
                _functionOfCriticalCommodityPrice = new WhaleyFunctionOfCriticalCommodityPrice(value);
                _cnd = value;
            }
        }

        /// <summary>
        /// Only inputs that never vary during a calculation are copied into _bsPricingInput. Time,
        /// volatility and rate are written before each Black-Scholes evaluation, because the
        /// numerical Greeks shift them.
        /// </summary>
        public void Accept(VanillaPricingInput inData)
        {
            ArgumentVerifier.IsNotNull(inData, "inData");

            _underlyingPrice = inData.UnderlyingPrice;
            _underlyingType = inData.UnderlyingType;
            _strike = inData.Strike;
            _timeToExpiration = inData.TimeToExpiration;
            _volatility = inData.Volatility;
            _interestRate = inData.InterestRate;
            _dividendYield = inData.DividendYield;
            _foreignInterestRate = inData.ForeignInterestRate;
            _optionType = inData.OptionType;

            // +1 for calls and −1 for puts. Multiplying by it lets one formula cover both option
            // types; for example, adj·(S − X) is the immediate-exercise value of either.
            if (_optionType == OptionType.Call)
            {
                _optionTypeAdjustment = +1.0;
            }
            else
            {
                _optionTypeAdjustment = -1.0;
            }

            _bsPricingInput.UnderlyingPrice = _underlyingPrice;
            _bsPricingInput.UnderlyingType = _underlyingType;
            _bsPricingInput.Strike = _strike;
            _bsPricingInput.ForeignInterestRate = _foreignInterestRate;
            _bsPricingInput.DividendYield = _dividendYield;
            _bsPricingInput.OptionType = _optionType;

            // lazyly calculate all coefficients on a first calculation of the main values.
            _isPrecalculatedCoefsInitialized = false;

            _hasBeenInitialized = true;
        }

        public double CalculateTheoV()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            initializeContextForCalculations();
            double result;
            if (_assetPriceWithinCriticalBoundary)
            {
                // Inside the boundary the price is the European value plus the premium A·(S/S*)^q.
                // Example: a put with S = 100, S* = 80 and q = −8 gives 1.25^−8 ≈ 0.168 times A.
                result = _bsTheoValue + _A * Math.Pow((_underlyingPrice / _criticalCommodityPrice), _q);
            }
            else
            {
                // At or beyond the boundary the value is the exercise value: S − X for a call, X −
                // S for a put.
                result = _optionTypeAdjustment * (_underlyingPrice - _strike);
            }
            return ArgumentVerifier.IsValidOutput(result, "Theoretical price");
        }

        public double CalculateDelta()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            initializeContextForCalculations();
            double result;
            if (_assetPriceWithinCriticalBoundary)
            {
                // Adds the derivative of A·(S/S*)^q with respect to S to the Black-Scholes delta,
                // holding S* fixed.
                result = _bsDelta + _A * _q * Math.Pow((_underlyingPrice / _criticalCommodityPrice), _q) / _underlyingPrice;
            }
            else
            {
                // Beyond the boundary the value is linear in S with slope +1 or −1.
                result = _optionTypeAdjustment;
            }
            return ArgumentVerifier.IsValidOutput(result, "Delta greek");
        }

        public double CalculateGamma()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            initializeContextForCalculations();
            double result;
            if (_assetPriceWithinCriticalBoundary)
            {
                // Adds the second derivative of the premium, A·q·(q − 1)·(S/S*)^q / S², to the
                // Black-Scholes gamma.
                result = _bsGamma + _A * _q * (_q - 1) * Math.Pow((_underlyingPrice / _criticalCommodityPrice), _q) /
                    (_underlyingPrice * _underlyingPrice);
            }
            else
            {
                result = 0.0;
            }
            return ArgumentVerifier.IsValidOutput(result, "Gamma greek");
        }

        public double CalculateVega()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            initializeContextForCalculations();
            double result;
            if (_assetPriceWithinCriticalBoundary)
            {
                // Vega is a finite difference over calculateByVolatility, which re-solves S* at
                // each shifted volatility instead of reusing the cached S*.
                result = _functionOfVolatility.CalculateDerivative(_volatility);
            }
            else
            {
                result = 0.0;
            }
            return ArgumentVerifier.IsValidOutput(result, "Vega greek.");
        }

        public double CalculateTheta()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            initializeContextForCalculations();
            double result;
            if (_assetPriceWithinCriticalBoundary)
            {
                // The step must stay below the time to expiration, otherwise NaN is returned. The
                // result is the slope with respect to remaining time, with no sign change.
                if (_thetaH >= _timeToExpiration)
                {
                    result = double.NaN;
                }
                else
                {
                    result = _differentiator.CalculateFirstDerivative(_functionOfTimeToExpiration, _timeToExpiration, _thetaH);
                }
            }
            else
            {
                result = 0.0;
            }
            return ArgumentVerifier.IsValidOutput(result, "Theta greek");
        }

        public double CalculateRho()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            initializeContextForCalculations();

            double result;
            if (_assetPriceWithinCriticalBoundary)
            {
                // The same guard applies to the rate, so rates at or below 1.0E-4 give NaN.
                if (_rhoH >= _interestRate)
                {
                    result = double.NaN;
                }
                else
                {
                    result = _differentiator.CalculateFirstDerivative(_functionOfInterestRate, _interestRate, _rhoH);
                }
            }
            else
            {
                result = 0.0;
            }
            return ArgumentVerifier.IsValidOutput(result, "Rho greek");
        }

        public double CalculateImpliedVolatility(double optionPrice)
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            // A price below the immediate-exercise value adj·(S − X) is refused before the solver
            // runs. For a put with X = 100 and S = 90, any price under 10 is refused.
            if (optionPrice < _optionTypeAdjustment * (_underlyingPrice - _strike))
            {
                ArgumentVerifier.ThrowValueCannotBeCalculated("Implied volatility cannot be calculated for " + optionPrice + " option price.");
            }

            // The search does not use the cached context. Each trial volatility runs
            // calculateByVolatility, which recomputes S*, q and A.
            return _ivCalculator.Calculate(_functionOfVolatility, optionPrice);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// The three calculateBy methods are the one-variable functions behind the numerical Greeks
        /// and implied volatility. Each varies one input, keeps the stored others, and recomputes
        /// S*, q and A before pricing.
        /// </summary>
        private double calculateByVolatility(double volatility)
        {
            calculateCoefs(volatility, _timeToExpiration, _interestRate, _calculationContext);
            return calculateTheoValue(volatility, _timeToExpiration, _interestRate,
                _calculationContext.CriticalCommodityPrice, _calculationContext.Q, _calculationContext.A);
        }

        private double calculateByTimeToExpiration(double timeToExpiration)
        {
            calculateCoefs(_volatility, timeToExpiration, _interestRate, _calculationContext);
            return calculateTheoValue(_volatility, timeToExpiration, _interestRate,
                _calculationContext.CriticalCommodityPrice, _calculationContext.Q, _calculationContext.A);
        }

        private double calculateByInterestRate(double interestRate)
        {
            calculateCoefs(_volatility, _timeToExpiration, interestRate, _calculationContext);
            return calculateTheoValue(_volatility, _timeToExpiration, interestRate,
                _calculationContext.CriticalCommodityPrice, _calculationContext.Q, _calculationContext.A);
        }

        /// <summary>
        /// Applies the same pricing rule as CalculateTheoV but to arbitrary inputs. It re-accepts
        /// the shared _bsModel; the cached _bsTheoValue, _bsDelta and _bsGamma are plain copies and
        /// stay unchanged.
        /// </summary>
        private double calculateTheoValue(double sigma, double t,
            double r, double criticalCommodityPrice, double q, double a)
        {
            // The boundary test is repeated with the shifted S*, so a shifted input can move the
            // option across the boundary and switch to the exercise value.
            if (_optionTypeAdjustment * _underlyingPrice < _optionTypeAdjustment * criticalCommodityPrice)
            {
                _bsPricingInput.TimeToExpiration = t;
                _bsPricingInput.Volatility = sigma;
                _bsPricingInput.InterestRate = r;
                _bsModel.Accept(_bsPricingInput);

                return _bsModel.CalculateTheoV() + a * Math.Pow((_bsPricingInput.UnderlyingPrice / criticalCommodityPrice), q);
            }

            return _optionTypeAdjustment * (_underlyingPrice - _strike);
        }

        private void initializeContextForCalculations()
        {
            // Returns at once after the first call following Accept. Every Greek calls it before
            // differentiating, so the cache is always filled from the unshifted inputs.
            if (_isPrecalculatedCoefsInitialized)
            {
                return;
            }

            // The numerical Greeks later overwrite _calculationContext, which is why its values
            // are copied into fields here.
            calculateCoefs(_volatility, _timeToExpiration, _interestRate, _calculationContext);

            _criticalCommodityPrice = _calculationContext.CriticalCommodityPrice;

            _assetPriceWithinCriticalBoundary =
                _optionTypeAdjustment * _underlyingPrice < _optionTypeAdjustment * _criticalCommodityPrice;

            if (_assetPriceWithinCriticalBoundary)
            {
                _bsPricingInput.TimeToExpiration = _timeToExpiration;
                _bsPricingInput.InterestRate = _interestRate;
                _bsPricingInput.Volatility = _volatility;
                // The Black-Scholes outputs are read immediately after Accept, before any later
                // step re-accepts the shared model.
                _bsModel.Accept(_bsPricingInput);
                _bsTheoValue = _bsModel.CalculateTheoV();
                _bsDelta = _bsModel.CalculateDelta();
                _bsGamma = _bsModel.CalculateGamma();
                _q = _calculationContext.Q;
                _A = _calculationContext.A;
            }
            else
            {
                _q = double.NaN;
                _A = double.NaN;
            }

            _isPrecalculatedCoefsInitialized = true;
        }

        #region WAY #2 - Quantitative Finance formulas
        /// <summary>
        /// See Quantitative Finance formulas
        /// </summary>
        /// <param name="volatility"></param>
        /// <param name="interestRate"></param>
        /// <param name="timeToExpiration"></param>
        /// <param name="context"></param>
        private void calculateCoefs(double volatility, double timeToExpiration, double interestRate, Coefficients context)
        {
            // n and m are 2b/σ² and 2r/σ², so volatility must be non-zero. Example: σ = 0.2 and r
            // = b = 0.05 give n = m = 2.5. The critical price is solved before the boundary test
            // because the test depends on it.
            double costOfCarry = CostOfCarryRate.Calculate(_underlyingType, interestRate, _dividendYield, _foreignInterestRate);
            double n = 2.0 * costOfCarry / (volatility * volatility);
            double m = 2.0 * interestRate / (volatility * volatility);
            double vSqrtT = volatility * Math.Sqrt(timeToExpiration);
            double q = calculateQ(interestRate, timeToExpiration, n, m);
            double criticalCommodityPrice = calculateCriticalCommodityPrice(volatility, interestRate, timeToExpiration, costOfCarry, n, m, vSqrtT, q);

            // Only OTM options where q potentially can be calculated and solved.
            if (_optionTypeAdjustment * _underlyingPrice < _optionTypeAdjustment * criticalCommodityPrice)
            {
                // A is computed only inside the boundary. Outside it, q and A are stored as NaN
                // even though q was already computed.
                double a = calculateA(timeToExpiration, interestRate, criticalCommodityPrice, costOfCarry, q, vSqrtT);

                context.CriticalCommodityPrice = criticalCommodityPrice;
                context.Q = q;
                context.A = a;
                return;
            }

            context.CriticalCommodityPrice = criticalCommodityPrice;
            context.Q = double.NaN;
            context.A = double.NaN;
        }

        /// <summary>
        /// Calculate critical commodity price (s*)
        /// </summary>
        /// <param name="volatility"></param>
        /// <param name="interestRate"></param>
        /// <param name="timeToExpiration"></param>
        /// <param name="costOfCarry">Helpful coefficient - b</param>
        /// <param name="n">Helpful coefficient - n</param>
        /// <param name="m">Helpful coefficient - m</param>
        /// <param name="vSqrtT">Helpful coefficient - (volatility * square root of time to expiration)</param>
        /// <param name="q">Helpful coefficient - q</param>
        /// <returns>Critical commodity price</returns>
        private double calculateCriticalCommodityPrice(double volatility, double interestRate, double timeToExpiration,
            double costOfCarry, double n, double m, double vSqrtT, double q)
        {
            // The seed comes from the infinite-maturity root. With n = m = 2.5 the put term is 1 −
            // 2.5 − 3.5 = −5, so initialS = X / (1 + 0.4) ≈ 71.43 for X = 100.
            double initialS = _strike / (1.0 - 2.0 / (1.0 - n + _optionTypeAdjustment * Math.Sqrt((n - 1.0) * (n - 1.0) + 4.0 * m)));
            // This local b is an exponent, not the carry. For that put with σ√T = 0.2 and T = 1 it
            // is −(0.05 − 0.4)·100 / (71.43 − 100) ≈ −1.225.
            double b = -(costOfCarry * timeToExpiration + _optionTypeAdjustment * 2.0 * vSqrtT) * _strike /
                    (initialS - _strike);

            // Blends initialS toward X: s0 = 71.43 + 28.57·e^−1.225 ≈ 79.8, which becomes the
            // Newton starting point.
            double s0 = initialS - (initialS - _strike) * Math.Exp(b);

            // The shared input is set to the trial values; Accept deep-copies it, so later writes
            // to _bsPricingInput do not reach the function.
            _bsPricingInput.TimeToExpiration = timeToExpiration;
            _bsPricingInput.Volatility = volatility;
            _bsPricingInput.InterestRate = interestRate;
            _functionOfCriticalCommodityPrice.Accept(_bsPricingInput, q);
            EquationSolvingResult solvingResult = null;
            try
            {
                // An ArgumentException from the solver is passed with ex to
                // ThrowValueCannotBeCalculated.
                solvingResult = _criticalCommodityPriceSolver.Solve(_functionOfCriticalCommodityPrice, s0);
            }
            catch (ArgumentException ex)
            {
                ArgumentVerifier.ThrowValueCannotBeCalculated("Critical Commodity Price cannot be calculated.", ex);
            }

            // A result that stopped without reaching the solver accuracy is rejected instead of
            // returning a rough root.
            if (!solvingResult.IsAccuracyReached)
            {
                ArgumentVerifier.ThrowValueCannotBeCalculated("Unable to find critical commodity price with requested accuracy.");
            }

            return solvingResult.Root;
        }

        private double calculateQ(double interestRate, double timeToExpiration, double n, double m)
        {
            // For rates near zero, 1 − e^(−rT) is near zero and 4m divided by it grows without
            // bound. WhaleyModel sends rates below 1.0E-4 to Black-Scholes.
            double oneMinusExpMinusRT = 1.0 - Math.Exp(-interestRate * timeToExpiration);

            // Example with n = m = 2.5, r = 0.05 and T = 1: 1 − e^−0.05 ≈ 0.0488 and the root ≈
            // √207.3 ≈ 14.40, so q ≈ 6.45 for a call and ≈ −7.95 for a put.
            double q = 0.5 * (1.0 - n + _optionTypeAdjustment * Math.Sqrt((n - 1.0) * (n - 1.0) + 4.0 * m / oneMinusExpMinusRT));

            return q;
        }

        private double calculateA(double timeToExpiration, double interestRate, double criticalCommodityPrice,
            double costOfCarry, double q, double vSqrtT)
        {

            // d1 is evaluated at the critical price, not at the spot.
            double d1 = (Math.Log(criticalCommodityPrice / _strike) + costOfCarry * timeToExpiration) / vSqrtT +
                vSqrtT * 0.5;

            // For a put both adj and q are negative, so A takes the sign of the bracket.
            double a = _optionTypeAdjustment * criticalCommodityPrice / q *
                (1.0 - Math.Exp((costOfCarry - interestRate) * timeToExpiration) *
                _cnd.Calculate(_optionTypeAdjustment * d1));

            return a;
        }
        #endregion

        #endregion

        /// <summary>
        /// Mutable result holder for calculateCoefs, overwritten on every call.
        /// </summary>
        private class Coefficients
        {
            private double _q;
            private double _A;
            private double _criticalCommodityPrice;

            public double Q
            {
                set
                {
                    _q = value;
                }
                get
                {
                    return _q;
                }
            }

            public double A
            {
                set
                {
                    _A = value;
                }
                get
                {
                    return _A;
                }
            }

            public double CriticalCommodityPrice
            {
                set
                {
                    _criticalCommodityPrice = value;
                }
                get
                {
                    return _criticalCommodityPrice;
                }
            }
        }
    }
}
