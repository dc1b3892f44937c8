namespace QUAREVIA.Options.Domain.Data.Parameters
{
	using System;
	using System.Collections.Generic;
    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
	/// Presents string input model parameter. 
	/// </summary>
	/// <typeparam name="TParamCode">type of the parameter code</typeparam>
	public sealed class StringParameter<TParamCode> : IStringParameter<TParamCode>
		where TParamCode : struct
	{
        private readonly String _name;
		private readonly ParameterType _parameterType;
		private readonly IList<string> _parameterValues;
		private String _parameterValue;
		private readonly TParamCode _parameterCode;

        /// <summary>
		/// Creates an instance of string parameter.
		/// </summary>
		/// <param name="parameterName">name of the parameter</param>
		/// <param name="defaultValue">default value</param>
		/// <param name="possibleValues">possible values</param>
		/// <param name="parameterCode">parameter code</param>
		public StringParameter(string parameterName, string defaultValue, IList<String> possibleValues, TParamCode parameterCode)
		{
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(parameterName, "parameterName");
			QUAREVIAUtils.VerifyArgumentNotNull(possibleValues, "possibleValues");
			_name = parameterName;
			_parameterType = ParameterType.String;
			// The setter checks against this copy, so later edits to the caller's list do not
			// change the allowed values. ParameterValues hands out this list itself, so edits
			// through it do. Must run before ParameterValue is assigned.
			_parameterValues = new List<String>(possibleValues);
			// A null default is always allowed. With an empty possibleValues list only null can
			// ever be set.
			ParameterValue = defaultValue;
			_parameterCode = parameterCode;
		}

		/// <summary>
		/// Name of the parameter.
		/// </summary>
		public String Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Type of the parameter.
		/// </summary>
		public ParameterType ParameterType
		{
			get { return _parameterType; }
		}

		/// <summary>
		/// Presents the parameter code.
		/// </summary>
		public TParamCode ParameterCode
		{
			get { return _parameterCode; }
		}

		/// <summary>
		/// Value of the parameter.
		/// </summary>
		public String ParameterValue
		{
			get
			{
				return _parameterValue;
			}
			set
			{
				// Matching is exact and case-sensitive: "call" is not accepted when only "Call" is
				// listed.
				if (value != null)
				{
					QUAREVIAUtils.VerifyArgument(ParameterValues.Contains(value), "value does not correspond to possible values of the parameter.");
				}

				_parameterValue = value;
			}
		}

		/// <summary>
		/// Collection of possible parameter values.
		/// </summary>
		public IList<string> ParameterValues
		{
			get { return _parameterValues; }
		}
	}
}
