/*
 * Estimates first and second derivatives of a delegate at a point with symmetric finite
 * differences, sampling it at x − step, x and x + step.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Differentiation
{
	public sealed class CentralDifferentiation
	{
		public double CalculateFirstDerivative(FunctionMethod1D targetFunction, double x, double step)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(targetFunction, "targetFunction");
			// For f(x) = x², x = 3, step = 1: (16 − 4) / 2 = 6.
			return (targetFunction(x + step) - targetFunction(x - step)) / (step + step);
		}

		public double CalculateSecondDerivative(FunctionMethod1D targetFunction, double x, double step)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(targetFunction, "targetFunction");
			double value = targetFunction(x);
			// Same example: (16 − 9 − 9 + 4) / 1 = 2. A zero step divides by zero.
			return (targetFunction(x + step) - value - value + targetFunction(x - step)) / (step * step);
		}
	}
}
