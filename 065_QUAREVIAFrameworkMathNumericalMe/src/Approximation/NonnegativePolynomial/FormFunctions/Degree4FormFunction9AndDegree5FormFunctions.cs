/*
 * Fourteen parametrized polynomial shapes, one of degree four and thirteen of degree five. Each is
 * a product of a signed scale ±a0², linear factors and sometimes double roots through
 * FormFunctionHelper or an irreducible quadratic (x - a2)² + a3². The linear factors have roots at
 * the interval bounds or pushed past them by a squared parameter. For each shape, CalculateValue
 * evaluates the product, CalculateDerivatives fills the base class's _derivatives buffer with one
 * partial per parameter, and calculateCoefficients lists the scale followed by the real roots,
 * which the overridden ConvertToPolynom methods pass to FormFunctionConverter.ToPolynom. With
 * _leftBound below _rightBound, and treating CalculateSquare(t) as t² as the derivative formulas
 * do, each factor keeps a fixed sign on the interval and every product stays nonnegative there.
 * The coefficient and derivative arrays are reused fields, so each call overwrites the previous
 * result.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethods.Polynomials;
using Interval = QUAREVIA.Framework.Math.NumericalMethodsContract.Interval;
namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
	/// <summary>
	/// Degree-four shape -a0²(x - l)(x - r)((x - a1)² + a2²), with l and r the bounds: the bounds
	/// are its only real roots and the quadratic is positive whenever a2 is nonzero. Example with l
	/// = 0, r = 1, a = (1, 0.1, 0.5) and x = 0.5: the quadratic is 0.16 + 0.25 = 0.41, (x - l)(x -
	/// r) = -0.25, so the value is -1 × -0.25 × 0.41 = 0.1025.
	/// </summary>
	internal sealed class Degree4FormFunction9 : FormFunctionBase
	{
		private const uint PARAMETERSCOUNT = 3u;

		/// <summary>
		/// Reused buffer holding the scale -a0² and the two bound roots; the quadratic factor is
		/// not in it, so ConvertToPolynom multiplies it in separately.
		/// </summary>
		private double[] _coefficients = new double[3];

		/// <summary>
		/// The array passed to the base has PARAMETERSCOUNT entries, one for each _a index read
		/// below.
		/// </summary>
		public Degree4FormFunction9(Interval approximationInterval)
			: base(approximationInterval, PARAMETERSCOUNT, new double[3] { 1.0, 0.1, 0.5 })
		{
		}

		public override double CalculateValue(double x)
		{
			return (0.0 - _a[0] * _a[0]) * (x - _leftBound) * (x - _rightBound) * ((x - _a[1]) * (x - _a[1]) + _a[2] * _a[2]);
		}

		public override double[] CalculateDerivatives(double x)
		{
			// 2a0(x - l)(x - r) is common to all three partials: d/da0 of -a0² is -2a0, and d/da1
			// of (x - a1)² is -2(x - a1), which with the leading minus becomes the positive a0 ×
			// sharedFactor × (x - a1) below.
			double sharedFactor = 2.0 * _a[0] * (x - _leftBound) * (x - _rightBound);
			_derivatives[0] = (0.0 - sharedFactor) * ((x - _a[1]) * (x - _a[1]) + _a[2] * _a[2]);
			_derivatives[1] = _a[0] * sharedFactor * (x - _a[1]);
			_derivatives[2] = (0.0 - _a[0]) * sharedFactor * _a[2];
			return _derivatives;
		}

		/// <summary>
		/// The real-root product is multiplied by the quadratic, whose three listed entries are the
		/// constant, linear and square coefficients of (x - a1)² + a2² = x² - 2a1x + a1² + a2².
		/// </summary>
		public override Polynom ConvertToPolynom()
		{
			return Polynom.Multiply(FormFunctionConverter.ToPolynom(calculateCoefficients()), new Polynom(new double[3]
			{
				_a[2] * _a[2] + _a[1] * _a[1],
				-2.0 * _a[1],
				1.0
			}));
		}

		/// <summary>
		/// Entry order, scale first and then roots, follows the factor order in CalculateValue.
		/// </summary>
		protected override double[] calculateCoefficients()
		{
			_coefficients[0] = (0.0 - _a[0]) * _a[0];
			_coefficients[1] = _leftBound;
			_coefficients[2] = _rightBound;
			return _coefficients;
		}
	}
	/// <summary>
	/// Degree-five shape a0²(x - l)(x - r) times three factors with roots r + a1², r + a2², r + a3²
	/// at or right of the right bound. On the interval (x - l) ≥ 0 and the other four linear
	/// factors are ≤ 0, so the product is nonnegative; at x = l or x = r it is zero whatever the
	/// parameters.
	/// </summary>
	internal sealed class Degree5FormFunction1 : FormFunctionBase
	{
		private const uint PARAMETERSCOUNT = 4u;

		/// <summary>
		/// Six entries: the scale a0² and the five real roots, one per linear factor, so no
		/// separate quadratic is needed, unlike the classes that override ConvertToPolynom.
		/// </summary>
		private double[] _coefficients = new double[6];

		public Degree5FormFunction1(Interval approximationInterval)
			: base(approximationInterval, PARAMETERSCOUNT, new double[4] { 1.0, 0.1, 0.1, 0.1 })
		{
		}

		public override double CalculateValue(double x)
		{
			return _a[0] * _a[0] * (x - _leftBound) * (x - _rightBound) * (x - _rightBound - _a[1] * _a[1]) * (x - _rightBound - _a[2] * _a[2]) * (x - _rightBound - _a[3] * _a[3]);
		}

		public override double[] CalculateDerivatives(double x)
		{
			// sharedFactor = 2a0(x - l)(x - r) is the a0-partial prefactor; each root factor is
			// cached because three of the four partials reuse it. Differentiating x - r - ai² by
			// ai gives -2ai, which shows up as the leading minus with _a[0] × sharedFactor
			// supplying 2a0².
			double sharedFactor = 2.0 * _a[0] * (x - _leftBound) * (x - _rightBound);
			double a1RootFactor = x - _rightBound - _a[1] * _a[1];
			double a2RootFactor = x - _rightBound - _a[2] * _a[2];
			double a3RootFactor = x - _rightBound - _a[3] * _a[3];
			_derivatives[0] = sharedFactor * a1RootFactor * a2RootFactor * a3RootFactor;
			_derivatives[1] = (0.0 - _a[0]) * sharedFactor * _a[1] * a2RootFactor * a3RootFactor;
			_derivatives[2] = (0.0 - _a[0]) * sharedFactor * a1RootFactor * _a[2] * a3RootFactor;
			// This line is written out in full rather than through sharedFactor, so it carries the
			// factor _a[0]^2 directly.
			_derivatives[3] = _a[0] * _a[0] * (x - _leftBound) * (x - _rightBound) * a1RootFactor * a2RootFactor * -2.0 * _a[3];
			return _derivatives;
		}

		protected override double[] calculateCoefficients()
		{
			_coefficients[0] = _a[0] * _a[0];
			_coefficients[1] = _leftBound;
			_coefficients[2] = _rightBound;
			// With l = 0, r = 1 and a = (1, 0.1, 0.1, 0.1) the array becomes [1, 0, 1, 1.01, 1.01,
			// 1.01].
			_coefficients[3] = _rightBound + _a[1] * _a[1];
			_coefficients[4] = _rightBound + _a[2] * _a[2];
			_coefficients[5] = _rightBound + _a[3] * _a[3];
			return _coefficients;
		}
	}
	/// <summary>
	/// Degree-five shape a0²(x - r)(x - r - a1²)(x - l + a2²) times a double root at
	/// InIntervalValue(a3). On the interval (x - r) and (x - r - a1²) are both ≤ 0 and (x - l +
	/// a2²) is ≥ 0, so the product is nonnegative; the left bound is a root only when a2 is zero.
	/// </summary>
	internal sealed class Degree5FormFunction10 : FormFunctionBase
	{
		private const uint PARAMETERSCOUNT = 4u;

		/// <summary>
		/// Maps _a[3] to the double root through InIntervalValue, gives InIntervalDerivative for
		/// the chain rule, and forms the square through CalculateSquare.
		/// </summary>
		private readonly FormFunctionHelper _helper;

		private double[] _coefficients = new double[6];

		public Degree5FormFunction10(Interval approximationInterval)
			: base(approximationInterval, PARAMETERSCOUNT, new double[4] { 1.0, 0.1, 0.1, 1.0 })
		{
			// Built from the same interval handed to the base constructor.
			_helper = new FormFunctionHelper(approximationInterval);
		}

		public override double CalculateValue(double x)
		{
			return _a[0] * _a[0] * (x - _rightBound) * (x - _rightBound - _a[1] * _a[1]) * (x - _leftBound + _a[2] * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
		}

		public override double[] CalculateDerivatives(double x)
		{
			_derivatives[0] = 2.0 * _a[0] * (x - _rightBound) * (x - _rightBound - _a[1] * _a[1]) * (x - _leftBound + _a[2] * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
			_derivatives[1] = _a[0] * _a[0] * (x - _rightBound) * (-2.0 * _a[1]) * (x - _leftBound + _a[2] * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
			_derivatives[2] = _a[0] * _a[0] * (x - _rightBound) * (x - _rightBound - _a[1] * _a[1]) * (2.0 * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
			// Chain rule on (x - v)² with v = InIntervalValue(a3): d/da3 = -2(x - v) ×
			// InIntervalDerivative(a3), times the other factors unchanged.
			_derivatives[3] = _a[0] * _a[0] * (x - _rightBound) * (x - _rightBound - _a[1] * _a[1]) * (x - _leftBound + _a[2] * _a[2]) * (x - _helper.InIntervalValue(_a[3])) * -2.0 * _helper.InIntervalDerivative(_a[3]);
			return _derivatives;
		}

		protected override double[] calculateCoefficients()
		{
			_coefficients[0] = _a[0] * _a[0];
			_coefficients[1] = _rightBound;
			_coefficients[2] = _rightBound + _a[1] * _a[1];
			_coefficients[3] = _leftBound - _a[2] * _a[2];
			// The double root is listed twice, once per factor of the square, so the six entries
			// still hold the scale and five roots.
			_coefficients[4] = _helper.InIntervalValue(_a[3]);
			_coefficients[5] = _helper.InIntervalValue(_a[3]);
			return _coefficients;
		}
	}
	/// <summary>
	/// Degree-five shape a0²(x - l)(x - r)(x - r - a1²)((x - a2)² + a3²). On the interval the
	/// linear factors have signs ≥ 0, ≤ 0, ≤ 0 and the quadratic is positive for nonzero a3, so the
	/// product is nonnegative with three real roots and one complex pair.
	/// </summary>
	internal sealed class Degree5FormFunction11 : FormFunctionBase
	{
		private const uint PARAMETERSCOUNT = 4u;

		/// <summary>
		/// Four entries: scale a0² and the real roots l, r, r + a1²; the quadratic is left to
		/// ConvertToPolynom.
		/// </summary>
		private double[] _coefficients = new double[4];

		public Degree5FormFunction11(Interval approximationInterval)
			: base(approximationInterval, PARAMETERSCOUNT, new double[4] { 1.0, 0.1, 0.0, 0.1 })
		{
		}

		public override double CalculateValue(double x)
		{
			return _a[0] * _a[0] * (x - _leftBound) * (x - _rightBound) * (x - _rightBound - _a[1] * _a[1]) * ((x - _a[2]) * (x - _a[2]) + _a[3] * _a[3]);
		}

		public override double[] CalculateDerivatives(double x)
		{
			_derivatives[0] = 2.0 * _a[0] * (x - _leftBound) * (x - _rightBound) * (x - _rightBound - _a[1] * _a[1]) * ((x - _a[2]) * (x - _a[2]) + _a[3] * _a[3]);
			_derivatives[1] = _a[0] * _a[0] * (x - _leftBound) * (x - _rightBound) * (-2.0 * _a[1]) * ((x - _a[2]) * (x - _a[2]) + _a[3] * _a[3]);
			// The quadratic's partials are -2(x - a2) for a2 and 2a3 for a3; all other factors
			// stay as in CalculateValue.
			_derivatives[2] = _a[0] * _a[0] * (x - _leftBound) * (x - _rightBound) * (x - _rightBound - _a[1] * _a[1]) * -2.0 * (x - _a[2]);
			_derivatives[3] = _a[0] * _a[0] * (x - _leftBound) * (x - _rightBound) * (x - _rightBound - _a[1] * _a[1]) * 2.0 * _a[3];
			return _derivatives;
		}

		/// <summary>
		/// Multiplies the cubic from the three real roots by x² - 2a2x + a2² + a3² to reach degree
		/// five; with a = (1, 0.1, 0, 0.1) the quadratic entries are 0.01, 0 and 1.
		/// </summary>
		public override Polynom ConvertToPolynom()
		{
			return Polynom.Multiply(FormFunctionConverter.ToPolynom(calculateCoefficients()), new Polynom(new double[3]
			{
				_a[3] * _a[3] + _a[2] * _a[2],
				-2.0 * _a[2],
				1.0
			}));
		}

		protected override double[] calculateCoefficients()
		{
			_coefficients[0] = _a[0] * _a[0];
			_coefficients[1] = _leftBound;
			_coefficients[2] = _rightBound;
			_coefficients[3] = _rightBound + _a[1] * _a[1];
			return _coefficients;
		}
	}
	/// <summary>
	/// Left-side mirror of Degree5FormFunction11: the extra real root l - a1² is at or left of the
	/// left bound, and the scale -a0² offsets the single nonpositive factor (x - r), keeping the
	/// value nonnegative on the interval.
	/// </summary>
	internal sealed class Degree5FormFunction12 : FormFunctionBase
	{
		private const uint PARAMETERSCOUNT = 4u;

		/// <summary>
		/// Four entries: scale -a0² and roots l, r, l - a1²; the complex pair comes from the
		/// quadratic in ConvertToPolynom.
		/// </summary>
		private double[] _coefficients = new double[4];

		public Degree5FormFunction12(Interval approximationInterval)
			: base(approximationInterval, PARAMETERSCOUNT, new double[4] { 1.0, 0.1, 0.0, 0.1 })
		{
		}

		public override double CalculateValue(double x)
		{
			return (0.0 - _a[0] * _a[0]) * (x - _leftBound) * (x - _rightBound) * (x - _leftBound + _a[1] * _a[1]) * ((x - _a[2]) * (x - _a[2]) + _a[3] * _a[3]);
		}

		public override double[] CalculateDerivatives(double x)
		{
			_derivatives[0] = (0.0 - 2.0 * _a[0]) * (x - _leftBound) * (x - _rightBound) * (x - _leftBound + _a[1] * _a[1]) * ((x - _a[2]) * (x - _a[2]) + _a[3] * _a[3]);
			_derivatives[1] = (0.0 - _a[0] * _a[0]) * (x - _leftBound) * (x - _rightBound) * (2.0 * _a[1]) * ((x - _a[2]) * (x - _a[2]) + _a[3] * _a[3]);
			// The minus of -a0² and the -2(x - a2) from the quadratic cancel, so this partial is
			// positive while the a3 partial keeps the minus.
			_derivatives[2] = _a[0] * _a[0] * (x - _leftBound) * (x - _rightBound) * (x - _leftBound + _a[1] * _a[1]) * 2.0 * (x - _a[2]);
			_derivatives[3] = (0.0 - _a[0] * _a[0]) * (x - _leftBound) * (x - _rightBound) * (x - _leftBound + _a[1] * _a[1]) * 2.0 * _a[3];
			return _derivatives;
		}

		public override Polynom ConvertToPolynom()
		{
			return Polynom.Multiply(FormFunctionConverter.ToPolynom(calculateCoefficients()), new Polynom(new double[3]
			{
				_a[3] * _a[3] + _a[2] * _a[2],
				-2.0 * _a[2],
				1.0
			}));
		}

		protected override double[] calculateCoefficients()
		{
			_coefficients[0] = (0.0 - _a[0]) * _a[0];
			_coefficients[1] = _leftBound;
			_coefficients[2] = _rightBound;
			// l - a1² is the root of x - l + a1²; with l = 0 and a1 = 0.1 it is -0.01.
			_coefficients[3] = _leftBound - _a[1] * _a[1];
			return _coefficients;
		}
	}
	/// <summary>
	/// Degree-five shape a0²(x - l + a1²) with two double roots at InIntervalValue(a2) and
	/// InIntervalValue(a3). Its only simple root, l - a1², is at or left of the left bound, so the
	/// linear factor and both squares are nonnegative on the interval and neither bound has to be a
	/// root.
	/// </summary>
	internal sealed class Degree5FormFunction13 : FormFunctionBase
	{
		private const uint PARAMETERSCOUNT = 4u;

		private readonly FormFunctionHelper _helper;

		private double[] _coefficients = new double[6];

		public Degree5FormFunction13(Interval approximationInterval)
			: base(approximationInterval, PARAMETERSCOUNT, new double[4] { 1.0, 0.1, 0.1, 1.0 })
		{
			_helper = new FormFunctionHelper(approximationInterval);
		}

		public override double CalculateValue(double x)
		{
			return _a[0] * _a[0] * (x - _leftBound + _a[1] * _a[1]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[2])) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
		}

		public override double[] CalculateDerivatives(double x)
		{
			_derivatives[0] = 2.0 * _a[0] * (x - _leftBound + _a[1] * _a[1]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[2])) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
			_derivatives[1] = _a[0] * _a[0] * (2.0 * _a[1]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[2])) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
			// Each double-root partial differentiates only its own square, giving -2 ×
			// InIntervalDerivative(ai) × (x - vi) with vi = InIntervalValue(ai), and leaves the
			// other square intact.
			_derivatives[2] = _a[0] * _a[0] * (x - _leftBound + _a[1] * _a[1]) * -2.0 * _helper.InIntervalDerivative(_a[2]) * (x - _helper.InIntervalValue(_a[2])) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
			_derivatives[3] = _a[0] * _a[0] * (x - _leftBound + _a[1] * _a[1]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[2])) * -2.0 * _helper.InIntervalDerivative(_a[3]) * (x - _helper.InIntervalValue(_a[3]));
			return _derivatives;
		}

		protected override double[] calculateCoefficients()
		{
			_coefficients[0] = _a[0] * _a[0];
			// Five roots follow the scale: l - a1² and each double root twice, matching 1 + 2 + 2
			// = 5.
			_coefficients[1] = _leftBound - _a[1] * _a[1];
			_coefficients[2] = _helper.InIntervalValue(_a[2]);
			_coefficients[3] = _helper.InIntervalValue(_a[2]);
			_coefficients[4] = _helper.InIntervalValue(_a[3]);
			_coefficients[5] = _helper.InIntervalValue(_a[3]);
			return _coefficients;
		}
	}
	/// <summary>
	/// Right-side mirror of Degree5FormFunction13: the simple root r + a1² is at or right of the
	/// right bound, so (x - r - a1²) ≤ 0 on the interval and the scale -a0² makes the product
	/// nonnegative.
	/// </summary>
	internal sealed class Degree5FormFunction14 : FormFunctionBase
	{
		private const uint PARAMETERSCOUNT = 4u;

		private readonly FormFunctionHelper _helper;

		private double[] _coefficients = new double[6];

		public Degree5FormFunction14(Interval approximationInterval)
			: base(approximationInterval, PARAMETERSCOUNT, new double[4] { 1.0, 0.1, 0.1, 1.0 })
		{
			_helper = new FormFunctionHelper(approximationInterval);
		}

		public override double CalculateValue(double x)
		{
			return (0.0 - _a[0] * _a[0]) * (x - _rightBound - _a[1] * _a[1]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[2])) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
		}

		public override double[] CalculateDerivatives(double x)
		{
			_derivatives[0] = (0.0 - 2.0 * _a[0]) * (x - _rightBound - _a[1] * _a[1]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[2])) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
			_derivatives[1] = _a[0] * _a[0] * (2.0 * _a[1]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[2])) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
			// The -2 from differentiating each square cancels the minus of -a0², leaving +2 ×
			// InIntervalDerivative(ai) × (x - vi); the a1 partial turns positive the same way,
			// since d/da1 of x - r - a1² is -2a1.
			_derivatives[2] = _a[0] * _a[0] * (x - _rightBound - _a[1] * _a[1]) * 2.0 * _helper.InIntervalDerivative(_a[2]) * (x - _helper.InIntervalValue(_a[2])) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
			_derivatives[3] = _a[0] * _a[0] * (x - _rightBound - _a[1] * _a[1]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[2])) * 2.0 * _helper.InIntervalDerivative(_a[3]) * (x - _helper.InIntervalValue(_a[3]));
			return _derivatives;
		}

		protected override double[] calculateCoefficients()
		{
			_coefficients[0] = (0.0 - _a[0]) * _a[0];
			_coefficients[1] = _rightBound + _a[1] * _a[1];
			_coefficients[2] = _helper.InIntervalValue(_a[2]);
			_coefficients[3] = _helper.InIntervalValue(_a[2]);
			_coefficients[4] = _helper.InIntervalValue(_a[3]);
			_coefficients[5] = _helper.InIntervalValue(_a[3]);
			return _coefficients;
		}
	}
	/// <summary>
	/// Degree-five shape a0²(x - l) times a double root at InIntervalValue(a1) times (x - a2)² +
	/// a3². The left bound is a root and the right bound is not, and every factor is nonnegative on
	/// the interval.
	/// </summary>
	internal sealed class Degree5FormFunction15 : FormFunctionBase
	{
		private const uint PARAMETERSCOUNT = 4u;

		private readonly FormFunctionHelper _helper;

		/// <summary>
		/// Four entries: scale, the left bound and the double root twice; ConvertToPolynom adds the
		/// quadratic to reach degree five.
		/// </summary>
		private double[] _coefficients = new double[4];

		public Degree5FormFunction15(Interval approximationInterval)
			: base(approximationInterval, PARAMETERSCOUNT, new double[4] { 1.0, 1.0, 0.0, 0.1 })
		{
			_helper = new FormFunctionHelper(approximationInterval);
		}

		public override double CalculateValue(double x)
		{
			return _a[0] * _a[0] * (x - _leftBound) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[1])) * ((x - _a[2]) * (x - _a[2]) + _a[3] * _a[3]);
		}

		public override double[] CalculateDerivatives(double x)
		{
			_derivatives[0] = 2.0 * _a[0] * (x - _leftBound) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[1])) * ((x - _a[2]) * (x - _a[2]) + _a[3] * _a[3]);
			// Chain rule through the helper: the square contributes -2(x - v1) ×
			// InIntervalDerivative(a1), with v1 = InIntervalValue(a1).
			_derivatives[1] = _a[0] * _a[0] * (x - _leftBound) * -2.0 * _helper.InIntervalDerivative(_a[1]) * (x - _helper.InIntervalValue(_a[1])) * ((x - _a[2]) * (x - _a[2]) + _a[3] * _a[3]);
			_derivatives[2] = _a[0] * _a[0] * (x - _leftBound) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[1])) * -2.0 * (x - _a[2]);
			_derivatives[3] = _a[0] * _a[0] * (x - _leftBound) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[1])) * 2.0 * _a[3];
			return _derivatives;
		}

		public override Polynom ConvertToPolynom()
		{
			return Polynom.Multiply(FormFunctionConverter.ToPolynom(calculateCoefficients()), new Polynom(new double[3]
			{
				_a[3] * _a[3] + _a[2] * _a[2],
				-2.0 * _a[2],
				1.0
			}));
		}

		protected override double[] calculateCoefficients()
		{
			_coefficients[0] = _a[0] * _a[0];
			_coefficients[1] = _leftBound;
			_coefficients[2] = _helper.InIntervalValue(_a[1]);
			_coefficients[3] = _helper.InIntervalValue(_a[1]);
			return _coefficients;
		}
	}
	/// <summary>
	/// Right-side mirror of Degree5FormFunction15: the right bound is the root, and (x - r) ≤ 0 on
	/// the interval is offset by the scale -a0².
	/// </summary>
	internal sealed class Degree5FormFunction16 : FormFunctionBase
	{
		private const uint PARAMETERSCOUNT = 4u;

		private readonly FormFunctionHelper _helper;

		private double[] _coefficients = new double[4];

		public Degree5FormFunction16(Interval approximationInterval)
			: base(approximationInterval, PARAMETERSCOUNT, new double[4] { 1.0, 1.0, 0.0, 0.1 })
		{
			_helper = new FormFunctionHelper(approximationInterval);
		}

		public override double CalculateValue(double x)
		{
			return (0.0 - _a[0] * _a[0]) * (x - _rightBound) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[1])) * ((x - _a[2]) * (x - _a[2]) + _a[3] * _a[3]);
		}

		public override double[] CalculateDerivatives(double x)
		{
			// The double-root difference, its square and the quadratic are each computed once, so
			// InIntervalValue runs a single time for all four partials.
			double doubleRootFactor = x - _helper.InIntervalValue(_a[1]);
			double doubleRootFactorSquared = doubleRootFactor * doubleRootFactor;
			// sharedFactor already carries the factor 2*_a[0]^2*(x - r). The signs of the
			// derivatives below come from the negated scale.
			double sharedFactor = 2.0 * _a[0] * _a[0] * (x - _rightBound);
			double quadraticFactor = (x - _a[2]) * (x - _a[2]) + _a[3] * _a[3];
			// The a0 partial is -2a0(x - r) × square × quadratic; it cannot reuse sharedFactor,
			// which holds a0² rather than a0.
			_derivatives[0] = (0.0 - 2.0 * _a[0]) * (x - _rightBound) * doubleRootFactorSquared * quadraticFactor;
			_derivatives[1] = sharedFactor * _helper.InIntervalDerivative(_a[1]) * doubleRootFactor * quadraticFactor;
			_derivatives[2] = sharedFactor * doubleRootFactorSquared * (x - _a[2]);
			// d/da3 of -a0²(x - r)D²(... + a3²) is -2a0²(x - r)D²a3, which sharedFactor × -a3
			// reproduces.
			_derivatives[3] = sharedFactor * doubleRootFactorSquared * -_a[3];
			return _derivatives;
		}

		public override Polynom ConvertToPolynom()
		{
			return Polynom.Multiply(FormFunctionConverter.ToPolynom(calculateCoefficients()), new Polynom(new double[3]
			{
				_a[3] * _a[3] + _a[2] * _a[2],
				-2.0 * _a[2],
				1.0
			}));
		}

		protected override double[] calculateCoefficients()
		{
			_coefficients[0] = (0.0 - _a[0]) * _a[0];
			_coefficients[1] = _rightBound;
			_coefficients[2] = _helper.InIntervalValue(_a[1]);
			_coefficients[3] = _helper.InIntervalValue(_a[1]);
			return _coefficients;
		}
	}
	/// <summary>
	/// Degree-five shape a0²(x - l)(x - r) with extra roots l - a1² and l - a2² at or left of the
	/// left bound and r + a3² at or right of the right bound. On the interval only (x - r) and (x -
	/// r - a3²) are ≤ 0, so the product is nonnegative.
	/// </summary>
	internal sealed class Degree5FormFunction2 : FormFunctionBase
	{
		private const uint PARAMETERSCOUNT = 4u;

		private double[] _coefficients = new double[6];

		public Degree5FormFunction2(Interval approximationInterval)
			: base(approximationInterval, PARAMETERSCOUNT, new double[4] { 1.0, 0.1, 0.1, 0.1 })
		{
		}

		public override double CalculateValue(double x)
		{
			return _a[0] * _a[0] * (x - _leftBound) * (x - _rightBound) * (x - _leftBound + _a[1] * _a[1]) * (x - _leftBound + _a[2] * _a[2]) * (x - _rightBound - _a[3] * _a[3]);
		}

		public override double[] CalculateDerivatives(double x)
		{
			double sharedFactor = 2.0 * _a[0] * (x - _leftBound) * (x - _rightBound);
			double a1RootFactor = x - _leftBound + _a[1] * _a[1];
			double a2RootFactor = x - _leftBound + _a[2] * _a[2];
			double a3RootFactor = x - _rightBound - _a[3] * _a[3];
			_derivatives[0] = sharedFactor * a1RootFactor * a2RootFactor * a3RootFactor;
			// Here sharedFactor holds 2*_a[0], so _a[0]*sharedFactor*_a[1] is the full
			// 2*_a[0]^2*_a[1] factor of d/d_a[1].
			_derivatives[1] = _a[0] * sharedFactor * _a[1] * a2RootFactor * a3RootFactor;
			// Unlike the a1 line this one is written without sharedFactor; 2a2 comes from
			// differentiating x - l + a2², positive because a2² enters with a plus.
			_derivatives[2] = _a[0] * _a[0] * (x - _leftBound) * (x - _rightBound) * a1RootFactor * 2.0 * _a[2] * a3RootFactor;
			_derivatives[3] = _a[0] * _a[0] * (x - _leftBound) * (x - _rightBound) * a1RootFactor * a2RootFactor * -2.0 * _a[3];
			return _derivatives;
		}

		protected override double[] calculateCoefficients()
		{
			_coefficients[0] = _a[0] * _a[0];
			_coefficients[1] = _leftBound;
			_coefficients[2] = _rightBound;
			_coefficients[3] = _leftBound - _a[1] * _a[1];
			_coefficients[4] = _leftBound - _a[2] * _a[2];
			// With l = 0, r = 1 and a = (1, 0.1, 0.1, 0.1) the roots are 0, 1, -0.01, -0.01 and
			// 1.01.
			_coefficients[5] = _rightBound + _a[3] * _a[3];
			return _coefficients;
		}
	}
	/// <summary>
	/// Degree-five shape -a0²(x - l)(x - r)(x - l + a1²)(x - r - a2²)(x - r - a3²), with one extra
	/// root left of the interval and two right of it. Three factors are ≤ 0 on the interval, so the
	/// unscaled product is ≤ 0 and the negative scale makes it nonnegative.
	/// </summary>
	internal sealed class Degree5FormFunction3 : FormFunctionBase
	{
		private const uint PARAMETERSCOUNT = 4u;

		private double[] _coefficients = new double[6];

		public Degree5FormFunction3(Interval approximationInterval)
			: base(approximationInterval, PARAMETERSCOUNT, new double[4] { 1.0, 0.1, 0.1, 0.1 })
		{
		}

		public override double CalculateValue(double x)
		{
			return (0.0 - _a[0] * _a[0]) * (x - _leftBound) * (x - _rightBound) * (x - _leftBound + _a[1] * _a[1]) * (x - _rightBound - _a[2] * _a[2]) * (x - _rightBound - _a[3] * _a[3]);
		}

		public override double[] CalculateDerivatives(double x)
		{
			double sharedFactor = 2.0 * _a[0] * (x - _leftBound) * (x - _rightBound);
			double a1RootFactor = x - _leftBound + _a[1] * _a[1];
			double a2RootFactor = x - _rightBound - _a[2] * _a[2];
			double a3RootFactor = x - _rightBound - _a[3] * _a[3];
			_derivatives[0] = (0.0 - sharedFactor) * a1RootFactor * a2RootFactor * a3RootFactor;
			_derivatives[1] = (0.0 - _a[0]) * sharedFactor * _a[1] * a2RootFactor * a3RootFactor;
			// Differentiating x - r - ai² gives -2ai, which cancels the minus of -a0², so the a2
			// and a3 partials are positive a0 × sharedFactor products while the a1 partial stays
			// negative.
			_derivatives[2] = _a[0] * sharedFactor * a1RootFactor * _a[2] * a3RootFactor;
			_derivatives[3] = _a[0] * sharedFactor * a1RootFactor * a2RootFactor * _a[3];
			return _derivatives;
		}

		protected override double[] calculateCoefficients()
		{
			_coefficients[0] = (0.0 - _a[0]) * _a[0];
			_coefficients[1] = _leftBound;
			_coefficients[2] = _rightBound;
			_coefficients[3] = _leftBound - _a[1] * _a[1];
			_coefficients[4] = _rightBound + _a[2] * _a[2];
			_coefficients[5] = _rightBound + _a[3] * _a[3];
			return _coefficients;
		}
	}
	/// <summary>
	/// Degree-five shape -a0²(x - l)(x - r) with three extra roots l - ai² at or left of the left
	/// bound. Only (x - r) is ≤ 0 on the interval, so the negative scale keeps the value
	/// nonnegative.
	/// </summary>
	internal sealed class Degree5FormFunction4 : FormFunctionBase
	{
		private const uint PARAMETERSCOUNT = 4u;

		private double[] _coefficients = new double[6];

		public Degree5FormFunction4(Interval approximationInterval)
			: base(approximationInterval, PARAMETERSCOUNT, new double[4] { 1.0, 0.1, 0.1, 0.1 })
		{
		}

		public override double CalculateValue(double x)
		{
			return (0.0 - _a[0] * _a[0]) * (x - _leftBound) * (x - _rightBound) * (x - _leftBound + _a[1] * _a[1]) * (x - _leftBound + _a[2] * _a[2]) * (x - _leftBound + _a[3] * _a[3]);
		}

		public override double[] CalculateDerivatives(double x)
		{
			_derivatives[0] = (0.0 - 2.0 * _a[0]) * (x - _leftBound) * (x - _rightBound) * (x - _leftBound + _a[1] * _a[1]) * (x - _leftBound + _a[2] * _a[2]) * (x - _leftBound + _a[3] * _a[3]);
			// Each ai partial replaces its factor x - l + ai² by 2ai and keeps the -a0² scale,
			// written here as -a0 × a0.
			_derivatives[1] = (0.0 - _a[0]) * _a[0] * (x - _leftBound) * (x - _rightBound) * 2.0 * _a[1] * (x - _leftBound + _a[2] * _a[2]) * (x - _leftBound + _a[3] * _a[3]);
			_derivatives[2] = (0.0 - _a[0]) * _a[0] * (x - _leftBound) * (x - _rightBound) * (x - _leftBound + _a[1] * _a[1]) * (2.0 * _a[2]) * (x - _leftBound + _a[3] * _a[3]);
			_derivatives[3] = (0.0 - _a[0]) * _a[0] * (x - _leftBound) * (x - _rightBound) * (x - _leftBound + _a[1] * _a[1]) * (x - _leftBound + _a[2] * _a[2]) * (2.0 * _a[3]);
			return _derivatives;
		}

		protected override double[] calculateCoefficients()
		{
			_coefficients[0] = (0.0 - _a[0]) * _a[0];
			_coefficients[1] = _leftBound;
			_coefficients[2] = _rightBound;
			_coefficients[3] = _leftBound - _a[1] * _a[1];
			_coefficients[4] = _leftBound - _a[2] * _a[2];
			_coefficients[5] = _leftBound - _a[3] * _a[3];
			return _coefficients;
		}
	}
	/// <summary>
	/// Degree-five shape a0²(x - l)(x - l + a1²)(x - l + a2²) with a double root at
	/// InIntervalValue(a3); the left bound is the only bound that must be a root, and every factor
	/// is nonnegative on the interval.
	/// </summary>
	internal sealed class Degree5FormFunction5 : FormFunctionBase
	{
		private const uint PARAMETERSCOUNT = 4u;

		private readonly FormFunctionHelper _helper;

		private double[] _coefficients = new double[6];

		public Degree5FormFunction5(Interval approximationInterval)
			: base(approximationInterval, PARAMETERSCOUNT, new double[4] { 1.0, 0.1, 0.1, 1.0 })
		{
			_helper = new FormFunctionHelper(approximationInterval);
		}

		public override double CalculateValue(double x)
		{
			return _a[0] * _a[0] * (x - _leftBound) * (x - _leftBound + _a[1] * _a[1]) * (x - _leftBound + _a[2] * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
		}

		public override double[] CalculateDerivatives(double x)
		{
			_derivatives[0] = 2.0 * _a[0] * (x - _leftBound) * (x - _leftBound + _a[1] * _a[1]) * (x - _leftBound + _a[2] * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
			_derivatives[1] = _a[0] * _a[0] * (x - _leftBound) * (2.0 * _a[1]) * (x - _leftBound + _a[2] * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
			_derivatives[2] = _a[0] * _a[0] * (x - _leftBound) * (x - _leftBound + _a[1] * _a[1]) * (2.0 * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
			// Same chain rule as Degree5FormFunction10: -2(x - v) × InIntervalDerivative(a3)
			// replaces the square.
			_derivatives[3] = _a[0] * _a[0] * (x - _leftBound) * (x - _leftBound + _a[1] * _a[1]) * (x - _leftBound + _a[2] * _a[2]) * (x - _helper.InIntervalValue(_a[3])) * -2.0 * _helper.InIntervalDerivative(_a[3]);
			return _derivatives;
		}

		protected override double[] calculateCoefficients()
		{
			_coefficients[0] = _a[0] * _a[0];
			_coefficients[1] = _leftBound;
			_coefficients[2] = _leftBound - _a[1] * _a[1];
			_coefficients[3] = _leftBound - _a[2] * _a[2];
			_coefficients[4] = _helper.InIntervalValue(_a[3]);
			_coefficients[5] = _helper.InIntervalValue(_a[3]);
			return _coefficients;
		}
	}
	/// <summary>
	/// Degree-five shape a0²(x - l)(x - r - a1²)(x - r - a2²) with a double root at
	/// InIntervalValue(a3); the two right-side factors are both ≤ 0 on the interval, so their
	/// product and the whole value are nonnegative.
	/// </summary>
	internal sealed class Degree5FormFunction6 : FormFunctionBase
	{
		private const uint PARAMETERSCOUNT = 4u;

		private readonly FormFunctionHelper _helper;

		private double[] _coefficients = new double[6];

		public Degree5FormFunction6(Interval approximationInterval)
			: base(approximationInterval, PARAMETERSCOUNT, new double[4] { 1.0, 0.1, 0.1, 1.0 })
		{
			_helper = new FormFunctionHelper(approximationInterval);
		}

		public override double CalculateValue(double x)
		{
			return _a[0] * _a[0] * (x - _leftBound) * (x - _rightBound - _a[1] * _a[1]) * (x - _rightBound - _a[2] * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
		}

		public override double[] CalculateDerivatives(double x)
		{
			_derivatives[0] = 2.0 * _a[0] * (x - _leftBound) * (x - _rightBound - _a[1] * _a[1]) * (x - _rightBound - _a[2] * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
			_derivatives[1] = _a[0] * _a[0] * (x - _leftBound) * (-2.0 * _a[1]) * (x - _rightBound - _a[2] * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
			_derivatives[2] = _a[0] * _a[0] * (x - _leftBound) * (x - _rightBound - _a[1] * _a[1]) * (-2.0 * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
			_derivatives[3] = _a[0] * _a[0] * (x - _leftBound) * (x - _rightBound - _a[1] * _a[1]) * (x - _rightBound - _a[2] * _a[2]) * (x - _helper.InIntervalValue(_a[3])) * -2.0 * _helper.InIntervalDerivative(_a[3]);
			return _derivatives;
		}

		protected override double[] calculateCoefficients()
		{
			_coefficients[0] = _a[0] * _a[0];
			_coefficients[1] = _leftBound;
			// r + a1² and r + a2² are the roots of the two right-side factors; with r = 1 and a1 =
			// a2 = 0.1 both equal 1.01.
			_coefficients[2] = _rightBound + _a[1] * _a[1];
			_coefficients[3] = _rightBound + _a[2] * _a[2];
			_coefficients[4] = _helper.InIntervalValue(_a[3]);
			_coefficients[5] = _helper.InIntervalValue(_a[3]);
			return _coefficients;
		}
	}
}
