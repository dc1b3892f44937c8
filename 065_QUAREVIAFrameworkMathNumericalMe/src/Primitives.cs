/*
 * Raises a double to an integer power by binary exponentiation, after shortcuts for NaN, exponents
 * 0 and 1, infinities, zero and ±1. A negative exponent is handled by powering with its magnitude
 * and then taking the reciprocal.
 */
namespace QUAREVIA.Framework.Math.NumericalMethods
{
	public static class Primitives
	{
		public static double Pow(double x, int y)
		{
			// NaN is checked before the zero exponent, so Pow(NaN, 0) returns NaN.
			if (double.IsNaN(x))
			{
				return double.NaN;
			}
			if (y == 0)
			{
				return 1.0;
			}
			if (y == 1)
			{
				return x;
			}
			bool isNegativeExponent = false;
			if (y < 0)
			{
				isNegativeExponent = true;
				y = -y;
			}
			if (double.IsPositiveInfinity(x) || double.IsNegativeInfinity(x))
			{
				if (isNegativeExponent)
				{
					return 0.0;
				}
				if (x < 0.0 && (y & 1) == 1)
				{
					return double.NegativeInfinity;
				}
				return double.PositiveInfinity;
			}
			if (x == 0.0)
			{
				if (isNegativeExponent)
				{
					return double.PositiveInfinity;
				}
				return 0.0;
			}
			if (x == 1.0)
			{
				return x;
			}
			if (x == -1.0)
			{
				if ((y & 1) == 1)
				{
					return -1.0;
				}
				return 1.0;
			}
			double result = 1.0;
			double power = x;
			do
			{
				// For x = 3, y = 5 (binary 101): result takes 3, then 3·81, giving 243.
				if ((y & 1) == 1)
				{
					result *= power;
				}
				power *= power;
				y >>= 1;
			}
			while (y > 0);
			if (isNegativeExponent)
			{
				return 1.0 / result;
			}
			return result;
		}
	}
}
