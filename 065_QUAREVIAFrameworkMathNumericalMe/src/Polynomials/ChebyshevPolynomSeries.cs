/*
 * Builds Chebyshev polynomials of the first kind from T_0 = 1 and T_1 = x with T_n = 2x·T_{n−1} −
 * T_{n−2}, either one at a time or as the list T_0…T_n. It also combines such a list with
 * coefficients into one Polynom.
 */
using System.Collections.Generic;

namespace QUAREVIA.Framework.Math.NumericalMethods.Polynomials
{
	internal static class ChebyshevPolynomSeries
	{
		private static Polynom _2x = new Polynom(new double[2]
		{
			0.0,
			2.0
		});

		private static readonly Polynom _t0 = new Polynom(new double[1]
		{
			1.0
		});

		private static readonly Polynom _t1 = new Polynom(new double[2]
		{
			0.0,
			1.0
		});

		public static Polynom GetPolynomial(uint number)
		{
			switch (number)
			{
			case 0u:
				return _t0;
			case 1u:
				return _t1;
			default:
				// This recurses twice per level, so the number of calls grows exponentially with
				// number, whereas GetSeries builds each term once. T_2 = 2x² − 1.
				return Polynom.Subtract(Polynom.Multiply(_2x, GetPolynomial(number - 1)), GetPolynomial(number - 2));
			}
		}

		public static IList<Polynom> GetSeries(uint numberOfHighestPolynomial)
		{
			List<Polynom> list = new List<Polynom>((int)(numberOfHighestPolynomial + 1));
			list.Add(_t0);
			if (numberOfHighestPolynomial != 0)
			{
				list.Add(_t1);
				for (int i = 2; i <= numberOfHighestPolynomial; i++)
				{
					list.Add(Polynom.Subtract(Polynom.Multiply(_2x, list[i - 1]), list[i - 2]));
				}
			}
			return list;
		}

		public static Polynom BuildPolynomThroughChebyshevCoefs(double[] coefs, IList<Polynom> chebyshevSeries)
		{
			Polynom polynomial = Polynom.ZERO_POLYNOM;
			for (int i = 0; i < coefs.Length; i++)
			{
				// The series must hold at least coefs.Length polynomials. Coefs [1, 2, 3] give 1 +
				// 2x + 3(2x² − 1) = 6x² + 2x − 2.
				polynomial = Polynom.Add(polynomial, Polynom.Multiply(chebyshevSeries[i], coefs[i]));
			}
			return polynomial;
		}
	}
}
