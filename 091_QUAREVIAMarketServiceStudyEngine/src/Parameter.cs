#region Using Directives

using System;
using System.Diagnostics;

using QUAREVIA.Framework.Core.Utility;

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// Is a pair of string name - value.
	/// Holds information about some parameter.
	/// </summary>
	[DebuggerStepThrough]
	[DebuggerDisplay("{Name} = {Value}")]
	public sealed class Parameter : IEquatable<Parameter>
	{
		/// <summary>
		/// Parameter name
		/// Name can not be changed.
		/// </summary>
		readonly string _name;
		
		/// <summary>
		/// Value as string.
		/// Can be changed.
		/// </summary>
		string _value;
		
		/// <summary>
		/// Defines whether a parameter is an input or internally defined one.
		/// </summary>
		readonly ParameterClass _parameterClass;
		
		/// <summary>
		/// Defines whether a parameter is a math operand or non math one.
		/// </summary>
		readonly ParameterType _parameterType;

		/// <summary>
		/// Initializes an instance of <c>Parameter</c> class.
		/// </summary>
		/// <param name="name">Parameter name.</param>
		/// <param name="value">Parameter value string.</param>
		/// <param name="parameterClass">parameter is an input or internally defined one.</param>
		/// <param name="parameterType">parameter is a math operand or non math one.</param>
		public Parameter(
							string name, 
							string value, 
							ParameterClass parameterClass, 
							ParameterType parameterType)
		{
			// A name must pass this check. FindParameter builds a probe through this constructor,
			// so a lookup by an empty name fails here too.
			_name = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(name, "name");
			// A null value is stored as an empty string. The Value setter does not repeat this and
			// stores what it is given.
			_value = value ?? string.Empty;
			_parameterClass = parameterClass;
			_parameterType = parameterType;
		}

		/// <summary>
		/// Initializes an instance of <c>Parameter</c> class as a copy of another one.
		/// </summary>
		/// <param name="parameter">Parameter to copy from.</param>
		public Parameter(Parameter parameter)
		{
			// The name is copied without being checked again; the source already passed the check.
			QUAREVIAUtils.VerifyArgumentNotNull(parameter, "parameter");
			_name = parameter.Name;
			_value = parameter.Value;
			_parameterClass = parameter._parameterClass;
			_parameterType = parameter._parameterType;
		}

		/// <summary>
		/// Gets paramteter name.
		/// </summary>
		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Gets or sets parameter value.
		/// </summary>
		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Gets a flag indicating if the parameter is an input one.
		/// </summary>
		public bool IsInput
		{
			get
			{
				// Only ParameterClass.Input counts, so Color and Other parameters are not treated
				// as input.
				return _parameterClass == ParameterClass.Input;
			}
		}

		/// <summary>
		/// Gets a flag indicating if the parameter is a display one.
		/// </summary>
		public bool IsDisplay
		{
			get
			{
				return _parameterType == ParameterType.Display;
			}
		}

		/// <summary>
		/// Compares current <c>Parameter</c> object with another one.
		/// </summary>
		/// <param name="other"><c>Parameter</c> object to compare with current one.</param>
		/// <returns><c>true</c> if <c>Parameter</c> objects are equal.</returns>
		public bool Equals(Parameter other)
		{
			if (other == null)
				return false;
			if (this == other)
				return true;
			// Class and type play no part in this. Both strings ignore case, so "Period" = "10"
			// equals "period" = "10".
			return string.Compare(_value, other._value, StringComparison.InvariantCultureIgnoreCase) == 0 
				&& string.Compare(_name, other._name, StringComparison.InvariantCultureIgnoreCase) == 0;
		}
	}
}
