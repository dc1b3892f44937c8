namespace QUAREVIA.Options.Domain.Data
{
	/// <summary>
	/// Option parameter type.
	/// </summary>
	public enum ParameterType
	{
		/// <summary>
		/// Integer parameter.
		/// </summary>
		Integer,

		/// <summary>
		/// Double parameter.
		/// </summary>
		Double,

		/// <summary>
		/// String parameter.
		/// </summary>
		String
	}
}
