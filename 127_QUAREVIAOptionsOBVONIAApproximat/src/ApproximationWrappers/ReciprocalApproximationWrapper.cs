/*
 * Wraps ReciprocalApproximation so that FittingMethodAdapter can serve it through the COM fitting
 * interfaces. The adapter asks this class for the approximation, version 1, the short and long
 * names and the type mask. It also calls GetCoefsQuantity to size every coefficient block it
 * returns. The object is built at degree 2, and its "Degree" parameter, the first and only one, is
 * how clients change that degree later.
 */
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.Reciprocal;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;
using QUAREVIA.Options.OBVONIA.Approximation.QUAREVIAFittingInterfaces;

namespace QUAREVIA.Options.OBVONIA.Approximation.ApproximationWrappers
{
	/// <summary>
	/// Naming conversion:
	/// ReciprocalApproximationWrapper - wrapper class for Reciprocal approximation method
	/// </summary>
	[ComVisible(true),
	 Guid("AE2E6CD3-2EE2-48b7-B94D-E22B7809E728"),
	 ClassInterface(ClassInterfaceType.None),
	 ComDefaultInterface(typeof(ICQGFittingMethod))]
	public sealed class ReciprocalApproximationWrapper : FittingMethodAdapter
	{
		private const uint DEFAULT_DEGREE = 2;

		private ReciprocalApproximation _approximation;

		/// <summary>
		/// Passes the base an empty function, so CalcValue and CalcDerivative have an object to
		/// load coefficients into before any fit has run.
		/// </summary>
		public ReciprocalApproximationWrapper()
			: base(new ReciprocalApproximationFunction(Normalizer.DEFAULT, new double[0]))
		{
			_approximation = new ReciprocalApproximation(DEFAULT_DEGREE);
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
			get {return "Reciprocal";}
		}

		protected internal override string MethodLongName
		{
			get {return "Reciprocal Fitting Method";}
		}

		protected internal override uint TypeMask
		{
			get {return (uint) (Constants.FittingMethodType.FMT_GENERAL | Constants.FittingMethodType.FMT_VOL_CURVE | Constants.FittingMethodType.FMT_OPT_GRAPH);}
		}

		protected internal override int GetCoefsQuantity(int points)
		{
			return (int) _approximation.Degree + 1;
		}
	}
}
