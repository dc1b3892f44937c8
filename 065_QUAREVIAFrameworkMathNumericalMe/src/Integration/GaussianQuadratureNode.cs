/*
 * Holds one quadrature node: abscissa X in the reference interval and its weight W, both fixed at
 * construction.
 */
namespace QUAREVIA.Framework.Math.NumericalMethods.Integration
{
	internal sealed class GaussianQuadratureNode
	{
		public readonly double X;

		public readonly double W;

		public GaussianQuadratureNode(double x, double w)
		{
			X = x;
			W = w;
		}
	}
}
