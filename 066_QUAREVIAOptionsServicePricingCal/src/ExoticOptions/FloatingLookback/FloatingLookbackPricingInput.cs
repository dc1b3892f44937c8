/*
 * Holds the nine inputs for pricing a floating-strike lookback option. It has no strike; the
 * calculator puts the observed price extreme in that place. Every setter runs an ArgumentVerifier
 * check, and the public constructor assigns through the setters, so its arguments are checked the
 * same way. Underlying price and observed extreme must be above zero. Time, volatility and rates
 * may be zero. Futures is refused. The internal constructor runs no checks.
 */
using System.Diagnostics;

namespace QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.FloatingLookback
{
    [DebuggerStepThrough]
    public sealed class FloatingLookbackPricingInput
    {
        private Domain.Data.OptionType _optionType;
        private UnderlyingType _underlyingType;
        private double _underlyingPrice;
        private double _interestRate;
        private double _timeToExpiration;
        private double _volatility;
        private double _dividendYield;
        private double _foreignInterestRate;
        private double _priceExtremeObserved;

        public FloatingLookbackPricingInput(Domain.Data.OptionType optionType, UnderlyingType underlyingType,
            double underlyingPrice, double timeToExpiration, double volatility, double interestRate,
            double dividendYield, double foreignInterestRate, double priceExtremeObserved)
        {
            // Option type is checked first, then underlying type, then the numeric values in the
            // order written.
            OptionType = optionType;
            UnderlyingType = underlyingType;
            UnderlyingPrice = underlyingPrice;
            TimeToExpiration = timeToExpiration;
            Volatility = volatility;
            InterestRate = interestRate;
            DividendYield = dividendYield;
            ForeignInterestRate = foreignInterestRate;
            PriceExtremeObserved = priceExtremeObserved;
        }

        /// <summary>
        /// Every field keeps its default (0, or enum value 0) until it is set through its property.
        /// </summary>
        internal FloatingLookbackPricingInput()
        {
        }

        public Domain.Data.OptionType OptionType
        {
            get { return _optionType; }
            set { _optionType = ArgumentVerifier.ArgumentDefinedInEnum(value, "OptionType"); }
        }

        public UnderlyingType UnderlyingType
        {
            get { return _underlyingType; }
            set
            {
                // Futures is tested before the enum-range check, with a message naming this model.
                if (value == UnderlyingType.Futures)
                {
                    ArgumentVerifier.ThrowNotAllowedValue("Underlying Type Futures cannot be used with Floating LookBack Model.");
                }
                _underlyingType = ArgumentVerifier.ArgumentDefinedInEnum(value, "UnderlyingType");
            }
        }

        public double UnderlyingPrice
        {
            get { return _underlyingPrice; }
            set { _underlyingPrice = ArgumentVerifier.IsGreater(value, 0, "UnderlyingPrice"); }
        }

        public double InterestRate
        {
            get { return _interestRate; }
            set { _interestRate = ArgumentVerifier.IsGreaterOrEqual(value, 0, "InterestRate"); }
        }

        public double TimeToExpiration
        {
            get { return _timeToExpiration; }
            set { _timeToExpiration = ArgumentVerifier.IsGreaterOrEqual(value, 0, "TimeToExpiration"); }
        }

        public double Volatility
        {
            get { return _volatility; }
            set { _volatility = ArgumentVerifier.IsGreaterOrEqual(value, 0, "Volatility"); }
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

        public double PriceExtremeObserved
        {
            get { return _priceExtremeObserved; }
            // Must be strictly positive: the calculator takes the log of underlying price divided
            // by this value, so 0 would make that log infinite.
            set { _priceExtremeObserved = ArgumentVerifier.IsGreater(value, 0, "PriceExtremeObserved"); }
        }
    }
}
