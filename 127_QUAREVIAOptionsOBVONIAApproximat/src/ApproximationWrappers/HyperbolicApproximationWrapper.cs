/*
 * Adapts HyperbolicApproximation for COM clients by giving FittingMethodAdapter the approximation,
 * its version, names and type mask. The base receives an empty HyperbolicApproximationFunction,
 * which CalcValue and CalcDerivative reload from client coefficients and which PerformFit replaces
 * with each new fit. Degree starts at 2 and is registered as the single parameter, so
 * SetParmValue(0, v) updates it.
 */
using System;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.Hyperbolic;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;
using QUAREVIA.Options.OBVONIA.Approximation.QUAREVIAFittingInterfaces;

namespace QUAREVIA.Options.OBVONIA.Approximation.ApproximationWrappers
{
	/// <summary>
	/// Naming conversion:
	/// HyperbolicApproximationWrapp - wrapper class for Hyperbolic approximation method
	/// </summary>
	[ComVisible(true),
	 Guid("E93FB02B-D097-4b93-8703-AEE6E0F2F1B6"),
	 ClassInterface(ClassInterfaceType.None),
	 ComDefaultInterface(typeof(ICQGFittingMethod))]
	public sealed class HyperbolicApproximationWrapper : FittingMethodAdapter
	{
		private const uint DEFAULT_DEGREE = 2;

		private HyperbolicApproximation _approximation;

		public HyperbolicApproximationWrapper()
			: base(new HyperbolicApproximationFunction(Normalizer.DEFAULT, new double[0]))
		{
			// The field must be set before the next line reads its Degree as the parameter's
			// initial value; swapping the two lines would throw on the null field.
			_approximation = new HyperbolicApproximation(DEFAULT_DEGREE);
			this.Parameters.Add(new Parameter("Degree", Constants.FT_DEFAULT_MIN_DEGREE, Constants.FT_DEFAULT_MAX_DEGREE, _approximation.Degree));
		}

		protected internal override IApproximation Approximation
		{
			get { return _approximation; }
		}

		protected internal override int Version
		{
			get {return 1; }
		}

		protected internal override string MethodShortName
		{
			get { return "Hyperbolic"; }
		}

		protected internal override string MethodLongName
		{
			get {return "Hyperbolic Fitting Method"; }
		}

		protected internal override uint TypeMask
		{
			get {return (uint) (Constants.FittingMethodType.FMT_GENERAL | Constants.FittingMethodType.FMT_VOL_CURVE | Constants.FittingMethodType.FMT_OPT_GRAPH); }
		}

		protected internal override int GetCoefsQuantity(int points)
		{
			// Example: degree 4 gives 5 here, and GetCoefsNo then reports 7.
			return (int) _approximation.Degree + 1;
		}
	}
}
