namespace QUAREVIA.Options.Domain.Data
{
	/// <summary>
	/// Supported pricing models.
	/// </summary>
	public static class SupportedPricingModels
	{
		/// <summary>
		/// Whaley pricing model.
		/// </summary>
		public const string WHALEY = "Whaley";

        /// <summary>
		/// Cox-Ross-Rubinstein pricing model.
		/// </summary>
		public const string COX_ROSS_RUBINSTEIN = "Cox-Ross-Rubinstein";

		/// <summary>
		/// Black Model Pricing model.
		/// </summary>
		public const string BLACK = "Black";

		/// <summary>
		/// Black-Scholes pricing model.
		/// </summary>
		public const string BLACK_SCHOLES = "Black-Scholes";

		/// <summary>
		/// Merton pricing model.
		/// </summary>
		public const string MERTON = "Merton";

		/// <summary>
		/// Garman-Kohlhagen pricing model.
		/// </summary>
		public const string GARMAN_KOHLAGEN = "Garman-Kohlhagen";
	}
}
