/*
 * Evaluates the standard normal cumulative distribution more accurately by first computing the
 * tail probability beyond |arg| and then reflecting it for positive arguments. For moderate
 * arguments the tail is a ratio of two polynomials in |arg| scaled by exp(−|arg|²/2). Beyond the
 * 7.07106781186547 threshold a short continued fraction is used instead.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Distribution
{
	internal sealed class CumulativeNormalDistributionWithPrecision15 : IFunction1D
	{
		public double CalculateValue(double arg)
		{
			// The tail stays 0 when |arg| exceeds 37, so such arguments return exactly 0 or 1.
			double tail = 0.0;
			double absArg = System.Math.Abs(arg);
			if (absArg <= 37.0)
			{
				double exponent = System.Math.Exp(-0.5 * absArg * absArg);
				if (absArg < 7.07106781186547)
				{
					// At |arg| = 0 the ratio is 220.2069 / 440.4137 = 0.5.
					double sum = 0.0352624965998911 * absArg + 0.700383064443688;
					sum = sum * absArg + 6.37396220353165;
					sum = sum * absArg + 33.912866078383;
					sum = sum * absArg + 112.079291497871;
					sum = sum * absArg + 221.213596169931;
					sum = sum * absArg + 220.206867912376;
					double numerator = exponent * sum;
					sum = 0.0883883476483184 * absArg + 1.75566716318264;
					sum = sum * absArg + 16.064177579207;
					sum = sum * absArg + 86.7807322029461;
					sum = sum * absArg + 296.564248779674;
					sum = sum * absArg + 637.333633378831;
					sum = sum * absArg + 793.826512519948;
					sum = sum * absArg + 440.413735824752;
					tail = numerator / sum;
				}
				else
				{
					double fraction = absArg + 0.65;
					fraction = absArg + 4.0 / fraction;
					fraction = absArg + 3.0 / fraction;
					fraction = absArg + 2.0 / fraction;
					fraction = absArg + 1.0 / fraction;
					tail = exponent / fraction / 2.506628274631;
				}
			}
			// Zero takes the tail branch, which already equals 0.5 there.
			if (arg > 0.0)
			{
				return 1.0 - tail;
			}
			return tail;
		}
	}
}
