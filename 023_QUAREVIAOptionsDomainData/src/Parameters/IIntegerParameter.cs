namespace QUAREVIA.Options.Domain.Data.Parameters
{
	/// <summary>
	/// Presents integer input model parameter.
	/// </summary>
	/// <typeparam name="TParamCode">type of the parameter code</typeparam>
	public interface IIntegerParameter<TParamCode> : IParameter<TParamCode> where TParamCode : struct
	{
		/// <summary>
		/// Presents value definition range.
		/// </summary>
		IDefinitionRange<int> DefinitionRange
		{
			get;
		}

		/// <summary>
		/// Value of the parameter.
		/// </summary>
		int? ParameterValue
		{
			// Null means no value. In NumericParameterBase a non-null value outside
			// DefinitionRange is rejected on set.
			get; set;
		}
	}
}
