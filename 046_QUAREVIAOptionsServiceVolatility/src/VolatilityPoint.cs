namespace QUAREVIA.Options.Service.VolatilityCalculators
{
	/// <summary>
	/// Represents value of Volatility for the specific strike.
	/// </summary>
	public sealed class VolatilityPoint
	{
        /// <summary>
        /// The value of Strike
        /// </summary>
        public readonly Strike Strike;
        
        /// <summary>
        /// The value of Volatility
        /// </summary>
        public readonly double Volatility;

		/// <summary>
		/// Constructs a new instance of <see cref="VolatilityPoint"/> class.
		/// </summary>
		/// <param name="strike">Strike value.</param>
		/// <param name="volatility">Volatility value.</param>
		public VolatilityPoint(Strike strike, double volatility)
		{
			// The strike is not checked for null. Calculate reads it through the implicit
			// conversion to double, which fails on null, and UpdateVolatilityPoint calls Equals on
			// stored strikes.
			this.Strike = strike;
			this.Volatility = volatility;
		}
	}
}
