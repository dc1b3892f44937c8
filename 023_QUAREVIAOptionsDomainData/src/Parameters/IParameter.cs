namespace QUAREVIA.Options.Domain.Data.Parameters
{
	/// <summary>
	/// Presents generic parameter for input model (for example VolatilityModel, PricingModel, OptionCalculationEngine).
	/// </summary>
	/// <typeparam name="TParamCode">parameter code enumeration</typeparam>
	public interface IParameter<TParamCode> where TParamCode : struct
	{
		#region Properties

		/// <summary>
		/// Name of the parameter.
		/// </summary>
		string Name
		{
			// The shown implementations require a non-empty name. ParameterCollection returns the
			// first parameter whose name matches exactly, case-sensitively.
			get;
		}

		/// <summary>
		/// Type of the parameter.
		/// </summary>
		ParameterType ParameterType
		{
			get;
		}

		/// <summary>
		/// Presents the parameter code.
		/// </summary>
		TParamCode ParameterCode
		{
			get;
		}

        #endregion Properties
	}
}
