namespace QUAREVIA.Options.Domain.Data
{
	/// <summary>
	/// Constants in the QUAREVIA Options domain.
	/// </summary>
	public static class OptionConstants
	{
		/// <summary>
		/// Value for mock quote.
		/// </summary>
		public const double VALUE_NOT_SET = -1e28;
		/// <summary>
		/// Value of the study which is not set.
		/// </summary>
		public const double INVALID_VALUE = 1e28;
		/// <summary>
		/// Default interval for historical volatility calculation.
		/// </summary>
		public const int DEFAULT_HISTORICAL_VOLATILITY_INTERVAL = 10;
		/// <summary>
		/// Default interest rate constant (percentage %).
		/// </summary>
		public const double DEFAULT_INTEREST_RATE_CONSTANT_VALUE = 0.0;
		/// <summary>
		/// Constant for the dividend when there is no data for the dividend.
		/// </summary>
		public const double DEFAULT_DIVIDEND_VALUE = 0.0;
	}
}
