namespace QUAREVIA.Options.Domain.Data
{
	/// <summary>
	/// Supported volatility models.
	/// </summary>
	public static class SupportedVolatilityModels
	{
		/// <summary>
		/// Volatility curve.
		/// </summary>
		public const string VOLATILITY_CURVE = "Volatility Snapshot Curve";

		/// <summary>
		/// Implied volatility.
		/// </summary>
		public const string VOLATILITY_IMPLIED = "Implied Volatility";

		/// <summary>
		/// Historical volatility.
		/// </summary>
		public const string VOLATILITY_HISTORICAL = "Historical Volatility";

		/// <summary>
		/// Bourtov volatility.
		/// </summary>
		public const string VOLATILITY_BOURTOV = "Bourtov Volatility Curve";

		/// <summary>
		/// Average volatility.
		/// </summary>
		public const string VOLATILITY_AVERAGE = "Average Volatility";

		/// <summary>
		/// Surface volatility.
		/// </summary>
		public const string VOLATILITY_SURFACE = "Volatility Surface";
	}
}
