/*
 * Computes the Black-Scholes value of a European option as a function of volatility alone, for use
 * by a one-dimensional solver. Accept folds every fixed input into cached products. After that,
 * CalculateValue and CalculateDerivative can be called any number of times with trial
 * volatilities, so Accept must come first.
 */
using System;
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.VanillaOptions.BlackScholes
{
    internal sealed class BlackScholesFunctionOfVolatility : IDifferentiableFunction1D
    {
        private double _sqrtT;
        private double _sEToBRT;
        private double _xEToRT;
        private double _lnSXPlusBT;
        private double _sSqrtTEToBRT;
        private OptionType _optionType;
        private CumulativeNormalDistribution _cnd;

        public BlackScholesFunctionOfVolatility(CumulativeNormalDistribution cnd)
        {
            _cnd = cnd;
        }

        public CumulativeNormalDistribution CumulativeNormalDistribution
        {
            get
            {
                return _cnd;
            }
            set
            {
                _cnd = value;

            }
        }

        public void Accept(OptionType optionType, double interestRate, double costOfCarryRate, double underlyingPrice, double strike, double timeToExpiration)
        {
            // Everything that does not depend on volatility is precomputed here. timeToExpiration
            // must be positive, because a zero √T makes sigmaSqrtT zero and the division in the
            // value methods then yields an infinite or NaN d1.
            _sqrtT = Math.Sqrt(timeToExpiration);
            _xEToRT = strike * Math.Exp(-interestRate * timeToExpiration);
            _sEToBRT = underlyingPrice * Math.Exp((costOfCarryRate - interestRate) * timeToExpiration);
            _lnSXPlusBT = Math.Log(underlyingPrice / strike) + costOfCarryRate * timeToExpiration;
            _sSqrtTEToBRT = _sEToBRT * _sqrtT;
            _optionType = optionType;
        }

        #region IDifferentiableFunction Members

        public double CalculateValue(double volatility)
        {
            double sigmaSqrtT = volatility * _sqrtT;
            // Example: S = X = 100, r = b = 0.05 and T = 1 give _lnSXPlusBT = 0.05. At volatility
            // 0.2, sigmaSqrtT = 0.2, d1 = 0.25 + 0.1 = 0.35 and d2 = 0.15.
            double d1 = _lnSXPlusBT / sigmaSqrtT + sigmaSqrtT * 0.5;
            double nd1 = _cnd.Calculate(d1);
            double nd2 = _cnd.Calculate(d1 - sigmaSqrtT);
            if (_optionType == OptionType.Put)
            {
                // Subtracting one from both probabilities turns the call formula into the put,
                // because S·(N(d1) − 1) − X·(N(d2) − 1) equals X·N(−d2) − S·N(−d1), with the
                // discount factors already included in S and X.
                nd1--;
                nd2--;
            }
            return _sEToBRT * nd1 - _xEToRT * nd2;
        }

        public double CalculateDerivative(double volatility)
        {
            double sigmaSqrtT = volatility * _sqrtT;
            double d1 = _lnSXPlusBT / sigmaSqrtT + sigmaSqrtT * 0.5;
            // The slope with respect to volatility is the cached S·e^((b−r)T)·√T times
            // NormalDistribution at d1, so d2 is not needed here.
            return _sSqrtTEToBRT * NormalDistribution.CalculateValue(d1);
        }

        #endregion

    }
}
