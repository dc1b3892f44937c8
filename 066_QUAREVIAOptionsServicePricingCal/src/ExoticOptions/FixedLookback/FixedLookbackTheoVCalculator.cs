/*
 * Prices a fixed-strike lookback option for numerical greek code. Accept copies the pricing input
 * into fields and derives a sign and a price limit from the strike and the observed extreme. Each
 * Calculate method passes the stored values to calculateTheo, with at most one of price,
 * volatility, time or rate replaced by its argument. Accept must run before any calculation, and
 * later calls to Accept overwrite the shared state.
 */
using System;
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using QUAREVIA.Options.Domain.Data;
using QUAREVIA.Options.Service.PricingCalculators.NumericalGreekSupport;

namespace QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.FixedLookback
{
    /// <summary>
    /// Keeps the accepted inputs between calls, so a greek routine can reprice many times with one
    /// variable changed and nothing else recomputed from the input.
    /// </summary>
    internal sealed class FixedLookbackTheoVCalculator: ITheoVCalculator<FixedLookbackPricingInput>
    {
        #region House keeping
        public FixedLookbackTheoVCalculator(CumulativeNormalDistribution cnd)
        {
            _cnd = cnd;
        }

        public void Accept(FixedLookbackPricingInput inData)
        {
            _underlyingPrice = inData.UnderlyingPrice;
            _volatility = inData.Volatility;
            _interestRate = inData.InterestRate;
            _timeToExpiration = inData.TimeToExpiration;
            _underlyingType = inData.UnderlyingType;
            _optionType = inData.OptionType;
            _strike = inData.Strike;
            // The price limit starts at the strike and moves to the observed extreme only when
            // that extreme is further in the holder's favour. Call with strike 100 and observed
            // maximum 110 gives limit 110. Put with strike 100 and observed minimum 95 gives 95. A
            // put with observed minimum 120 keeps limit 100.
            _priceLimit = _strike;
            _priceExtremeObserved = inData.PriceExtremeObserved;

            if (_optionType == OptionType.Call)
            {
                _optionTypeAdjustment = 1d;
                if (_priceExtremeObserved > _priceLimit)
                {
                    _priceLimit = _priceExtremeObserved;
                }
            }
            else
            {
                // Assume Option Type is validated upstream
                _optionTypeAdjustment = -1d;
                if (_priceExtremeObserved < _priceLimit)
                {
                    _priceLimit = _priceExtremeObserved;
                }
            }
            
            // Dividend yield and foreign rate are kept rather than a carry rate, because
            // calculateTheo rebuilds the carry rate from whichever interest rate it receives.
            _dividendYield = inData.DividendYield;
            _foreignInterestRate = inData.ForeignInterestRate;
        }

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
            set
            {
                ArgumentVerifier.IsNotNull(value, "CumulativeNormalDistribution");
                _cnd = value;
            }
        }
        #endregion

        /// <summary>
        /// Uses the accepted values unchanged.
        /// </summary>
        public double Calculate()
        {
            return calculateTheo(_underlyingPrice, _volatility, _timeToExpiration, _interestRate);
        }

        public double CalculateByUnderlyingPrice(double underlyingPrice)
        {
            return calculateTheo(underlyingPrice,
                                 _volatility,
                                 _timeToExpiration,
                                 _interestRate);
        }

        public double CalculateByVolatility(double volatility)
        {
            return calculateTheo(_underlyingPrice,
                                 volatility,
                                 _timeToExpiration,
                                 _interestRate);
        }

        public double CalculateByTimeToExpiration(double timeToExpiration)
        {
            return calculateTheo(_underlyingPrice,
                                 _volatility,
                                 timeToExpiration,
                                 _interestRate);
        }

        public double CalculateByInterestRate(double interestRate)
        {
            return calculateTheo(_underlyingPrice,
                                 _volatility,
                                 _timeToExpiration,
                                 interestRate);
        }

        private double calculateTheo(double s, double sigma, double t, double r)
        {
            /*
           * The same naming convention for variables as in the Reiner-Rubinstein formula.
           */
            double b = CostOfCarryRate.Calculate(_underlyingType, r, _dividendYield, _foreignInterestRate);
            // Both zero checks are exact, so tiny positive time or volatility still goes through
            // the closed form below. Example: call, s 100, b 0.05, t 1, limit and strike 100. The
            // forward is about 105.13, so the value is exp(-r) times 5.13. When t is 0, the
            // forward equals s, and the value is the larger of limit and s, minus the strike.
            if (t == 0d || sigma == 0d)
            {
                // Without diffusion the path is deterministic, so the extreme is known in advance.
                double forward = s * Math.Exp(b * t);
                double extreme = _optionTypeAdjustment > 0d
                    ? Math.Max(_priceLimit, Math.Max(s, forward))
                    : Math.Min(_priceLimit, Math.Min(s, forward));
                return _optionTypeAdjustment * Math.Exp(-r * t) * (extreme - _strike);
            }
            // Holds only the square root of t; sigma is multiplied in separately wherever sigma
            // times root t is needed.
            double vSqrtT = Math.Sqrt(t);
            // A nonpositive price limit makes the logarithm undefined.
            double h = (Math.Log(s / _priceLimit) + (b + sigma * sigma * 0.5) * t) / (sigma * vSqrtT);
            // With zero cost of carry k is zero, so the limiting form of the final term is used.
            double k = (b + b) / (sigma * sigma);
            // Multiplying each argument by the sign lets one formula serve both calls and puts.
            double cnd1 = _cnd.Calculate(_optionTypeAdjustment * h);
            double cnd2 = _cnd.Calculate(_optionTypeAdjustment * (h - sigma * vSqrtT));
            double cnd3 = _cnd.Calculate(_optionTypeAdjustment * (h - k * (sigma * vSqrtT)));
            double l = Math.Exp(b * t) * cnd1;
            double carryTerm;
            // The limiting term replaces the division by k with sigma root t times h times cnd1
            // plus the signed normal density at h.
            if (b == 0d)
            {
                carryTerm = sigma * vSqrtT * (h * cnd1 + _optionTypeAdjustment * Math.Exp(-0.5 * h * h) / Math.Sqrt(2d * Math.PI));
            }
            else
            {
                // The power term uses s over the price limit raised to minus k, so its size
                // depends on how far s is from the limit.
                carryTerm = (l - Math.Pow(s / _priceLimit, -k) * cnd3) / k;
            }

            // Sign and discount factor wrap the sum of the intrinsic part, limit minus strike, and
            // the diffusion terms.
            return _optionTypeAdjustment * Math.Exp(-r * t) *
                    (_priceLimit - _strike - _priceLimit * cnd2 + s * (l + carryTerm));
        }

        private double _underlyingPrice;
        private double _timeToExpiration;
        private double _interestRate;
        private double _volatility;
        private UnderlyingType _underlyingType;
        private double _dividendYield;
        private double _foreignInterestRate;
        private double _priceExtremeObserved;
        private OptionType _optionType;
        private double _priceLimit;
        private double _optionTypeAdjustment;
        private double _strike;
        private CumulativeNormalDistribution _cnd;
    }
}
