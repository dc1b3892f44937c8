/*
 * Represents a real polynomial by its coefficients in ascending powers, where index i holds the
 * x^i term, and evaluates it through a LinearCombination over a PolynomialBasis. The static
 * methods add, subtract, multiply, differentiate and substitute polynomials, each producing a new
 * Polynom. Arithmetic results pass through reduceDegree, which trims trailing zero coefficients so
 * that Degree matches the highest kept term. Real roots come from the eigenvalues of a companion
 * matrix.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.Polynomial;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Polynomials;
using System;
using System.Collections.Generic;
using static System.Math;

namespace QUAREVIA.Framework.Math.NumericalMethods.Polynomials
{
	internal sealed class Polynom : IPolynomialFunction
	{
		/// <summary>
		/// The largest absolute imaginary part an eigenvalue may have and still count as a real
		/// root.
		/// </summary>
		private const double EPS = 0.001;

		public static readonly Polynom ZERO_POLYNOM = new Polynom(new double[1]);

		private uint _degree;

		private LinearCombination _linerCombination;

		public double[] Coefficients => _linerCombination.Coefficients;

		public uint Degree => _degree;

		public Polynom(double[] coefs)
		{
			if (coefs.Length == 0)
			{
				throw new ArgumentException("The number of coefficients shall be greater than 0.");
			}
			// The array length fixes Degree, and trailing zeros passed here are kept.
			_degree = (uint)(coefs.Length - 1);
			_linerCombination = new LinearCombination(new PolynomialBasis(), coefs);
		}

		/// <summary>
		/// The coefficients are copied explicitly, so the new polynomial does not share the
		/// source's array.
		/// </summary>
		public Polynom(Polynom polynomial)
		{
			double[] copy = new double[polynomial.Coefficients.Length];
			Array.Copy(polynomial.Coefficients, copy, polynomial.Coefficients.Length);
			_degree = (uint)(copy.Length - 1);
			_linerCombination = new LinearCombination(new PolynomialBasis(), copy);
		}

		public static Polynom Add(Polynom polynomial1, Polynom polynomial2)
		{
			Polynom longer;
			Polynom shorter;
			// On equal degrees polynomial2 is taken as the longer one; the lengths then match and
			// the tail loop does nothing.
			if (polynomial1.Degree > polynomial2.Degree)
			{
				longer = polynomial1;
				shorter = polynomial2;
			}
			else
			{
				longer = polynomial2;
				shorter = polynomial1;
			}
			double[] sum = new double[longer.Coefficients.Length];
			for (int i = 0; i < shorter.Coefficients.Length; i++)
			{
				sum[i] = longer.Coefficients[i] + shorter.Coefficients[i];
			}
			for (int j = shorter.Coefficients.Length; j < longer.Coefficients.Length; j++)
			{
				sum[j] = longer.Coefficients[j];
			}
			// Cancelling leading terms lowers the degree: (x² + 1) + (−x² + x) gives [1, 1, 0],
			// which is trimmed to x + 1.
			return reduceDegree(sum);
		}

		public static Polynom Subtract(Polynom polynomial1, Polynom polynomial2)
		{
			return Add(polynomial1, Multiply(polynomial2, -1.0));
		}

		public static Polynom Multiply(Polynom polynomial1, Polynom polynomial2)
		{
			// Coefficients are convolved; for example, (x + 1)(x − 1) gives [−1, 0, 1].
			double[] product = new double[polynomial1.Degree + polynomial2.Degree + 1];
			for (int i = 0; i < polynomial1.Degree + 1; i++)
			{
				for (int j = 0; j < polynomial2.Degree + 1; j++)
				{
					product[i + j] += polynomial1.Coefficients[i] * polynomial2.Coefficients[j];
				}
			}
			return reduceDegree(product);
		}

		public static Polynom Multiply(Polynom polynomial1, double number)
		{
			double[] scaled = new double[(int)polynomial1.Degree + 1];
			for (int i = 0; i < scaled.Length; i++)
			{
				scaled[i] = polynomial1.Coefficients[i] * number;
			}
			// Multiplying by 0 leaves a single zero coefficient of degree 0.
			return reduceDegree(scaled);
		}

		public static Polynom Differentiate(Polynom polynomial)
		{
			if (polynomial.Degree == 0)
			{
				// Returns the shared ZERO_POLYNOM instance.
				return ZERO_POLYNOM;
			}
			double[] derivativeCoefs = new double[polynomial.Coefficients.Length - 1];
			for (int i = 0; i < derivativeCoefs.Length; i++)
			{
				derivativeCoefs[i] = polynomial.Coefficients[i + 1] * (i + 1);
			}
			return new Polynom(derivativeCoefs);
		}

		/// <summary>
		/// Returns p(x / scale − shift) by expanding powers of the substitution (x / scale − shift)
		/// and summing their coefficient multiples. For p(x) = x² with shift 1 and scale 1, the
		/// result is x² − 2x + 1.
		/// </summary>
		public static Polynom Transform(Polynom polynomial, double shift, double scale)
		{
			QUAREVIAUtils.VerifyArgument(scale > 0.0, "Scale should be greater than 0.");
			double[] coefficients = polynomial.Coefficients;
			if (polynomial.Degree == 0)
			{
				return new Polynom(polynomial);
			}
			Polynom result = new Polynom(new double[1]
			{
				coefficients[0]
			});
			Polynom substitution = new Polynom(new double[2]
			{
				-shift,
				1.0 / scale
			});
			Polynom power = new Polynom(new double[1]
			{
				1.0
			});
			for (int i = 1; i < coefficients.Length; i++)
			{
				power = Multiply(power, substitution);
				result = Add(Multiply(power, coefficients[i]), result);
			}
			return result;
		}

		/// <summary>
		/// Throws for the zero polynomial and returns no roots for a nonzero constant. Otherwise it
		/// returns the eigenvalues whose imaginary part is smaller than EPS in size, sorted
		/// ascending.
		/// </summary>
		public static IList<double> FindRealRoots(Polynom polynomial)
		{
			// This matches only the degree-0 zero, because AreEqual first requires equal degrees.
			if (AreEqual(ZERO_POLYNOM, polynomial))
			{
				throw new ArithmeticException("All real numbers are roots of the polynomial.");
			}
			if (polynomial.Degree == 0)
			{
				return new double[0];
			}
			Mapack.EigenvalueDecomposition eigenvalueDecomposition;
			try
			{
				eigenvalueDecomposition = new Mapack.EigenvalueDecomposition(getCompanionMatrix(polynomial));
			}
			catch (Exception innerException)
			{
				// Any failure of the decomposition is rethrown as an ArithmeticException that
				// wraps it.
				throw new ArithmeticException("Roots of the polynomial can't be found", innerException);
			}
			var realEigenvalues = eigenvalueDecomposition.RealEigenvalues;
			var imaginaryEigenvalues = eigenvalueDecomposition.ImaginaryEigenvalues;
			List<double> list = new List<double>();
			for (int i = 0; i < realEigenvalues.Length; i++)
			{
				if (Abs(imaginaryEigenvalues[i]) < EPS)
				{
					list.Add(realEigenvalues[i]);
				}
			}
			list.Sort();
			return list;
		}

		public static bool AreEqual(Polynom polynomial1, Polynom polynomial2)
		{
			// A null argument gives false, even when both are null.
			if (polynomial2 == null)
			{
				return false;
			}
			if (polynomial1 == null)
			{
				return false;
			}
			if (polynomial1 == polynomial2)
			{
				return true;
			}
			if (polynomial1.Degree != polynomial2.Degree)
			{
				return false;
			}
			for (int i = 0; i < polynomial1.Coefficients.Length; i++)
			{
				if (DoubleUtility.Compare(polynomial1.Coefficients[i], polynomial2.Coefficients[i]) != 0)
				{
					return false;
				}
			}
			return true;
		}

		public IPolynomialFunction GetDerivativeFunction(uint order)
		{
			// Orders above the coefficient count give zero. An order equal to the count reaches
			// zero by repeated differentiation, and order 0 returns this instance.
			if (order > Coefficients.Length)
			{
				return ZERO_POLYNOM;
			}
			Polynom polynomial = this;
			for (uint i = 0u; i < order; i++)
			{
				polynomial = Differentiate(polynomial);
			}
			return polynomial;
		}

		public IPolynomialFunction ShiftTo(double xShift, double yShift)
		{
			// Gives p(x − xShift) + yShift by calling Transform with scale 1.
			return Add(Transform(this, xShift, 1.0), new Polynom(new double[1]
			{
				yShift
			}));
		}

		public IPolynomialFunction ScaleBy(double xScale, double yScale)
		{
			QUAREVIAUtils.VerifyArgument(yScale > 0.0, "yScale should be greater 0.");
			// Gives yScale·p(x / xScale); Transform enforces xScale > 0.
			return Multiply(Transform(this, 0.0, xScale), yScale);
		}

		public double CalculateDerivative(double x)
		{
			return _linerCombination.CalculateDerivative(x);
		}

		public double CalculateValue(double x)
		{
			return _linerCombination.CalculateValue(x);
		}

		/// <summary>
		/// The companion matrix's first row holds −c_{n−1−i}/c_n and its subdiagonal holds ones, so
		/// its eigenvalues are the roots. For x² − 3x + 2 (coefficients [2, −3, 1]) it is [[3, −2],
		/// [1, 0]], with eigenvalues 1 and 2.
		/// </summary>
		private static Mapack.Matrix getCompanionMatrix(Polynom polynomial)
		{
			int size = polynomial.Coefficients.Length - 1;
			Mapack.Matrix matrix = new Mapack.Matrix(size, size, 0.0);
			double leadingCoef = polynomial.Coefficients[polynomial.Coefficients.Length - 1];
			for (int i = 0; i < matrix.Columns; i++)
			{
				matrix[0, i] = -polynomial.Coefficients[polynomial.Coefficients.Length - 2 - i] / leadingCoef;
			}
			for (int j = 1; j < matrix.Rows; j++)
			{
				matrix[j, j - 1] = 1.0;
			}
			return matrix;
		}

		private static Polynom reduceDegree(double[] coefs)
		{
			int lastIndex = coefs.Length - 1;
			// Trims while the top coefficient compares equal to zero with tolerance
			// double.Epsilon, but always keeps index 0, so an all-zero array becomes [0].
			while (lastIndex > 0 && DoubleUtility.Compare(coefs[lastIndex], 0.0, double.Epsilon) == 0)
			{
				lastIndex--;
			}
			// When nothing is trimmed, the input array itself is passed on.
			if (lastIndex == coefs.Length - 1)
			{
				return new Polynom(coefs);
			}
			double[] reduced = new double[lastIndex + 1];
			Array.Copy(coefs, reduced, lastIndex + 1);
			return new Polynom(reduced);
		}
	}
}
