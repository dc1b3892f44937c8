#region Using Directives

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// Defines parameter class - whether a parameter is an input or internally defined one.
	/// </summary>
	/// <remarks>This is copied from the old study engine, in order to avoid the access to study engine source.</remarks>
	public enum ParameterClass
	{
		/// <summary>
		/// An input parameter
		/// </summary>
		Input,
		/// <summary>
		/// Color parameter (R/G/B)
		/// </summary>
		Color,
		/// <summary>
		/// Any other parameter
		/// </summary>
		Other,
		/// <summary>
		/// An appearance parameter of a study
		/// </summary>
		Appearance
	}
}
