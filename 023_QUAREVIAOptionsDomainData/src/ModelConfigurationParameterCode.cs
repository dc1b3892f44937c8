namespace QUAREVIA.Options.Domain.Data
{
	/// <summary>
	/// Section value.
	/// </summary>
	public enum ModelConfigurationParameterCode
	{
		/// <summary>
		/// Undefined parameter.
		/// </summary>
		Undefined,

		/// <summary>
		/// Presents implied volatility solver type parameter code.
		/// </summary>
		ImpliedVolatilitySolverType,

		/// <summary>
		/// Presents implied volatility accuracy parameter code.
		/// </summary> 
		ImpliedVolatilityAccuracy,

		/// <summary>
		/// Presents implied volatility upper bound parameter code.
		/// </summary>
		ImpliedVolatilityUpperBound,

		/// <summary>
		/// Presents CND precision parameter code.
		/// </summary>
		CNDPrecision,

		/// <summary>
		/// Presents iteration number parameter code.
		/// </summary>
		IterationNumber,

		/// <summary>
		/// Presents smoothing factor parameter code.
		/// </summary>
		SmoothingFactor
	}
}
