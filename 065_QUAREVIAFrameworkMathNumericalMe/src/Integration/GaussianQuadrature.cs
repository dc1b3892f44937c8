/*
 * Integrates a delegate over [lowerBound, upperBound] as a weighted sum of samples at precomputed
 * nodes, which are mapped affinely from the reference interval onto the bounds. The injected
 * calculator supplies the nodes, and they are recomputed each time NumberOfNodes is set, including
 * once in the constructor.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Integration;

namespace QUAREVIA.Framework.Math.NumericalMethods.Integration
{
	internal class GaussianQuadrature : IIntegrator
	{
		private GaussianQuadratureNode[] _quadratureNodes;

		private readonly IQuadratureNodeCalculator _nodeCalculator;

		public uint NumberOfNodes
		{
			get
			{
				return (uint)_quadratureNodes.Length;
			}
			set
			{
				QUAREVIAUtils.VerifyArgument(value != 0, "NumberOfNodes should be greater than zero.");
				_quadratureNodes = _nodeCalculator.Calculate(value);
			}
		}

		internal GaussianQuadrature(IQuadratureNodeCalculator nodeCalculator, uint numberOfNodes)
		{
			_nodeCalculator = nodeCalculator;
			NumberOfNodes = numberOfNodes;
		}

		public double Integrate(FunctionMethod1D integrand, double lowerBound, double upperBound)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(integrand, "integrand");
			QUAREVIAUtils.VerifyArgument(upperBound > lowerBound, "upperBound should be greater than lowerBound.");
			double center = (upperBound + lowerBound) * 0.5;
			double halfWidth = (upperBound - lowerBound) * 0.5;
			double sum = 0.0;
			// The node array is read once, so the sum uses a single array even if NumberOfNodes is
			// reassigned meanwhile.
			GaussianQuadratureNode[] quadratureNodes = _quadratureNodes;
			foreach (GaussianQuadratureNode gaussianQuadratureNode in quadratureNodes)
			{
				sum += gaussianQuadratureNode.W * integrand(halfWidth * gaussianQuadratureNode.X + center);
			}
			// With one Legendre node (x = 0, w = 2) on [0, 4]: center 2, halfWidth 2, result
			// 2·f(2)·2 = 4·f(2), which is the midpoint rule.
			return sum * halfWidth;
		}
	}
}
