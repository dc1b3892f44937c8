/*
 * Prices a lookback option by delegating to one of two inner calculators, one for floating strike
 * and one for fixed strike, chosen by the lookback type of the last accepted input. Accept must
 * run before Calculate or any CalculateBy method. It caches the base values exposed by the
 * getters, records the lookback type, copies the relevant fields into a reusable inner input for
 * that type and hands that input to the matching calculator. Every later call dispatches on the
 * recorded type, sending FixedLookback to the fixed calculator and anything else to the floating
 * one.
 */
using QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.FloatingLookback;
using QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.FixedLookback;
using QUAREVIA.Options.Service.PricingCalculators.NumericalGreekSupport;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.Lookback
{

    /// <summary>
    /// Calculates theo vs using Lookback Options pricing model.
    /// </summary>
    internal sealed class LookbackTheoVCalculator : ITheoVCalculator<LookbackPricingInput>
    {
        private readonly FloatingLookbackTheoVCalculator _floatingLookbackTheoVCalculator;
        private readonly FixedLookbackTheoVCalculator _fixedLookbackTheoVCalculator;
        /// <summary>
        /// The inner inputs are created once and overwritten field by field on each Accept, so no
        /// input objects are allocated per pricing.
        /// </summary>
        private readonly FloatingLookbackPricingInput _floatingLookbackPricingInput;
        private readonly FixedLookbackPricingInput _fixedLookbackPricingInput;
        /// <summary>
        /// Records which inner calculator last received input; the Calculate methods rely on it
        /// instead of re-reading the input.
        /// </summary>
        private LookbackType _currentModelType;
        /// <summary>
        /// These four copies only answer the property getters. The CalculateBy methods pass their
        /// override to the inner calculator and leave these values unchanged.
        /// </summary>
        private double _underlyingPrice;
        private double _timeToExpiration;
        private double _interestRate;
        private double _volatility;

        /// <summary>
        /// Initializes a new instance of the <see cref="LookbackTheoVCalculator"/> class.
        /// </summary>
        public LookbackTheoVCalculator(CumulativeNormalDistribution cnd)
        {
            // Both calculators receive the same CumulativeNormalDistribution instance.
            _floatingLookbackTheoVCalculator = new FloatingLookbackTheoVCalculator(cnd);
            _fixedLookbackTheoVCalculator = new FixedLookbackTheoVCalculator(cnd);
            _fixedLookbackPricingInput = new FixedLookbackPricingInput();
            // Currency as the underlying type and a zero dividend yield are set once here, and
            // Accept never touches them. So the accepter's underlying type parameter has no path
            // into these inputs.
            _fixedLookbackPricingInput.UnderlyingType = Service.PricingCalculators.UnderlyingType.Currency;
            _fixedLookbackPricingInput.DividendYield = 0;
            _floatingLookbackPricingInput = new FloatingLookbackPricingInput();
            _floatingLookbackPricingInput.UnderlyingType = Service.PricingCalculators.UnderlyingType.Currency;
            _floatingLookbackPricingInput.DividendYield = 0;
        }

        #region ITheoVCalculator<LookbackPricingInput> Members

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

        /// <summary>
        /// Sets or gets the <see cref="CumulativeNormalDistribution"/>.
        /// </summary>
        public CumulativeNormalDistribution CumulativeNormalDistribution
        {
            // Returns the floating calculator's instance. After construction, or after the setter
            // below runs, it is the same instance the fixed calculator holds.
            get{ return _floatingLookbackTheoVCalculator.CumulativeNormalDistribution;}
            set
            {
                // Checked before either inner calculator is changed. Both calculators then get the
                // same value, so they price with the same distribution.
                QUAREVIAUtils.VerifyArgumentNotNull(value, "CumulativeNormalDistribution");

                _floatingLookbackTheoVCalculator.CumulativeNormalDistribution = value;
                _fixedLookbackTheoVCalculator.CumulativeNormalDistribution = value;
            }
        }

        /// <summary>
        /// Accepts the model inputs (stock price, strike, interest rates, etc.)
        /// </summary>
        /// <param name="inData">See <see cref="LookbackPricingInput"> for more details.</see></param>
        public void Accept(LookbackPricingInput inData)
        {
            _underlyingPrice = inData.UnderlyingPrice;
            _timeToExpiration = inData.TimeToExpiration;
            _interestRate = inData.InterestRate;
            _volatility = inData.Volatility;

            _currentModelType = inData.LookbackModelType;
            // Only the calculator matching the type receives the new input, and the other keeps
            // whatever it last accepted. A type that matches neither case sets no inner input at
            // all.
            switch (_currentModelType)
            {
                case LookbackType.FixedLookback:
                    initializePricingInputForFixedModel(inData);
                    _fixedLookbackTheoVCalculator.Accept(_fixedLookbackPricingInput);
                    break;
                case LookbackType.FloatingLookback:
                    initializePricingInputForFloatingModel(inData);
                    _floatingLookbackTheoVCalculator.Accept(_floatingLookbackPricingInput);
                    break;
            }
        }

        /// <summary>
        /// Calculates theo v .
        /// </summary>
        /// <returns>a theo v value</returns>
        public double Calculate()
        {
            switch (_currentModelType)
            {
                case LookbackType.FixedLookback:
                    return _fixedLookbackTheoVCalculator.Calculate();
                
                // Any type other than FixedLookback goes to the floating calculator, including a
                // type for which Accept copied no input.
                default:
                    return _floatingLookbackTheoVCalculator.Calculate();
            }
        }

        /// <summary>
        /// Recalculates theo v with another UnderlyingPrice.
        /// </summary>
        /// <param name="underlyingPrice"> underlying price value</param>
        /// <returns>a theo v value</returns>
        public double CalculateByUnderlyingPrice(double underlyingPrice)
        {
            switch (_currentModelType)
            {
                case LookbackType.FixedLookback:
                    // The override goes only to the active inner calculator. The cached
                    // UnderlyingPrice getter still returns the accepted value.
                    return _fixedLookbackTheoVCalculator.CalculateByUnderlyingPrice(underlyingPrice);
                
                default:
                    return _floatingLookbackTheoVCalculator.CalculateByUnderlyingPrice(underlyingPrice);
            }
        }

        /// <summary>
        /// Recalculates theo v with another Volatility.
        /// </summary>
        /// <param name="volatility"> volatility value</param>
        /// <returns>a theo v value</returns>
        public double CalculateByVolatility(double volatility)
        {
            switch (_currentModelType)
            {
                case LookbackType.FixedLookback:
                    return _fixedLookbackTheoVCalculator.CalculateByVolatility(volatility);
                
                default:
                    return _floatingLookbackTheoVCalculator.CalculateByVolatility(volatility);
            }
        }

        /// <summary>
        /// Recalculates theo v with another TimeToExpiration.
        /// </summary>
        /// <param name="timeToExpiration"> TimeToExpiration value</param>
        /// <returns>a theo v value</returns>
        public double CalculateByTimeToExpiration(double timeToExpiration)
        {
            switch (_currentModelType)
            {
                case LookbackType.FixedLookback:
                    return _fixedLookbackTheoVCalculator.CalculateByTimeToExpiration(timeToExpiration);
                
                default:
                    return _floatingLookbackTheoVCalculator.CalculateByTimeToExpiration(timeToExpiration);
            }
        }

        /// <summary>
        /// Recalculates theo v with another InterestRate.
        /// </summary>
        /// <param name="interestRate"> InterestRate value</param>
        /// <returns>a theo v value</returns>
        public double CalculateByInterestRate(double interestRate)
        {
            switch (_currentModelType)
            {
                case LookbackType.FixedLookback:
                    return _fixedLookbackTheoVCalculator.CalculateByInterestRate(interestRate);
                
                default:
                    return _floatingLookbackTheoVCalculator.CalculateByInterestRate(interestRate);
            }
        }

        #endregion

        /// <summary>
        /// Initializes the pricing input for the floating strike model.
        /// </summary>
        private void initializePricingInputForFloatingModel(LookbackPricingInput pricingInput)
        {
            double priceExtremeObserved;
            // A floating-strike call takes the lowest observed price and a put takes the highest:
            // with lowest 95 and highest 110, a call passes 95 and a put passes 110. Any option
            // type other than Call takes the put branch.
            if (pricingInput.OptionType == Options.Domain.Data.OptionType.Call)
            {
                priceExtremeObserved = pricingInput.LowestPrice;
            }
            else
            {
                priceExtremeObserved = pricingInput.HighestPrice;
            }

            // Strike is not copied for the floating type, so a strike sent by the client has no
            // effect on this path.
            _floatingLookbackPricingInput.OptionType = pricingInput.OptionType;
            _floatingLookbackPricingInput.UnderlyingPrice = pricingInput.UnderlyingPrice;
            _floatingLookbackPricingInput.TimeToExpiration = pricingInput.TimeToExpiration;
            _floatingLookbackPricingInput.Volatility = pricingInput.Volatility;
            _floatingLookbackPricingInput.InterestRate = pricingInput.InterestRate;
            _floatingLookbackPricingInput.ForeignInterestRate = pricingInput.ForeignInterestRate;
            _floatingLookbackPricingInput.PriceExtremeObserved = priceExtremeObserved;
        }

        /// <summary>
        /// Initializes the pricing input for the fixed strike model.
        /// </summary>
        private void initializePricingInputForFixedModel(LookbackPricingInput pricingInput)
        {
            double priceExtremeObserved;
            // The fixed-strike choice is the reverse of the floating one: a call takes the highest
            // observed price and a put the lowest. So with 95 and 110, a call passes 110 and a put
            // passes 95.
            if (pricingInput.OptionType == Options.Domain.Data.OptionType.Call)
            {
                priceExtremeObserved = pricingInput.HighestPrice;
            }
            else
            {
                priceExtremeObserved = pricingInput.LowestPrice;
            }

            _fixedLookbackPricingInput.OptionType = pricingInput.OptionType;
            _fixedLookbackPricingInput.UnderlyingPrice = pricingInput.UnderlyingPrice;
            // Only the fixed path copies Strike.
            _fixedLookbackPricingInput.Strike = pricingInput.Strike;
            _fixedLookbackPricingInput.TimeToExpiration = pricingInput.TimeToExpiration;
            _fixedLookbackPricingInput.Volatility = pricingInput.Volatility;
            _fixedLookbackPricingInput.InterestRate = pricingInput.InterestRate;
            _fixedLookbackPricingInput.ForeignInterestRate = pricingInput.ForeignInterestRate;
            _fixedLookbackPricingInput.PriceExtremeObserved = priceExtremeObserved;
        }
    }
}
