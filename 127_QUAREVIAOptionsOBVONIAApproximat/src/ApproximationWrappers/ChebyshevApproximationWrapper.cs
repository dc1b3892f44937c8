/*
 * Exposes ChebyshevApproximation as a COM fitting method and leaves marshalling, fitting and the
 * coefficient layout to FittingMethodAdapter. The base constructor runs first and creates the
 * Parameters list. This constructor then builds the approximation at degree 2 and registers
 * "Degree", which the adapter copies into Approximation.Degree whenever a client sets parameter 0.
 * The coefficient count depends only on the current degree, and the adapter appends two
 * shift/scale slots, so degree 2 gives 3 + 2 = 5 values.
 */
using System;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.Chebyshev;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;
using QUAREVIA.Options.OBVONIA.Approximation.QUAREVIAFittingInterfaces;

namespace QUAREVIA.Options.OBVONIA.Approximation.ApproximationWrappers
{
	/// <summary>
	/// Naming conversion:
	/// ChebyshevApproximationWrapper - wrapper class for Chebyshev approximation method
	/// </summary>
	[ComVisible(true),
	 Guid("9934340A-7C90-4351-AD16-1C85D17F1815"),
	 ClassInterface(ClassInterfaceType.None),
	 ComDefaultInterface(typeof(ICQGFittingMethod))]
	public sealed class ChebyshevApproximationWrapper : FittingMethodAdapter
	{
		private const uint DEFAULT_DEGREE = 2;

		private ChebyshevApproximation _approximation;

		public ChebyshevApproximationWrapper() 
			: base(new ChebyshevApproximationFunction(Normalizer.DEFAULT, new double[0]))
		{
			_approximation = new ChebyshevApproximation(DEFAULT_DEGREE);
			// This must stay at index 0, because that is the only index SetParmValue forwards to
			// Degree; clients may choose values from 0 through 12.
			this.Parameters.Add(new Parameter("Degree", Constants.FT_DEFAULT_MIN_DEGREE, Constants.FT_DEFAULT_MAX_DEGREE, _approximation.Degree));
		}

		protected internal override IApproximation Approximation
		{
			get { return _approximation; }
		}

		protected internal override int Version
		{
			get {return 1;}
		}

		protected internal override string MethodShortName
		{
			get {return "Chebyshev";}
		}

		protected internal override string MethodLongName
		{
			get {return "Chebyshev Fitting Method";}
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
