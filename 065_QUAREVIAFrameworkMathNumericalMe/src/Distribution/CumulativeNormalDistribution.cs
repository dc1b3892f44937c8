/*
 * Gives access to two standard normal cumulative distribution evaluators through the shared
 * instances PRECISION07 and PRECISION15. The constructor is private, so callers use these two
 * instances. Calculate forwards to the wrapped IFunction1D.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Distribution
{
	public sealed class CumulativeNormalDistribution
	{
		public static readonly CumulativeNormalDistribution PRECISION07 = new CumulativeNormalDistribution(new CumulativeNormalDistributionWithPrecision07(), 1E-07);

		public static readonly CumulativeNormalDistribution PRECISION15 = new CumulativeNormalDistribution(new CumulativeNormalDistributionWithPrecision15(), 1E-15);

		private readonly IFunction1D _cndImplementation;

		/// <summary>
		/// This value is only reported through Precision; Calculate never consults it.
		/// </summary>
		private readonly double _precision;

		public double Precision => _precision;

		private CumulativeNormalDistribution(IFunction1D cndImplementation, double accuracy)
		{
			_cndImplementation = cndImplementation;
			_precision = accuracy;
		}

		public double Calculate(double x)
		{
			return _cndImplementation.CalculateValue(x);
		}
	}
}
