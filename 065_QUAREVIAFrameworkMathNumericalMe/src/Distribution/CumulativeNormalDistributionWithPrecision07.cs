/*
 * Approximates the standard normal cumulative distribution. It multiplies the density at arg by a
 * fifth-degree polynomial in t = 1/(1 + GAMMA_MAT·|arg|) to get the tail probability beyond |arg|,
 * then reflects that tail for non-negative arguments.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Distribution
{
	internal sealed class CumulativeNormalDistributionWithPrecision07 : IFunction1D
	{
		private const double SQRT1_2P = 0.398942280401;

		private const double GAMMA_MAT = 0.2316419;

		private const double A1 = 0.31938153;

		private const double A2 = -0.356563782;

		private const double A3 = 1.781477937;

		private const double A4 = -1.821255978;

		private const double A5 = 1.330274429;

		public double CalculateValue(double arg)
		{
			double t = 1.0 / (1.0 + GAMMA_MAT * System.Math.Abs(arg));
			// At arg = 0, t = 1 and the coefficients sum to about 1.2533, so tail ≈ 0.5 and the
			// result is 0.5.
			double tail = SQRT1_2P * System.Math.Exp(-arg * arg / 2.0) * t * (t * (t * (t * (t * A5 + A4) + A3) + A2) + A1);
			if (arg >= 0.0)
			{
				return 1.0 - tail;
			}
			return tail;
		}
	}
}
