namespace QUAREVIA.Options.Domain.Data
{
	/// <summary>
	/// List of supported options studies.
	/// </summary>
	public enum OptionsStudyType
	{
		#region Public members

		/// <summary>
		/// Metadata study.
		/// </summary>
		MetadataStudy = 0,

		/// <summary>
		/// Market data study.
		/// </summary>
		MarketDataStudy,

		/// <summary>
		/// Interest rate study.
		/// </summary>
		InterestRateStudy,

		/// <summary>
		/// Foreign interest rate study.
		/// </summary>
		ForeignInterestRateStudy,

		/// <summary>
		/// Historical volatility study.
		/// </summary>
		HVolatilityStudy,

		/// <summary>
		/// Underlying study.
		/// </summary>
		UnderlyingStudy,

		/// <summary>
		/// Greeks study.
		/// </summary>
		GreeksStudy,

		/// <summary>
		/// Day bars study.
		/// </summary>
		DayBarStudy
        
		#endregion
	}
}
