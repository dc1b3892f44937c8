namespace QUAREVIA.Options.Domain.Data
{
	/// <summary>
	/// Section value.
	/// </summary>
	public enum EquationSolverType
	{
		/// <summary>
		/// Brent's method.
		/// </summary>
		Brent,

		/// <summary>
		/// Newton's 1+ method.
		/// </summary>
		Newton,

		/// <summary>
		/// Safe Newton's method.
		/// </summary>
		NewtonSafe,

		/// <summary>
		/// Bisection method.
		/// </summary>
		Bisection
	}
}
