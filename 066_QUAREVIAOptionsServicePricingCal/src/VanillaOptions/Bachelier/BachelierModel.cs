using System;
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.VanillaOptions.Bachelier
{
    /// <summary>
    /// Closed-form normal-model (Bachelier) pricer. The spot is used as the forward, and the
    /// volatility is in price units. Accept caches the intermediate terms, so each Calculate method
    /// is only valid after Accept and reflects the most recent input.
    /// </summary>
    public sealed class BachelierModel : IPricingModel<VanillaPricingInput>
    {
        /// <summary>
        /// Creates the model with the PRECISION07 cumulative normal distribution and the default
        /// implied volatility calculator (Brent).
        /// </summary>
        public BachelierModel()
        {
            _ivCalculator = ImpliedCalculatorFactory.CreateImpliedVolatilityCalculator(ImpliedVolatilitySolverType.BRENT);
            _ivAnalyticCalculator = new BachelierAnalyticIvCalculator();
            _cnd = CumulativeNormalDistribution.PRECISION07;
            _functionOfVolatility = new BachelierFunctionOfVolatility(_cnd);
            _hasBeenInitialized = false;
        }

        /// <summary>
        /// Gets or sets the solver that refines the implied volatility.
        /// </summary>
        public ImpliedVolatilitySolverType ImpliedVolatilitySolverType
        {
            get { return _ivCalculator.SolverType; }
            set { _ivCalculator.SolverType = value; }
        }

        public void Accept(VanillaPricingInput inData)
        {
            ArgumentVerifier.IsNotNull(inData, "inData");

            _optionType = inData.OptionType;
            _interestRate = inData.InterestRate;
            _underlyingPrice = inData.UnderlyingPrice;
            _strike = inData.Strike;
            _timeToExpiration = inData.TimeToExpiration;
            _volatility = inData.Volatility;

            _sqrtT = Math.Sqrt(_timeToExpiration);
            _vSqrtT = _volatility * _sqrtT;
            // Volatility and time to expiration must both be positive, or d is infinite or NaN
            // and the output checks reject the results.
            _d = (_underlyingPrice - _strike) / _vSqrtT;
            _nD = NormalDistribution.CalculateValue(_d);
            // N(d) for a call, N(d) - 1 = -N(-d) for a put, as in the lognormal model.
            _signedDCND = _cnd.Calculate(_d);
            if (_optionType == OptionType.Put)
            {
                _signedDCND -= 1.0;
            }
            _eToRT = Math.Exp(-_interestRate * _timeToExpiration);
            _hasBeenInitialized = true;
        }

        public double CalculateTheoV()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            return ArgumentVerifier.IsValidOutput(calculateTheoV(), "Theoretical price");
        }

        public double CalculateDelta()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            return ArgumentVerifier.IsValidOutput(_eToRT * _signedDCND, "Delta greek");
        }

        public double CalculateGamma()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            return ArgumentVerifier.IsValidOutput(_eToRT * _nD / _vSqrtT, "Gamma greek");
        }

        public double CalculateVega()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            return ArgumentVerifier.IsValidOutput(_eToRT * _sqrtT * _nD, "Vega greek");
        }

        /// <summary>
        /// The derivative with respect to time to expiration, as in the lognormal model, so its
        /// sign is the reverse of the usual decay convention.
        /// </summary>
        public double CalculateTheta()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            return ArgumentVerifier.IsValidOutput(_eToRT * _nD * _volatility / (_sqrtT + _sqrtT) - _interestRate * calculateTheoV(),
                "Theta greek");
        }

        /// <summary>
        /// Only the discounting depends on the rate, so rho is -T times the price.
        /// </summary>
        public double CalculateRho()
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            return ArgumentVerifier.IsValidOutput(-_timeToExpiration * calculateTheoV(), "Rho greek");
        }

        /// <summary>
        /// The analytic approximation gives the starting point; the selected solver refines it
        /// against the model price. Volatility from Accept is ignored because the solver varies it.
        /// </summary>
        public double CalculateImpliedVolatility(double optionPrice)
        {
            ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
            _functionOfVolatility.Accept(_optionType, _interestRate, _underlyingPrice, _strike, _timeToExpiration);
            double initialGuess = _ivAnalyticCalculator.Calculate(_optionType, _underlyingPrice, _strike, _timeToExpiration,
                optionPrice, _eToRT, _sqrtT);
            return _ivCalculator.Calculate(_functionOfVolatility, optionPrice, initialGuess);
        }

        /// <summary>
        /// e^(-rT) * ((F-K)N(d) + sigma*sqrt(T)*n(d)) for a call; the put uses N(d) - 1.
        /// </summary>
        private double calculateTheoV()
        {
            return _eToRT * ((_underlyingPrice - _strike) * _signedDCND + _vSqrtT * _nD);
        }

        private OptionType _optionType;
        private double _interestRate;
        private double _underlyingPrice;
        private double _strike;
        private double _timeToExpiration;
        private double _volatility;
        private double _sqrtT;
        private double _vSqrtT;
        private double _d;
        private double _nD;
        private double _signedDCND;
        private double _eToRT;
        private readonly ImpliedVariableCalculator _ivCalculator;
        private readonly BachelierAnalyticIvCalculator _ivAnalyticCalculator;
        private readonly CumulativeNormalDistribution _cnd;
        private readonly BachelierFunctionOfVolatility _functionOfVolatility;
        private bool _hasBeenInitialized;
    }
}
