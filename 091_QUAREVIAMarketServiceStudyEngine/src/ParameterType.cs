#region Using Directives

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// Defines parameter type - whether a parameter is a math operand or non math one.
	/// </summary>
	/// <remarks>This is copied from the old study engine, in order to avoid the access to study engine source.</remarks>
	public enum ParameterType
	{
		/// <summary>
		/// Operator.
		/// </summary>
		Operator,
		/// <summary>
		/// Result of calculation.
		/// </summary>
		Display,
		/// <summary>
		/// Any other parameter.
		/// </summary>
		Other
	}
}
