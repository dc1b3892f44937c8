/*
 * Evaluates the Legendre polynomial of a fixed degree and its derivative using the three-term
 * recurrence k·P_k = (2k − 1)·x·P_{k−1} − (k − 1)·P_{k−2}, seeded with P_0 = 1 and P_{−1} = 0.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Integration
{
	internal sealed class LegendrePolynomial : IDifferentiableFunction1D, IFunction1D
	{
		private readonly uint _degree;

		public LegendrePolynomial(uint degree)
		{
			_degree = degree;
		}

		public double CalculateValue(double x)
		{
			return calculate(x, false);
		}

		public double CalculateDerivative(double x)
		{
			return calculate(x, true);
		}

		private double calculate(double x, bool shouldCalculateDerivative)
		{
			double current = 1.0;
			double previous = 0.0;
			// Degree 0 skips the loop, leaving P_0 = 1.
			for (uint k = 1u; k <= _degree; k++)
			{
				double beforePrevious = previous;
				previous = current;
				current = ((2.0 * k - 1.0) * x * previous - (k - 1.0) * beforePrevious) / k;
			}
			if (!shouldCalculateDerivative)
			{
				return current;
			}
			// Uses the P_n and P_{n−1} left by the loop; the denominator is zero at x = ±1. For
			// degree 2 at x = 0.5: P_2 = −0.125 and the derivative is 1.5.
			return _degree * (x * current - previous) / (x * x - 1.0);
		}
	}
}
