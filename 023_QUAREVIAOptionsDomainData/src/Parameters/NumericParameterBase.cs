namespace QUAREVIA.Options.Domain.Data.Parameters
{
	using System;
    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
	/// Presents numeric parameter. 
	/// </summary>
	/// <typeparam name="TParamType">paramater type</typeparam>
	/// <typeparam name="TParamCode">parameter code type</typeparam>
	public abstract class NumericParameterBase<TParamType, TParamCode> : IParameter<TParamCode>
		where TParamType : struct, IComparable<TParamType>
		where TParamCode : struct
	{
		private readonly string _parameterName;
		private readonly ParameterType _parameterType;
		private readonly IDefinitionRange<TParamType> _definitionRange;
		private TParamType? _parameterValue;
		private readonly TParamCode _parameterCode;

		/// <summary>
		/// Creates an instance of numeric parameter.
		/// </summary>
		/// <param name="parameterName">name of the parameter</param>
		/// <param name="parameterType">type of the parameter</param>
		/// <param name="defaultValue">default value</param>
		/// <param name="definitionRange">definition range</param>
		/// <param name="parameterCode">parameter code</param>
		public NumericParameterBase(string parameterName, ParameterType parameterType, TParamType? defaultValue, IDefinitionRange<TParamType> definitionRange, TParamCode parameterCode)
		{
			// The range must be non-null before ParameterValue is assigned below, because the
			// setter checks values against it.
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(parameterName, "parameterName");
			QUAREVIAUtils.VerifyArgumentNotNull(definitionRange, "definitionRange");

			_parameterName = parameterName;
			_parameterType = parameterType;
			// _definitionRange must be set before ParameterValue, or a non-null default would be
			// checked against a null range.
			_definitionRange = definitionRange;
			ParameterValue = defaultValue;
			_parameterCode = parameterCode;
		}

		/// <summary>
		/// Presents value definition range.
		/// </summary>
		public IDefinitionRange<TParamType> DefinitionRange
		{
			get { return _definitionRange; }
		}

		/// <summary>
		/// Value of the parameter.
		/// </summary>
		public TParamType? ParameterValue
		{
			get
			{
				return _parameterValue;
			}
			set
			{
				// Null clears the value with no range check. A non-null value outside the range
				// goes to VerifyArgument before the field is written. Example: with (0 exclusive,
				// 10 inclusive), 10 passes and 0 fails.
				if (value.HasValue)
				{
					QUAREVIAUtils.VerifyArgument(verifyParameterValue(value.Value), "value does not belong to parameter definition range.");
				}
				_parameterValue = value;
			}
		}

        /// <summary>
		/// Name of the parameter.
		/// </summary>
		public string Name
		{
			get { return _parameterName; }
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

        #region Private section

        private bool verifyParameterValue(TParamType parameterValue)
		{
			return DefinitionRange.Contains(parameterValue);
		}


		#endregion
	}
}
