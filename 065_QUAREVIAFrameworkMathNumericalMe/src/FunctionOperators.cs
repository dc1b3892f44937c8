/*
 * Builds the composition g(f(x)) of two differentiable functions, where the first argument of
 * Compose is applied first. The private class evaluates the inner function and feeds its value to
 * the outer one, and it differentiates by the chain rule.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods
{
	public sealed class FunctionOperators
	{
		/// <summary>
		/// Its members are explicit interface implementations, so they can be reached only through
		/// IDifferentiableFunction1D or IFunction1D references.
		/// </summary>
		private sealed class TwoFunctionComposition : IDifferentiableFunction1D, IFunction1D
		{
			private readonly IDifferentiableFunction1D _firstFunction;

			private readonly IDifferentiableFunction1D _secondFunction;

			public TwoFunctionComposition(IDifferentiableFunction1D firstFunction, IDifferentiableFunction1D secondFunction)
			{
				_firstFunction = firstFunction;
				_secondFunction = secondFunction;
			}

			double IDifferentiableFunction1D.CalculateDerivative(double x)
			{
				double innerDerivative = _firstFunction.CalculateDerivative(x);
				double innerValue = _firstFunction.CalculateValue(x);
				// For f(x) = 2x and g(y) = y² at x = 3: g′(6)·f′(3) = 12·2 = 24.
				return _secondFunction.CalculateDerivative(innerValue) * innerDerivative;
			}

			double IFunction1D.CalculateValue(double x)
			{
				double innerValue = _firstFunction.CalculateValue(x);
				return _secondFunction.CalculateValue(innerValue);
			}
		}

		public static IDifferentiableFunction1D Compose(IDifferentiableFunction1D f, IDifferentiableFunction1D g)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(f, "f");
			QUAREVIAUtils.VerifyArgumentNotNull(g, "g");
			return new TwoFunctionComposition(f, g);
		}
	}
}
