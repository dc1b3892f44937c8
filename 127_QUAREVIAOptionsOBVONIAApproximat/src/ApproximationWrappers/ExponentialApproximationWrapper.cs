/*
 * Adapts ExponentialApproximation to the COM fitting interfaces. FittingMethodAdapter turns client
 * calls into Perform, CalcValue and CalcDerivative on the object returned by Approximation. This
 * class only supplies that object, its names, its type mask and its coefficient count.
 * Construction sets degree 2 and adds one "Degree" parameter after the base constructor has
 * created the list, and later changes to parameter 0 flow back into the approximation's Degree.
 */
using System;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.Exponential;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;
using QUAREVIA.Options.OBVONIA.Approximation.QUAREVIAFittingInterfaces;

namespace QUAREVIA.Options.OBVONIA.Approximation.ApproximationWrappers
{
	/// <summary>
	/// Naming conversion:
	/// ExponentialApproximationWrapper - wrapper class for Exponential approximation method
	/// </summary>
	[ComVisible(true),
	 Guid("B2DBCC8A-D065-4f2f-9701-B85287DE4317"),
	 ClassInterface(ClassInterfaceType.None),
	 ComDefaultInterface(typeof(ICQGFittingMethod))]
	public sealed class ExponentialApproximationWrapper : FittingMethodAdapter
	{
		private const uint DEFAULT_DEGREE = 2;

		private ExponentialApproximation _approximation;

		public ExponentialApproximationWrapper()
			: base(new ExponentialApproximationFunction(Normalizer.DEFAULT, new double[0]))
		{
			_approximation = new ExponentialApproximation(DEFAULT_DEGREE);
			this.Parameters.Add(new Parameter("Degree", Constants.FT_DEFAULT_MIN_DEGREE, Constants.FT_DEFAULT_MAX_DEGREE, _approximation.Degree));
		}

		protected internal override IApproximation Approximation
		{
			get { return _approximation; }
		}

		/// <summary>
		/// ConvertApprCoefs rejects stored coefficients tagged with any other version number.
		/// </summary>
		protected internal override int Version
		{
			get {return 1; }
		}

		protected internal override string MethodShortName
		{
			get { return "Exponential"; }
		}

		protected internal override string MethodLongName
		{
			get {return "Exponential Fitting Method"; }
		}

		protected internal override uint TypeMask
		{
			// The flags combine to 0x2 | 0x4 | 0x8 = 0xE.
			get {return (uint) (Constants.FittingMethodType.FMT_GENERAL | Constants.FittingMethodType.FMT_VOL_CURVE | Constants.FittingMethodType.FMT_OPT_GRAPH); }
		}

		protected internal override int GetCoefsQuantity(int points)
		{
			return (int) _approximation.Degree + 1;
		}
	}
}
