#region Using Directives

using System;

using QUAREVIA.Framework.Core.Utility;

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// Is used to hold data about formatted expression.
	/// Contains fields that reflect formatted expression itself, its normalized value and its formatted normalized value.
	/// </summary>
	/// <remarks>
	/// Math functions that produce an ojbect of this type:
	/// fmt()
	/// pctch2(), pgain(), nch()
	/// 
	/// Math functions that produce formatted normalized values: 
	/// pctch2() - in this function formatted and normalized values are normalized percents
	/// pgain() - in this function formatted and normalized values are normalized percents
	/// nch() - in this function normalized value is a number without precision and formatted normalized value is 
	/// pass (current tick price - close price is used for formatted normalized value). 
	/// </remarks>
	[System.Diagnostics.DebuggerStepThrough]
	public struct FormattedExpressionData
	{
		/// <summary>
		/// The decimal value of the expression
		/// </summary>
		readonly double _decimalValue;
		/// <summary>
		/// The normalized value of the expression
		/// Example: (normalized value for pOpen) = (pOpen tick size)
		/// </summary>
		readonly double? _normalizedValue;
		/// <summary>
		/// The formatted normalized value of the expression
		/// Example: For pOpen formatted normalized value = formatted pOpen (tick size)
		/// </summary>
		readonly string _formattedNormalizedValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="FormattedExpressionData"/> struct.
		/// </summary>
		/// <param name="decimalValue">Decimal value of the expression.</param>
		/// <param name="normalizedValue">Normalized value of the expression.</param>
		/// <param name="formattedNormalizedValue">Formatted normalized value of the expression.</param>
		public FormattedExpressionData(double decimalValue, double? normalizedValue, string formattedNormalizedValue)
		{
			// default(FormattedExpressionData) holds 0, null and null, so it equals an instance
			// built with (0, null, null).
			_decimalValue = decimalValue;
			_normalizedValue = normalizedValue;
			_formattedNormalizedValue = formattedNormalizedValue;
		}

		/// <summary>
		/// Gets the decimal value.
		/// </summary>
		/// <value>The decimal value of the expression.</value>
		public double DecimalValue
		{
			get { return _decimalValue; }
		}

		/// <summary>
		/// Gets the normalized value.
		/// </summary>
		/// <value>The normalized value of the expression.</value>
		public double? NormalizedValue
		{
			get
			{
				return _normalizedValue;
			}
		}

		/// <summary>
		/// Gets the formatted normalized value.
		/// </summary>
		/// <value>The formatted normalized value of the expression.</value>
		public string FormattedNormalizedValue
		{
			get
			{
				return _formattedNormalizedValue;
			}
		}

		/// <inheritdoc/>
		public override bool Equals(object obj)
		{
			if (!(obj is FormattedExpressionData))
				return false;

			FormattedExpressionData other = (FormattedExpressionData)obj;
			// Doubles are compared with ==, so a NaN decimal value never equals itself here, while
			// 0.0 and -0.0 count as equal. Two null normalized values are equal, and null never
			// equals a number. The string check is ordinal and case-sensitive.
			return _decimalValue == other._decimalValue
				&& _normalizedValue == other._normalizedValue
				&& _formattedNormalizedValue == other._formattedNormalizedValue;
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			// Fields are boxed and folded from SEED in the same order that Equals compares them,
			// so equal instances get equal hashes.
			return HashCodeUtility.hash(
				HashCodeUtility.hash(
					HashCodeUtility.hash(HashCodeUtility.SEED, (object)_decimalValue),
					(object)_normalizedValue),
				(object)_formattedNormalizedValue);
		}
	}
}
