/*
 * Holds the ten inputs for pricing a fixed-strike lookback option and checks each one as it is
 * set. The public constructor assigns through the properties, so its arguments get the same
 * ArgumentVerifier checks as later assignments. Underlying price, strike and observed extreme must
 * be above zero. Time, volatility and the three rates may be zero. Futures is refused as an
 * underlying type. The internal constructor runs no checks and leaves every field at its default
 * until a property is set.
 */
using System.Diagnostics;

namespace QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.FixedLookback
{
    [DebuggerStepThrough]
    public class FixedLookbackPricingInput
    {
        private UnderlyingType _underlyingType;
        private double _underlyingPrice;
        private Domain.Data.OptionType _optionType;
        private double _strike;
        private double _priceExtremeObserved;
        private double _timeToExpiration;
        private double _volatility;
        private double _interestRate;
        private double _dividendYield;
        private double _foreignInterestRate;

        public FixedLookbackPricingInput(Domain.Data.OptionType optionType, UnderlyingType underlyingType, double underlyingPrice, double strike,
            double timeToExpiration, double volatility, double interestRate, double dividendYield,
            double foreignInterestRate, double priceExtremeObserved)
        {
            // The order of these assignments decides which argument is checked first: option type,
            // then underlying type, then the numeric values.
            OptionType = optionType;
            UnderlyingType = underlyingType;
            UnderlyingPrice = underlyingPrice;
            Strike = strike;
            TimeToExpiration = timeToExpiration;
            Volatility = volatility;
            InterestRate = interestRate;
            DividendYield = dividendYield;
            ForeignInterestRate = foreignInterestRate;
            PriceExtremeObserved = priceExtremeObserved;
        }

        /// <summary>
        /// Numeric fields stay at 0 and both enums at value 0; nothing is validated until a
        /// property setter runs.
        /// </summary>
        internal FixedLookbackPricingInput()
        {
        }

        public UnderlyingType UnderlyingType
        {
            get { return _underlyingType; }
            set
            {
                // Futures is tested before the enum-range check, with its own message.
                if (value == UnderlyingType.Futures)
                {
                    ArgumentVerifier.ThrowNotAllowedValue("Underlying Type Futures cannot be used with Fixed LookBack Model.");
                }
                _underlyingType = ArgumentVerifier.ArgumentDefinedInEnum(value, "UnderlyingType");
            }
        }

        public double UnderlyingPrice
        {
            get { return _underlyingPrice; }
            // The value must be strictly above zero, so 0 is refused here. The time, volatility
            // and rate setters below accept 0.
            set { _underlyingPrice = ArgumentVerifier.IsGreater(value, 0, "UnderlyingPrice"); }
        }

        public Domain.Data.OptionType OptionType
        {
            get { return _optionType; }
            set { _optionType = ArgumentVerifier.ArgumentDefinedInEnum(value, "OptionType"); }
        }

        public double Strike
        {
            get { return _strike; }
            set { _strike = ArgumentVerifier.IsGreater(value, 0, "Strike"); }
        }

        public double PriceExtremeObserved
        {
            get { return _priceExtremeObserved; }
            // The observed extreme must be positive, like the strike, so a zero placeholder cannot
            // be stored through this setter.
            set { _priceExtremeObserved = ArgumentVerifier.IsGreater(value, 0, "PriceExtremeObserved"); }
        }

        public double TimeToExpiration
        {
            get { return _timeToExpiration; }
            // Zero passes (IsGreaterOrEqual), so an input with no time left can be built.
            set { _timeToExpiration = ArgumentVerifier.IsGreaterOrEqual(value, 0, "TimeToExpiration"); }
        }

        public double Volatility
        {
            get { return _volatility; }
            set { _volatility = ArgumentVerifier.IsGreaterOrEqual(value, 0, "Volatility"); }
        }

        public double InterestRate
        {
            get { return _interestRate; }
            set { _interestRate = ArgumentVerifier.IsGreaterOrEqual(value, 0, "InterestRate"); }
        }

        public double DividendYield
        {
            get { return _dividendYield; }
            set { _dividendYield = ArgumentVerifier.IsGreaterOrEqual(value, 0, "DividendYield"); }
        }

        public double ForeignInterestRate
        {
            get { return _foreignInterestRate; }
            set { _foreignInterestRate = ArgumentVerifier.IsGreaterOrEqual(value, 0, "ForeignInterestRate"); }
        }
    }
}
