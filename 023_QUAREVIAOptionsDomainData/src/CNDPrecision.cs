namespace QUAREVIA.Options.Domain.Data
{
	/// <summary>
	/// Section value.
	/// </summary>
	public enum CNDPrecision
	{
		/// <summary>
		/// Standard precision.
		/// </summary>
		Standard,

		/// <summary>
		/// High precision.
		/// </summary>
		High
	}
}
