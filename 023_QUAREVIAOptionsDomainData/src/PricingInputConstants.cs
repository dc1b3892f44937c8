namespace QUAREVIA.Options.Domain.Data
{
	/// <summary>
	/// Constants for option pricing model.
	/// </summary>
	public static class PricingInputConstants
	{
		/// <summary>
		/// Pricing model parameter for exercise type.
		/// </summary>
		public const string EXERCISE_TYPE_PARAMETER = "Exercise Type";

		/// <summary>
		/// Pricing model parameter for option type.
		/// </summary>
		public const string OPTION_TYPE_PARAMETER = "Option Type";

		/// <summary>
		/// Pricing model parameter for underlying type.
		/// </summary>
		public const string UNDERLYING_TYPE_PARAMETER = "Underlying Type";

		/// <summary>
		/// Pricing model parameter for underlying price.
		/// </summary>
		public const string UNDERLYING_PRICE_PARAMETER = "Underlying Price";

		/// <summary>
		/// Pricing model parameter for strike.
		/// </summary>
		public const string STRIKE_PARAMETER = "Strike";

		/// <summary>
		/// Pricing model parameter for interest rate.
		/// </summary>
		public const string INTEREST_RATE_PARAMETER = "Interest Rate";

		/// <summary>
		/// Pricing model parameter for volatility.
		/// </summary>
		public const string VOLATILITY_PARAMETER = "Volatility";

		/// <summary>
		/// Pricing model parameter for time to expiration.
		/// </summary>
		public const string TIME_TO_EXPIRATION_PARAMETER = "Time to Expiration";

		/// <summary>
		/// Pricing model parameter for trading date.
		/// </summary>
		public const string CURRENT_TRADING_DATE_PARAMETER = "Trading Date";

		/// <summary>
		/// Pricing model parameter for dividend.
		/// </summary>
		public const string DIVIDEND_YIELD_PARAMETER = "Dividend Yield";

		/// <summary>
		/// Pricing model parameter for foreign interest rate.
		/// </summary>
		public const string FOREIGN_INTEREST_RATE_PARAMETER = "Foreign Interest Rate";

		/// <summary>
		/// Pricing model parameter for option price.
		/// </summary>
		public const string OPTION_PRICE_PARAMETER = "Option Price";

		/// <summary>
		/// Volatility shift parameter for volatility curve.
		/// </summary>
		public const string VOLATILITY_SHIFT_PARAMETER = "Volatility Shift";

	}
}
