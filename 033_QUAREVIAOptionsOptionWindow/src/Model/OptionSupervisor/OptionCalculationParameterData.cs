namespace QUAREVIA.Options.OptionWindow.Model.OptionSupervisor
{
    /// <summary>
    /// Calculation parameters, returned by option supervisor.
    /// </summary>
    internal sealed class OptionCalculationParameterData
    {
        #region Public members

        #region Constants

        /// <summary>
        /// Gets empty <see cref="OptionCalculationParameterData"/>.
        /// </summary>
        public static readonly OptionCalculationParameterData Empty = new OptionCalculationParameterData(
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty
        );

        #endregion

        #region Public constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionCalculationParameterData"/> class.
        /// </summary>
        /// <param name="underlyingPrice">Underlying price.</param>
        /// <param name="expirationDate">Expiration date.</param>
        /// <param name="volatility">Volatility.</param>
        /// <param name="interestRate">Interest rate.</param>
        /// <param name="daysToExpiration">Days to expiration.</param>
        public OptionCalculationParameterData(string underlyingPrice, string expirationDate, string volatility, string interestRate, string daysToExpiration)
        {
            // Nulls become empty strings, so every property is non-null and the display can bind
            // it without checks.
            UnderlyingPrice = underlyingPrice ?? string.Empty;
            ExpirationDate = expirationDate ?? string.Empty;
            Volatility = volatility ?? string.Empty;
            InterestRate = interestRate ?? string.Empty;
            // Empty is one shared instance, and callers compare against it by reference, so an
            // instance built from five empty strings is not treated as Empty.
            DaysToExpiration = daysToExpiration ?? string.Empty;
        }

        #endregion

        /// <summary>
        /// Gets price of the underlying symbol.
        /// </summary>
        public string UnderlyingPrice { get; private set; }

        /// <summary>
        /// Gets option expiration date.
        /// </summary>
        public string ExpirationDate { get; private set; }

        /// <summary>
        /// Gets volatility.
        /// </summary>
        public string Volatility { get; private set; }

        /// <summary>
        /// Gets interest rate.
        /// </summary>
        public string InterestRate { get; private set; }

        /// <summary>
        /// Gets days to expiration.
        /// </summary>
        public string DaysToExpiration { get; private set; }

        #endregion
    }

}
