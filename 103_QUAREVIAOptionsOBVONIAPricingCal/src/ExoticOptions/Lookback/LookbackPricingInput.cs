/*
 * Holds the inputs of one lookback pricing: option type, lookback type, prices, rates, time and
 * volatility. Each value is passed through an ArgumentVerifier check in its setter. The public
 * constructor assigns every value through those setters, so it applies the same checks. The
 * internal parameterless constructor leaves every field at its default, so
 * LookbackParameterAccepter can fill the values in one by one.
 */
using System.Diagnostics;
using QUAREVIA.Options.Domain.Data;
using QUAREVIA.Options.Service.PricingCalculators;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.Lookback
{
    /// <summary>
    /// Represents the input data of the Lookback Options pricing model.
    /// </summary>
    [DebuggerStepThrough]
    public sealed class LookbackPricingInput
    {
        /// <summary>
        /// The same object serves both lookback types. LookbackTheoVCalculator reads Strike only
        /// for the fixed type, and it picks HighestPrice or LowestPrice by option type and lookback
        /// type.
        /// </summary>
        private LookbackType _lookbackModelType;
        private OptionType _optionType;
        private double _underlyingPrice;
        private double _strike;
        private double _interestRate;
        private double _timeToExpiration;
        private double _volatility;
        private double _foreignInterestRate;
        private double _lowestPrice;
        private double _highestPrice;

        /// <summary>
        /// Initializes a new instance of the <see cref="LookbackPricingInput"/> class.
        /// </summary>
        public LookbackPricingInput(OptionType optionType, double underlyingPrice, double strike, double timeToExpiration,
                                    double volatility, double interestRate, double foreignInterestRate,
                                    LookbackType lookbackModelType, double highestPrice, double lowestPrice)
        {
            // Each assignment goes through its property setter, so construction applies the same
            // ArgumentVerifier checks as later sets do.
            OptionType = optionType;
            UnderlyingPrice = underlyingPrice;
            Strike = strike;
            TimeToExpiration = timeToExpiration;
            Volatility = volatility;
            InterestRate = interestRate;
            ForeignInterestRate = foreignInterestRate;
            LookbackModelType = lookbackModelType;
            HighestPrice = highestPrice;
            LowestPrice = lowestPrice;
        }

        internal LookbackPricingInput()
        {}

        public OptionType OptionType
        {
            get { return _optionType; }
            set { _optionType = ArgumentVerifier.ArgumentDefinedInEnum<OptionType>(value, "OptionType"); }
        }

        public double UnderlyingPrice
        {
            get { return _underlyingPrice; }
            // UnderlyingPrice and Strike use IsGreater against zero, while the rates, time,
            // volatility and observed prices use IsGreaterOrEqual.
            set { _underlyingPrice = ArgumentVerifier.IsGreater(value, 0d, "UnderlyingPrice"); }
        }

        public double Strike
        {
            get { return _strike; }
            set { _strike = ArgumentVerifier.IsGreater(value, 0d, "Strike"); }
        }

        public double InterestRate
        {
            get { return _interestRate; }
            set { _interestRate = ArgumentVerifier.IsGreaterOrEqual(value, 0d, "InterestRate"); }
        }

        public double TimeToExpiration
        {
            get { return _timeToExpiration; }
            // IsGreaterOrEqual with zero admits 0, which is the value the accepter produces while
            // days to expiration is still unset.
            set { _timeToExpiration = ArgumentVerifier.IsGreaterOrEqual(value, 0d, "TimeToExpiration"); }
        }

        public double Volatility
        {
            get { return _volatility; }
            set { _volatility = ArgumentVerifier.IsGreaterOrEqual(value, 0d, "Volatility"); }
        }

        public double ForeignInterestRate
        {
            get { return _foreignInterestRate; }
            set { _foreignInterestRate = ArgumentVerifier.IsGreaterOrEqual(value, 0d, "ForeignInterestRate"); }
        }

        public LookbackType LookbackModelType
        {
            get { return _lookbackModelType; }
            // The name passed to the verifier here is "LookbackType", not the property name.
            set { _lookbackModelType = ArgumentVerifier.ArgumentDefinedInEnum<LookbackType>(value, "LookbackType"); }
        }

        public double HighestPrice
        {
            get { return _highestPrice; }
            // Zero passes this check. Zero is also the value the internal constructor leaves until
            // the client sends a highest price.
            set { _highestPrice = ArgumentVerifier.IsGreaterOrEqual(value, 0d, "HighestPrice"); }
        }

        public double LowestPrice
        {
            get { return _lowestPrice; }
            set { _lowestPrice = ArgumentVerifier.IsGreaterOrEqual(value, 0d, "LowestPrice"); }
        }
    }
}
