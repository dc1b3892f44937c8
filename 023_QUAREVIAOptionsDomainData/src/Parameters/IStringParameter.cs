using System;
using System.Collections.Generic;

namespace QUAREVIA.Options.Domain.Data.Parameters
{
	/// <summary>
	/// Presents string input model parameter.
	/// </summary>
	/// <typeparam name="TParamCode">type of the parameter code</typeparam>
	public interface IStringParameter<TParamCode> : IParameter<TParamCode> where TParamCode : struct
	{
		/// <summary>
		/// Value of the parameter.
		/// </summary>
		String ParameterValue
		{
			// In StringParameter null is always accepted. Any other value must appear in
			// ParameterValues, compared case-sensitively.
			get; set;
		}

		/// <summary>
		/// Collection of possible parameter values.
		/// </summary>
		IList<string> ParameterValues
		{
			get;
		}
	}
}
