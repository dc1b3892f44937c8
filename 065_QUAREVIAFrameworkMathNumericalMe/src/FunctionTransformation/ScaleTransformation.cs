/*
 * Stretches a differentiable function horizontally by XScale and vertically by YScale, giving h(x)
 * = YScale·f(x / XScale) and h′(x) = YScale·f′(x / XScale) / XScale. Both scales must be positive.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.FunctionTransformation
{
	public sealed class ScaleTransformation : IDifferentiableFunction1D, IFunction1D
	{
		private double _xScale;

		private double _yScale;

		private readonly IDifferentiableFunction1D _originalFunction;

		public double XScale
		{
			get
			{
				return _xScale;
			}
			set
			{
				QUAREVIAUtils.VerifyArgument(value > 0.0, "XScale should be greater than 0.");
				_xScale = value;
			}
		}

		public double YScale
		{
			get
			{
				return _yScale;
			}
			set
			{
				QUAREVIAUtils.VerifyArgument(value > 0.0, "YScale should be greater than 0.");
				_yScale = value;
			}
		}

		public ScaleTransformation(IDifferentiableFunction1D originalFunction, double xScale, double yScale)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(originalFunction, "originalFunction");
			_originalFunction = originalFunction;
			// Assigning through the properties makes the constructor apply the same positivity
			// checks as the setters.
			XScale = xScale;
			YScale = yScale;
		}

		public double CalculateValue(double x)
		{
			return _originalFunction.CalculateValue(x / _xScale) * _yScale;
		}

		public double CalculateDerivative(double x)
		{
			// For f(x) = x², XScale = 2, YScale = 3 at x = 4: the value is 3·f(2) = 12 and the
			// derivative is 3·4/2 = 6, matching h(x) = 0.75x².
			return _originalFunction.CalculateDerivative(x / _xScale) / _xScale * _yScale;
		}
	}
}
