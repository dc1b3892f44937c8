namespace QUAREVIA.Options.Domain.Data
{
	/// <summary>
	/// Section value.
	/// </summary>
	public enum InstrumentType
	{
		/// <summary>
		/// Strategy instrument.
		/// </summary>
		Strategy,

		/// <summary>
		/// Futures instrument.
		/// </summary>
		Futures,

		/// <summary>
		/// Stock instrument.
		/// </summary>
		Stock,

		/// <summary>
		/// Currency instrument.
		/// </summary>
		Currency,

		/// <summary>
		/// Option instrument.
		/// </summary>
		Option
	}
}
