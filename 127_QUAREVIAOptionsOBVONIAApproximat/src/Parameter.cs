/*
 * Holds a named numeric setting bounded by MinValue and MaxValue. The constructor rejects a null
 * name or a minimum above the maximum, and the Value setter enforces the range.
 */
using QUAREVIA.Framework.Core.Utility;


namespace QUAREVIA.Options.OBVONIA.Approximation
{
	/// <summary>
	/// Naming conversion:
	/// Parameter - class defines Fitting method parameter
	/// </summary>
	public sealed class Parameter
	{
		public readonly string Name;
		public readonly double MinValue;
		public readonly double MaxValue;

		double _value;

		public Parameter(string name, double minValue, double maxValue, double value)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(name, "name");
			QUAREVIAUtils.VerifyArgument(minValue <= maxValue, "minValue should be less than maxValue");

			this.Name = name;
			this.MinValue = minValue;
			this.MaxValue = maxValue;

			// This goes through the setter, so an initial value outside the range throws as well.
			this.Value = value;
		}

		public double Value
		{
			get { return _value; }
			set
			{
				QUAREVIAUtils.VerifyArgument(this.MinValue <= value && value <= this.MaxValue, "Value");
				_value = value;
			}
		}
	}
}
