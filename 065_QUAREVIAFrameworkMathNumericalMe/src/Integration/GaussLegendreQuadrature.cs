/*
 * Gaussian quadrature whose nodes are roots of Legendre polynomials, computed by one calculator
 * shared across all instances.
 */
namespace QUAREVIA.Framework.Math.NumericalMethods.Integration
{
	internal sealed class GaussLegendreQuadrature : GaussianQuadrature
	{
		private static readonly LegendreNodeCalculator _nodeCalculator = new LegendreNodeCalculator();

		public GaussLegendreQuadrature(uint numberOfNodes)
			: base(_nodeCalculator, numberOfNodes)
		{
		}
	}
}
