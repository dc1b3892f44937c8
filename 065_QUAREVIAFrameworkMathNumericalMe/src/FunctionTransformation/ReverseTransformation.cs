/*
 * Wraps a differentiable function f as its reciprocal 1/f, with derivative −f′/f² from the
 * quotient rule. Where f is zero, the double division yields infinity or NaN.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.FunctionTransformation
{
	public sealed class ReverseTransformation : IDifferentiableFunction1D, IFunction1D
	{
		private readonly IDifferentiableFunction1D _originalFunction;

		public ReverseTransformation(IDifferentiableFunction1D originalFunction)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(originalFunction, "originalFunction");
			_originalFunction = originalFunction;
		}

		public double CalculateValue(double x)
		{
			return 1.0 / _originalFunction.CalculateValue(x);
		}

		public double CalculateDerivative(double x)
		{
			double value = _originalFunction.CalculateValue(x);
			// For f(x) = x at x = 2: the value is 0.5 and the derivative is −1/4.
			return -_originalFunction.CalculateDerivative(x) / (value * value);
		}
	}
}
