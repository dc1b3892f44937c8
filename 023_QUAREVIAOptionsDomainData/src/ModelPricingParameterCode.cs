namespace QUAREVIA.Options.Domain.Data
{
	/// <summary>
	/// Section value.
	/// </summary>
	public enum ModelPricingParameterCode
	{
		/// <summary>
		/// Undefined parameter.
		/// </summary>
		Undefined,

		/// <summary>
		/// Presents underlying contract price parameter code.
		/// </summary>
		UnderlyingPrice,

		/// <summary>
		/// Presents contract strike price parameter code.
		/// </summary>
		Strike,

		/// <summary>
		/// Presents interest rate parameter code.
		/// </summary>
		InterestRate,

		/// <summary>
		/// Presents foreign interest rate parameter code.
		/// </summary>
		ForeignInterestRate,

		/// <summary>
		/// Presents dividend yield parameter code.
		/// </summary>
		DividendYield,

		/// <summary>
		/// Presents time to expiration parameter code.
		/// </summary>
		TimeToExpiration,

		/// <summary>
		/// Presents option price parameter code.
		/// </summary>
		OptionPrice,

		/// <summary>
		/// Presents option model volatility parameter code.
		/// </summary>
		Volatility,

		/// <summary>
		/// Presents option exercise type parameter code.
		/// </summary>
		ExerciseType,

		/// <summary>
		/// Presents option type parameter code.
		/// </summary>
		OptionType,

		/// <summary>
		/// Presents underlying contract type parameter code.
		/// </summary>
		UnderlyingType
	}
}
