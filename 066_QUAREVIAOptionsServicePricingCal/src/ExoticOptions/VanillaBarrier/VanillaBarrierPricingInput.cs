using System.Diagnostics;
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.VanillaBarrier
{
    /// <summary>
    /// Input of the single-barrier pricing model: the vanilla inputs plus the barrier type, the
    /// barrier level and the rebate. Every setter validates its value, so an invalid value throws
    /// at assignment and leaves the old value in place.
    /// </summary>
    [DebuggerStepThrough]
    public sealed class VanillaBarrierPricingInput
    {
        private OptionType _optionType;
        private UnderlyingType _underlyingType;
        private BarrierType _barrierType;
        private double _underlyingPrice;
        private double _strike;
        private double _timeToExpiration;
        private double _volatility;
        private double _interestRate;
        private double _dividendYield;
        private double _foreignInterestRate;
        private double _barrierValue;
        private double _rebate;

        /// <summary>
        /// Leaves every field at its default; the values are then supplied piecemeal by the
        /// parameter accepter.
        /// </summary>
        internal VanillaBarrierPricingInput()
        {
        }

        /// <summary>
        /// Gets or sets the option type.
        /// </summary>
        public OptionType OptionType
        {
            get { return _optionType; }
            set { _optionType = ArgumentVerifier.ArgumentDefinedInEnum(value, "OptionType"); }
        }

        /// <summary>
        /// Gets or sets the underlying type, which selects the cost of carry.
        /// </summary>
        public UnderlyingType UnderlyingType
        {
            get { return _underlyingType; }
            set { _underlyingType = ArgumentVerifier.ArgumentDefinedInEnum(value, "UnderlyingType"); }
        }

        /// <summary>
        /// Gets or sets the barrier type.
        /// </summary>
        public BarrierType BarrierType
        {
            get { return _barrierType; }
            set { _barrierType = ArgumentVerifier.ArgumentDefinedInEnum(value, "BarrierType"); }
        }

        /// <summary>
        /// Gets or sets the price of the underlying security; it must be strictly positive.
        /// </summary>
        public double UnderlyingPrice
        {
            get { return _underlyingPrice; }
            set { _underlyingPrice = ArgumentVerifier.IsGreater(value, 0, "UnderlyingPrice"); }
        }

        /// <summary>
        /// Gets or sets the strike; it must be strictly positive.
        /// </summary>
        public double Strike
        {
            get { return _strike; }
            set { _strike = ArgumentVerifier.IsGreater(value, 0, "Strike"); }
        }

        /// <summary>
        /// Gets or sets the time to expiration in years.
        /// </summary>
        public double TimeToExpiration
        {
            get { return _timeToExpiration; }
            set { _timeToExpiration = ArgumentVerifier.IsGreaterOrEqual(value, 0, "TimeToExpiration"); }
        }

        /// <summary>
        /// Gets or sets the volatility.
        /// </summary>
        public double Volatility
        {
            get { return _volatility; }
            set { _volatility = ArgumentVerifier.IsGreaterOrEqual(value, 0, "Volatility"); }
        }

        /// <summary>
        /// Gets or sets the interest rate in decimals (not pct) per year.
        /// </summary>
        public double InterestRate
        {
            get { return _interestRate; }
            set { _interestRate = ArgumentVerifier.IsGreaterOrEqual(value, 0, "InterestRate"); }
        }

        /// <summary>
        /// Gets or sets the dividend yield of a stock underlying.
        /// </summary>
        public double DividendYield
        {
            get { return _dividendYield; }
            set { _dividendYield = ArgumentVerifier.IsGreaterOrEqual(value, 0, "DividendYield"); }
        }

        /// <summary>
        /// Gets or sets the foreign interest rate of a currency underlying.
        /// </summary>
        public double ForeignInterestRate
        {
            get { return _foreignInterestRate; }
            set { _foreignInterestRate = ArgumentVerifier.IsGreaterOrEqual(value, 0, "ForeignInterestRate"); }
        }

        /// <summary>
        /// Gets or sets the barrier level; it must be strictly positive, as the formulas take its
        /// logarithm.
        /// </summary>
        public double BarrierValue
        {
            get { return _barrierValue; }
            set { _barrierValue = ArgumentVerifier.IsGreater(value, 0, "BarrierValue"); }
        }

        /// <summary>
        /// Gets or sets the rebate paid when a knock-out option is knocked out or a knock-in option
        /// is never knocked in.
        /// </summary>
        public double Rebate
        {
            get { return _rebate; }
            set { _rebate = ArgumentVerifier.IsGreaterOrEqual(value, 0, "Rebate"); }
        }
    }
}
