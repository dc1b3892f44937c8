namespace QUAREVIA.Options.Domain.Data.Parameters
{
	/// <summary>
	/// Presents double input model parameter.
	/// </summary>
	/// <typeparam name="TParamCode">type of the parameter code</typeparam>
	public interface IDoubleParameter<TParamCode> : IParameter<TParamCode> where TParamCode : struct
	{
		/// <summary>
		/// Presents value definition range.
		/// </summary>
		IDefinitionRange<double> DefinitionRange
		{
			get;
		}

		/// <summary>
		/// Value of the parameter.
		/// </summary>
		double? ParameterValue
		{
			// Null means no value. In NumericParameterBase a non-null value outside
			// DefinitionRange is rejected on set.
			get; set;
		}
	}
}
