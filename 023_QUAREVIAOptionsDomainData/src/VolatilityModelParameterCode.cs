namespace QUAREVIA.Options.Domain.Data
{
	/// <summary>
	/// Section value.
	/// </summary>
	public enum VolatilityModelParameterCode
	{
		/// <summary>
		/// Undefined parameter.
		/// </summary>
		Undefined,

		/// <summary>
		/// Approximation method.
		/// </summary>
		ApproximationMethod,

		/// <summary>
		/// Approximation degree.
		/// </summary>
		ApproximationDegree,

		/// <summary>
		/// Nonnegative approximation degree.
		/// </summary>
		NonnegativeApproximationDegree,

		/// <summary>
		/// Historical interval.
		/// </summary>
		HistoricalInterval,

		/// <summary>
		/// Average volatility.
		/// </summary>
		AverageVolatility
	}
}
