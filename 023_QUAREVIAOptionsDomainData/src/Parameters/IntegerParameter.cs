namespace QUAREVIA.Options.Domain.Data.Parameters
{
	/// <summary>
	/// Presents integer input model parameter. 
	/// </summary>
	/// <typeparam name="TParamCode">type of the parameter code</typeparam>
	public sealed class IntegerParameter<TParamCode> : NumericParameterBase<int, TParamCode>, IIntegerParameter<TParamCode>
		where TParamCode : struct
	{
        /// <summary>
		/// Creates an instance of integer parameter.
		/// </summary>
		/// <param name="parameterName">name of the parameter</param>
		/// <param name="defaultValue">default value</param>
		/// <param name="definitionRange">definition range</param>
		/// <param name="parameterCode">parameter code</param>
		public IntegerParameter(string parameterName, int? defaultValue, IDefinitionRange<int> definitionRange, TParamCode parameterCode)
			: base(parameterName, ParameterType.Integer, defaultValue, definitionRange, parameterCode)
		{
		}
	}
}
