using System;
using System.Diagnostics;
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.AssetOrNothing
{
    /// <summary>
    /// Class that contains arguments accepted by asset-or-nothing pricing model for its initialization.
    /// </summary>
    [DebuggerStepThrough]
    public sealed class AssetOrNothingPricingInput
    {
        /// <summary>
        /// Initializes a new instance of the AssetOrNothingPricingInput class.
        /// </summary>
        /// <param name="optionType">Option Type</param>
        /// <param name="underlyingType">Underlying type</param>
        /// <param name="underlyingPrice">Price of the underlying security</param>
        /// <param name="strike">Strike price</param>
        /// <param name="timeToExpiration">Time to expiration in years</param>
        /// <param name="interestRate">Interest rate in decimals (not pct) per year</param>
        /// <param name="volatility">Volatility</param>
        /// <param name="foreignInterestRate">Foreign interest rate</param>
        /// <param name="dividendYield">Dividend yield</param>
        public AssetOrNothingPricingInput(OptionType optionType,
                                     UnderlyingType underlyingType,
                                     double underlyingPrice,
                                     double strike,
                                     double timeToExpiration,
                                     double interestRate,
                                     double volatility,
                                     double foreignInterestRate,
                                     double dividendYield)
        {
            OptionType = optionType;
            UnderlyingType = underlyingType;
            UnderlyingPrice = underlyingPrice;
            Strike = strike;
            TimeToExpiration = timeToExpiration;
            InterestRate = interestRate;
            Volatility = volatility;
            ForeignInterestRate = foreignInterestRate;
            DividendYield = dividendYield;
        }

        /// <summary>
        /// Gets or sets option type
        /// </summary>
        public OptionType OptionType
        {
            get { return _optionType; }
            set { _optionType = ArgumentVerifier.ArgumentDefinedInEnum(value, "OptionType"); }
        }

        /// <summary>
        /// Gets or sets underlying type
        /// </summary>
        public UnderlyingType UnderlyingType
        {
            get
            {
                return _underlyingType;
            }
            set
            {
                _underlyingType = ArgumentVerifier.ArgumentDefinedInEnum(value, "UnderlyingType");
            }
        }

        /// <summary>
        /// Gets or sets price of the underlying security
        /// </summary>
        public double UnderlyingPrice
        {
            get { return _underlyingPrice; }
            set { _underlyingPrice = ArgumentVerifier.IsGreater(value, 0.0, "UnderlyingPrice"); }
        }

        /// <summary>
        /// Gets or sets strike
        /// </summary>
        public double Strike
        {
            get { return _strike; }
            set { _strike = ArgumentVerifier.IsGreater(value, 0.0, "Strike"); }
        }

        /// <summary>
        /// Gets or sets interest rate in decimals (not pct) per year
        /// </summary>
        public double InterestRate
        {
            get { return _interestRate; }
            set { _interestRate = ArgumentVerifier.IsGreaterOrEqual(value, 0.0, "InterestRate"); }
        }

        /// <summary>
        /// Gets or sets time to expiration in years
        /// </summary>
        public double TimeToExpiration
        {
            get { return _timeToExpiration; }
            set { _timeToExpiration = ArgumentVerifier.IsGreaterOrEqual(value, 0.0, "TimeToExpiration"); }
        }

        /// <summary>
        /// Gets or sets volatility
        /// </summary>
        public double Volatility
        {
            get { return _volatility; }
            set { _volatility = ArgumentVerifier.IsGreaterOrEqual(value, 0.0, "Volatility"); }
        }

        /// <summary>
        /// Gets or sets dividend yield
        /// </summary>
        public double DividendYield
        {
            get { return _dividendYield; }
            set { _dividendYield = ArgumentVerifier.IsGreaterOrEqual(value, 0.0, "DividendYield"); }
        }

        /// <summary>
        /// Gets or sets foreign interest rate
        /// </summary>
        public double ForeignInterestRate
        {
            get { return _foreignInterestRate; }
            set { _foreignInterestRate = ArgumentVerifier.IsGreaterOrEqual(value, 0.0, "ForeignInterestRate"); }
        }

        internal AssetOrNothingPricingInput()
        {
        }

        internal AssetOrNothingPricingInput MemberwiseClone()
        {
            return (AssetOrNothingPricingInput)base.MemberwiseClone();
        }

        private OptionType _optionType;
        private UnderlyingType _underlyingType;
        private double _underlyingPrice;
        private double _strike;
        private double _interestRate;
        private double _timeToExpiration;
        private double _volatility;
        private double _dividendYield;
        private double _foreignInterestRate;
    }

    internal sealed class AssetOrNothingFunctionOfVolatility: IDifferentiableFunction1D
    {
        public AssetOrNothingFunctionOfVolatility(AssetOrNothingModel pricingModel)
        {
            _pricingModel = pricingModel;
        }

        public double CalculateValue(double volatility)
        {
            return _pricingModel.CalculateTheoV(volatility);
        }

        public double CalculateDerivative(double volatility)
        {
            return _pricingModel.CalculateVega(volatility);
        }

        private readonly AssetOrNothingModel _pricingModel;
    }

    /// <summary>
    /// Class that describes the asset-or-nothing pricing model which is designed for calculation of the theoretical price and greeks
    /// </summary>
    public sealed class AssetOrNothingModel: IPricingModel<AssetOrNothingPricingInput>
    {
        #region House keeping
        /// <summary>
        /// Creates the AssetOrNothingModel with default cumulative normal distribution 
        /// and default implied volatility calculator.
        /// <see cref="QUAREVIA.Options.Service.PricingCalculators.ImpliedCalculatorFactory"/>   
        /// </summary>
        public AssetOrNothingModel()
        {
            // The model passes itself to the function object, so the solver's trial volatilities
            // are priced against this model's current state.
            _ivCalculator = ImpliedCalculatorFactory.CreateImpliedVolatilityCalculator(ImpliedVolatilitySolverType.BRENT);
            _functionOfVolatility = new AssetOrNothingFunctionOfVolatility(this);
            _cnd = CumulativeNormalDistribution.PRECISION07;
            _hasBeenInitialized = false;
        }

        /// <summary>
        /// Gets or sets Implied Volatility search accuracy.
        /// </summary>
        public double ImpliedVolatilityAccuracy
        {
            get { return _ivCalculator.Accuracy; }
            set { _ivCalculator.Accuracy = value; }
        }

        /// <summary>
        /// Gets or sets SolverType for calculation Implied Volatility( search method)
        /// </summary>
        public ImpliedVolatilitySolverType ImpliedVolatilitySolverType
        {
            get { return _ivCalculator.SolverType; }
            set { _ivCalculator.SolverType = value; }
        }

        /// <summary>
        /// Gets or sets upper search boundary for calculation Implied Volatility 
        /// </summary>
        public double ImpliedVolatilityUpperBound
        {
            get { return _ivCalculator.VariableDefinitionInterval.RightBound; }
            set
            {
                _ivCalculator.VariableDefinitionInterval =
                    new Interval(_ivCalculator.VariableDefinitionInterval.LeftBound,
                                 ArgumentVerifier.IsGreaterOrEqual(value, 1.0, "ImpliedVolatilityUpperBound"));
            }
        }

        /// <summary>
        /// Gets or sets cumulative normal distribution that is used in calculation
        /// </summary>
        public CumulativeNormalDistribution CumulativeNormalDistribution
        {
            get { return _cnd; }
            set { _cnd = ArgumentVerifier.IsNotNull(value, "CumulativeNormalDistribution"); }
        }
        #endregion

        /// <summary>
        /// Initializes model by pricing data. Must be called before any other method 
        /// in order to provide correct calculation results.
        /// </summary>
        public void Accept(AssetOrNothingPricingInput inData)
        {
            // Everything below is cached, so a later Accept overwrites all of it and greeks always
            // reflect the latest input.
            ArgumentVerifier.IsNotNull(inData, "inData");

            _optionType = inData.OptionType;
            _interestRate = inData.InterestRate;
            // The cost of carry is derived from the underlying type, so a stock, a futures
            // contract and a currency each combine the rates differently.
            _costOfCarryRate = CostOfCarryRate.Calculate(
                inData.UnderlyingType,
                _interestRate,
                inData.DividendYield,
                inData.ForeignInterestRate);
            _underlyingType = inData.UnderlyingType;
            _underlyingPrice = inData.UnderlyingPrice;
            _strike = inData.Strike;
            _timeToExpiration = inData.TimeToExpiration;
            _volatility = inData.Volatility;
            // Any type other than Call is treated as a put.
            if (_optionType == OptionType.Call)
            {
                _optionTypeAdjustment = 1;
            }
            else
            {
                _optionTypeAdjustment = -1;
            }

            // A zero time or zero volatility, both allowed by the input checks, makes _oneDivVSqrt
            // infinite, and IsValidOutput then rejects the greeks.
            _sqrtT = Math.Sqrt(_timeToExpiration);
            _vSqrtT = _volatility * _sqrtT;
            _oneDivVSqrt = 1.0 / _vSqrtT;
            // The input checks make both the price and the strike positive, so this logarithm is
            // defined.
            _lnSX = Math.Log(_underlyingPrice / _strike);
            _d1 = (_lnSX + _costOfCarryRate * _timeToExpiration) * _oneDivVSqrt + _vSqrtT * 0.5;
            // The sign is applied before the lookup, so a put reads N(-d1) and the theoretical
            // price needs no other branch.
            _signedCNDOfD1 = _cnd.Calculate(_optionTypeAdjustment * _d1);
            // The normal density is symmetric, so the sign applied here has no effect on _nD1.
            _nD1 = NormalDistribution.CalculateValue(_optionTypeAdjustment * _d1);

            _eToRT = Math.Exp(-_interestRate * _timeToExpiration);
            // This is the carry discount exp((b - r)T); for a stock with yield q and b = r - q it
            // becomes exp(-qT).
            _eToBRT = Math.Exp((_costOfCarryRate - _interestRate) * _timeToExpiration);

            // This is set only after every cached value is computed, so the guard in each method
            // never sees a partial state.
            _hasBeenInitialized = true;
        }

        /// <summary>
        /// Calculates theoretical option price for pricing data provided by Accept method.
        /// </summary>
        /// <returns>Theoretical option price</returns>
        public double CalculateTheoV()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized,
                                                      "Model was not initialized by any pricing data.");
            return ArgumentVerifier.IsValidOutput(_underlyingPrice * _eToBRT * _signedCNDOfD1, "Theoretical price");
        }

        /// <summary>
        /// Calculates theoretical option delta for pricing data provided by Accept method.
        /// </summary>
        /// <returns>Theoretical option derivative with respect to the price of the underlying</returns> 
        public double CalculateDelta()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized,
                                                      "Model was not initialized by any pricing data.");
            // The second term is the derivative of N(±d1) through d1, which carries the type sign.
            return ArgumentVerifier.IsValidOutput(_eToBRT * (_signedCNDOfD1 + _optionTypeAdjustment * _nD1 * _oneDivVSqrt), "Delta greek");
        }

        /// <summary>
        /// Calculates theoretical option gamma for pricing data provided by Accept method.
        /// </summary>
        /// <returns>Theoretical option second derivative with respect to the price of the underlying</returns> 
        public double CalculateGamma()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized,
                                                      "Model was not initialized by any pricing data.");
            // The factor (1 - d1/(sigma*sqrt T)) comes from differentiating the density term of
            // delta once more.
            return ArgumentVerifier.IsValidOutput(
                _optionTypeAdjustment * _nD1 * _eToBRT * (1 - _d1 * _oneDivVSqrt) / (_underlyingPrice * _vSqrtT), "Gamma greek");
        }

        /// <summary>
        /// Computes theoretical option vega for pricing data provided by Accept method.
        /// </summary>
        /// <returns>Theoretical option derivative with respect to volatility</returns> 
        public double CalculateVega()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized,
                                                      "Model was not initialized by any pricing data.");
            return ArgumentVerifier.IsValidOutput(calculateVega(_volatility, _vSqrtT, _nD1), "Vega greek");
        }

        /// <summary>
        /// Computes theoretical option theta for pricing data provided by Accept method.
        /// </summary>
        /// <returns>Theoretical option derivative with respect to time to expiration</returns> 
        public double CalculateTheta()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized,
                                                      "Model was not initialized by any pricing data.");
            // This holds the derivative of d1 with respect to time, scaled by 2T; the 0.5 below
            // undoes that scaling.
            double scaledD1TimeDerivative = _costOfCarryRate + _volatility * _volatility * 0.5 - _lnSX / _timeToExpiration;
            return ArgumentVerifier.IsValidOutput(
                _underlyingPrice * _eToBRT *
                ((_costOfCarryRate - _interestRate) * _signedCNDOfD1 + _optionTypeAdjustment * scaledD1TimeDerivative * _nD1 * 0.5 * _oneDivVSqrt), "Theta greek");
        }

        /// <summary>
        /// Computes theoretical option rho for pricing data provided by Accept method.
        /// </summary>
        /// <returns>Theoretical option derivative with respect to interest rate</returns> 
        public double CalculateRho()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized,
                                                      "Model was not initialized by any pricing data.");
            double rho;

            // Futures take a different rho because, with the cost of carry derived from the
            // underlying type, only discounting depends on the rate.
            if (_underlyingType != UnderlyingType.Futures)
            {
                rho = _optionTypeAdjustment * _underlyingPrice * _eToBRT * _nD1 * _timeToExpiration * _oneDivVSqrt;
            }
            else
            {
                // The sign here is fixed, not multiplied by the type adjustment, because the
                // cumulative term already carries it.
                rho = -_underlyingPrice * _timeToExpiration * _eToRT * _signedCNDOfD1;
            }
            return ArgumentVerifier.IsValidOutput(rho, "Rho greek");
        }

        /// <summary>
        /// Calculates implied volatility
        /// </summary>
        /// <param name="optionPrice"> Option price to be implied</param>
        /// <returns>Requested implied volatility for pricing data provided by Accept method.</returns>
        public double CalculateImpliedVolatility(double optionPrice)
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized,
                                                      "Model was not initialized by any pricing data.");
            // The solver uses price as a function of volatility and vega as its derivative, both
            // evaluated against the accepted data.
            return _ivCalculator.Calculate(_functionOfVolatility, optionPrice);
        }

        /// <summary>
        /// This recomputes d1 for a trial volatility and reuses the cached values that do not
        /// depend on volatility, so Accept must run first.
        /// </summary>
        internal double CalculateTheoV(double volatility)
        {
            double vSqrtT = volatility * _sqrtT;
            double d1 = (_lnSX + _costOfCarryRate * _timeToExpiration) / vSqrtT + vSqrtT * 0.5;
            return _underlyingPrice * _eToBRT * _cnd.Calculate(_optionTypeAdjustment * d1);
        }

        /// <summary>
        /// Computes theoretical option vega for given volatility for pricing data provided by Accept method.
        /// </summary>
        /// <returns>Theoretical option derivative with respect to volatility</returns> 
        public double CalculateVega(double volatility)
        {
            double vSqrtT = volatility * _sqrtT;
            double d1 = (_lnSX + _costOfCarryRate * _timeToExpiration) / vSqrtT + vSqrtT * 0.5;

            // No type sign is applied, but the density is symmetric so the result matches _nD1.
            double nD1 = NormalDistribution.CalculateValue(d1);
            return calculateVega(volatility, vSqrtT, nD1);
        }

        private double calculateVega(double volatility, double vSqrtT, double nD1)
        {
            // This is the derivative of d1 with respect to sigma, multiplied by the density, the
            // spot price and the carry factor.
            return _optionTypeAdjustment * _underlyingPrice * _eToBRT * nD1 * 
                (_sqrtT * 0.5 - ( _lnSX + _costOfCarryRate * _timeToExpiration) / (volatility * vSqrtT));
        }

        private OptionType _optionType;
        private double _underlyingPrice;
        private UnderlyingType _underlyingType;
        private double _strike;
        private double _timeToExpiration;
        private double _volatility;
        private double _costOfCarryRate;
        private double _interestRate;
        private double _d1;
        private double _nD1;
        private double _signedCNDOfD1;
        private double _sqrtT;
        private double _vSqrtT;
        private double _oneDivVSqrt;
        private double _eToBRT;
        private double _eToRT;
        private double _lnSX;
        private double _optionTypeAdjustment;

        private readonly ImpliedVariableCalculator _ivCalculator;
        private readonly AssetOrNothingFunctionOfVolatility _functionOfVolatility;
        private CumulativeNormalDistribution _cnd;
        private bool _hasBeenInitialized;
    }
}
