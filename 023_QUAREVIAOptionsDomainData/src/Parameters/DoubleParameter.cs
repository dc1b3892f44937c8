namespace QUAREVIA.Options.Domain.Data.Parameters
{
	/// <summary>
	/// Presents double input model parameter. 
	/// </summary>
	/// <typeparam name="TParamCode">type of the parameter code</typeparam>
	public sealed class DoubleParameter<TParamCode> : NumericParameterBase<double, TParamCode>, IDoubleParameter<TParamCode>
		where TParamCode : struct
	{
		/// <summary>
		/// Creates an instance of double parameter.
		/// </summary>
		/// <param name="parameterName">name of the parameter</param>
		/// <param name="defaultValue">default value</param>
		/// <param name="definitionRange">definition range</param>
		/// <param name="parameterCode">parameter code</param>
		public DoubleParameter(string parameterName, double? defaultValue, IDefinitionRange<double> definitionRange, TParamCode parameterCode)
			: base(parameterName, ParameterType.Double, defaultValue, definitionRange, parameterCode)
		{
		}
	}
}
