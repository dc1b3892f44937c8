/*
 * Adapts NonnegativePolynomialApproximation for COM clients. Unlike the other wrappers, it
 * overrides Perform so that the approximation interval is rebuilt from the x values of every fit
 * before fitting starts. The interval is held on the one approximation object, so each PerformFit
 * call overwrites the interval left by the previous call. The degree starts at 2, and its
 * parameter is capped at 5 instead of the common 12.
 */
using System;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethods;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;
using QUAREVIA.Options.OBVONIA.Approximation.QUAREVIAFittingInterfaces;

namespace QUAREVIA.Options.OBVONIA.Approximation.ApproximationWrappers
{
	/// <summary>
	/// Naming conversion:
	/// NonnegativePolynomialApproximationWrapper - wrapper class for NonnegativePolynomial approximation method
	/// </summary>
	[ComVisible(true),
	 Guid("6F57ED52-7F14-4e13-97F5-C2ED8C6B9FF7"),
	 ClassInterface(ClassInterfaceType.None),
	 ComDefaultInterface(typeof(ICQGFittingMethod))]
	public sealed class NonnegativePolynomialApproximationWrapper : FittingMethodAdapter
	{
		private const uint DEFAULT_DEGREE = 2;

		private readonly NonnegativePolynomialApproximation _approximation;

		public NonnegativePolynomialApproximationWrapper()
			: base(new NonnegativePolynomialApproximationFunction(Normalizer.DEFAULT, new double[0]))
		{
			_approximation = new NonnegativePolynomialApproximation(DEFAULT_DEGREE, new Interval(0, 1));
			Parameters.Add(new Parameter("Degree", Constants.FT_DEFAULT_MIN_DEGREE, 5, _approximation.Degree));
		}

		protected internal override IApproximation Approximation
		{
			get { return _approximation; }
		}

		protected internal override int Version
		{
			get { return 1; }
		}

		protected internal override string MethodShortName
		{
			get { return "Nonnegative"; }
		}

		protected internal override string MethodLongName
		{
			get { return "NonnegativePolynomial Fitting Method"; }
		}

		protected internal override uint TypeMask
		{
			get { return (uint) (Constants.FittingMethodType.FMT_GENERAL | Constants.FittingMethodType.FMT_VOL_CURVE | Constants.FittingMethodType.FMT_OPT_GRAPH); }
		}

		protected internal override int GetCoefsQuantity(int points)
		{
			return (int) _approximation.Degree + 1;
		}

		protected internal override IApproximationFunction Perform(double[] x, double[] y, double[] w)
		{
			// This must run before Perform below, because the fit uses whichever interval is set
			// on the object at that moment.
			_approximation.ApproximationInterval = buildInterval(x);

			return _approximation.Perform(x, y, w);
		}

		private static Interval buildInterval(double[] x)
		{
			if (x.Length == 0)
			{
				// With no points there is nothing to span, so a fixed interval from -5 to 5 is
				// used.
				return new Interval(-5, 5); // default value
			}

			double min = Double.MaxValue;
			double max = Double.MinValue;

			foreach (double val in x)
			{
				if (val < min)
				{
					min = val;
				}

				if (val > max)
				{
					max = val;
				}
			}

			// Equal ends would give a zero-width interval, so the range is widened by 5 on each
			// side. For example, x = {3, 3} gives 3 - 5 to 3 + 5, that is -2 to 8, while x = {1,
			// 4, 2} gives 1 to 4.
			return (DoubleUtility.Compare(min, max) == 0)
				? new Interval(min - 5, min + 5)
				: new Interval(min, max);
		}
	}
}
