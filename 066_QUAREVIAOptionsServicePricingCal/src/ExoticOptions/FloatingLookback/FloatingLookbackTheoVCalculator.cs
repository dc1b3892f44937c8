/*
 * Prices a floating-strike lookback option in closed form, using the observed price extreme as the
 * strike. Accept copies the pricing input into fields. Calculate prices with those values, and
 * each CalculateBy method reprices with one of underlying price, volatility, time or interest rate
 * replaced, while the rest stay as last accepted. Accept must run before any pricing call, or
 * every stored value is still zero. The constructor supplies the cumulative normal distribution,
 * and it is kept for all later calls.
 */
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using System;
using QUAREVIA.Options.Service.PricingCalculators.NumericalGreekSupport;

namespace QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.FloatingLookback
{
    internal sealed class FloatingLookbackTheoVCalculator : ITheoVCalculator<FloatingLookbackPricingInput>
    {
        /// <summary>
        /// These fields are filled only by Accept. Only the first four have public getters,
        /// matching the four values the CalculateBy methods can replace.
        /// </summary>
        private double _underlyingPrice;
        private double _timeToExpiration;
        private double _interestRate;
        private double _volatility;
        
        private double _priceExtreme;
        private Domain.Data.OptionType _optionType;
        private UnderlyingType _underlyingType;
        private double _dividendYield;
        private double _foreignInterestRate;

        private CumulativeNormalDistribution _cnd;

        public FloatingLookbackTheoVCalculator(CumulativeNormalDistribution cnd)
        {
            CumulativeNormalDistribution = cnd;
        }

        #region Implementation ITheoVCalculator<FloatingLookbackPricingInput>

        public double UnderlyingPrice
        {
            get { return _underlyingPrice; }
        }

        public double TimeToExpiration
        {
            get { return _timeToExpiration; }
        }

        public double InterestRate
        {
            get { return _interestRate; }
        }

        public double Volatility
        {
            get { return _volatility; }
        }

        public CumulativeNormalDistribution CumulativeNormalDistribution
        {
            get { return _cnd; }
            // A null distribution is rejected here. The constructor assigns through this setter,
            // so it gets the same check.
            set { _cnd = ArgumentVerifier.IsNotNull(value, "CumulativeNormalDistribution"); }
        }

        /// <summary>
        /// Copies values field by field, so changes made to inData later have no effect until
        /// Accept is called again.
        /// </summary>
        public void Accept(FloatingLookbackPricingInput inData)
        {
            _optionType = inData.OptionType;
            _priceExtreme = inData.PriceExtremeObserved;
            _underlyingType = inData.UnderlyingType;
            _dividendYield = inData.DividendYield;
            _foreignInterestRate = inData.ForeignInterestRate;
            _underlyingPrice = inData.UnderlyingPrice;
            _timeToExpiration = inData.TimeToExpiration;
            _interestRate = inData.InterestRate;
            _volatility = inData.Volatility;
        }

        public double Calculate()
        {
            return calculate(_underlyingPrice, _volatility, _timeToExpiration, _interestRate);
        }

        /// <summary>
        /// The four CalculateBy methods pass one replaced value to calculate and take the rest from
        /// the last Accept.
        /// </summary>
        public double CalculateByUnderlyingPrice(double underlyingPrice)
        {
            return calculate(underlyingPrice, _volatility, _timeToExpiration, _interestRate);
        }

        public double CalculateByVolatility(double volatility)
        {
            return calculate(_underlyingPrice, volatility, _timeToExpiration, _interestRate);
        }

        public double CalculateByTimeToExpiration(double timeToExpiration)
        {
            return calculate(_underlyingPrice, _volatility, timeToExpiration, _interestRate);
        }

        public double CalculateByInterestRate(double interestRate)
        {
            return calculate(_underlyingPrice, _volatility, _timeToExpiration, interestRate);
        }

        #endregion

        private double calculate(double s, double sigma, double t, double r)
        {
            // b is the cost of carry, derived from the underlying type, the rate, the dividend
            // yield and the foreign rate.
            double b = CostOfCarryRate.Calculate(_underlyingType, r, _dividendYield, _foreignInterestRate);
            double sqrtOfT = Math.Sqrt(t);

            // Example: s equal to the extreme gives log 0. With b = 0.02, sigma = 0.2 and t = 1,
            // d1 = (0 + 0.04) / 0.2 = 0.2 and d2 = 0.
            double lnSpendOverS = Math.Log(s / _priceExtreme);
            double sigmaSqury = sigma * sigma;
            double numerator = lnSpendOverS + (b + 0.5 * sigmaSqury) * t;
            // This is zero when sigma or t is zero, and then d1 comes out infinite or NaN.
            double denominator = sigma * sqrtOfT;
            double d1 = numerator/denominator;
            double d2 = d1 - sigma*sqrtOfT;

            double eD1 = _cnd.Calculate(d1);
            double eD2 = _cnd.Calculate(d2);

            double oneMinusEd2 = 1 - eD2;
            // This is N(-d1 + 2b*sqrt(t)/sigma), used only in the b != 0 form of the up-strike
            // leg.
            double eD3 = _cnd.Calculate(-d1 + 2*b*sqrtOfT/sigma);
            double epr = Math.Exp(-r*t);
            double ebt = Math.Exp(b*t);
            // Dividing by b + b is infinite when b is 0; that is why both option types switch to a
            // density-based form when b == 0. In the example above, 0.04 / 0.04 = 1, so the power
            // term below is (s/extreme)^-1.
            double sigmaSquryOverTwoB = sigmaSqury/(b + b);
            // Standard normal density at d1, used by the limit of the up-strike leg when b is zero.
            double nD1 = Math.Exp(-0.5 * d1 * d1) / Math.Sqrt(2 * Math.PI);

            double downStrikeValue;
            double upStrikeValue;
            // Any option type other than Call takes the put branch.
            if (_optionType == Domain.Data.OptionType.Call)
            {
                // Discounted value of exercising against the extreme: S*e^((b-r)t)*N(d1) -
                // extreme*e^(-rt)*N(d2).
                downStrikeValue = s*epr*ebt*eD1 - _priceExtreme*epr*eD2;
                // The b == 0 form replaces the ratio that divides by b with its limit, using
                // sigma*sqrt(t) times the density and the tail term.
                upStrikeValue = b == 0
                    ? s * epr * denominator * (nD1 - d1 * (1 - eD1))
                    : s * epr * sigmaSquryOverTwoB * (Math.Pow(s / _priceExtreme, -1 / sigmaSquryOverTwoB) * eD3 - ebt * (1 - eD1));
            }
            else
            {
                // Put counterpart: extreme*e^(-rt)*N(-d2) - S*e^((b-r)t)*N(-d1), written with 1 -
                // N.
                downStrikeValue = _priceExtreme * epr * oneMinusEd2 -  s * ebt * epr * (1 - eD1);
                upStrikeValue = b == 0
                    ? s * epr * denominator * (nD1 + d1 * eD1)
                    : s * epr * sigmaSquryOverTwoB * (-Math.Pow((s / _priceExtreme), -1 / sigmaSquryOverTwoB) * (1 - eD3) + ebt * eD1);
            }

            // The price is the sum of the extreme-strike leg and the leg that accounts for further
            // movement of the extreme.
            return downStrikeValue + upStrikeValue;
        }
    }
}
