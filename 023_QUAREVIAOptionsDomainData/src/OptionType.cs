namespace QUAREVIA.Options.Domain.Data
{
	/// <summary>
	/// Section value.
	/// </summary>
	public enum OptionType
	{
		/// <summary>
		/// Call option type.
		/// </summary>
		Call,

		/// <summary>
		/// Put option type.
		/// </summary>
		Put
	}
}
