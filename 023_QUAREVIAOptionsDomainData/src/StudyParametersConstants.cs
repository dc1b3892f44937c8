namespace QUAREVIA.Options.Domain.Data
{
	/// <summary>
	/// Declares constants, which are used for options studies' parameters.
	/// </summary>
	public static class StudyParametersConstants
	{
		/// <summary>
		/// Constant for identifying study type in input parameters.
		/// </summary>
		public const string STUDY_NAME_KEY = "Study";

		/// <summary>
		/// The price filtering percentage for options.
		/// </summary>
		public const string OPTIONS_PRICE_FILTER = "OptionsPriceFilter";

		/// <summary>
		/// The price filtering percentage for underlyings.
		/// </summary>
		public const string UNDERLYING_PRICE_FILTER = "UnderlyingPriceFilter";

		/// <summary>
		/// Constant indicating old data quotes.
		/// </summary>
		public const string OLD = "Old";

		/// <summary>
		/// Constant indicating stale data quotes.
		/// </summary>
		public const string STALE = "Stale";

		/// <summary>
		/// Quote source.
		/// </summary>
		public const string QUOTE_SOURCES = "QuoteSource";

		/// <summary>
		/// Pricing model.
		/// </summary>
		public const string PRICING_MODEL = "PricingModel";

		/// <summary>
		/// Volatility model.
		/// </summary>
		public const string VOLATILITY_MODEL = "VolatilityModel";

		/// <summary>
		/// Time scale.
		/// </summary>
		public const string TIME_SCALE = "TimeScale";

		/// <summary>
		/// Time direction.
		/// </summary>
		public const string TIME_DIRECTION = "TimeDirection";

		/// <summary>
		/// Model name.
		/// </summary>
		public const string MODEL_NAME = "ModelName";

        /// <summary>
        /// Properties beginning with this string are configuration parameters.
        /// </summary>
        public const string PREFIX_CONFIG = "CG";

        /// <summary>
        /// Properties beginning with this string are what-if parameters.
        /// </summary>
        public const string PREFIX_WHATIF = "WI";
    }
}
