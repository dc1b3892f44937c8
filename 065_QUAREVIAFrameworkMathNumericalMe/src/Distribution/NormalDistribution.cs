/*
 * Evaluates the standard normal density as SQRT2P_1·exp(−x²/2); at x = 0 it returns SQRT2P_1
 * itself.
 */
namespace QUAREVIA.Framework.Math.NumericalMethods.Distribution
{
	public static class NormalDistribution
	{
		private const double SQRT2P_1 = 0.398942280401;

		public static double CalculateValue(double x)
		{
			return SQRT2P_1 * System.Math.Exp(-x * x * 0.5);
		}
	}
}
