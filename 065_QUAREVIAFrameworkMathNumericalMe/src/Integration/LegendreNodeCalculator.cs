/*
 * Computes Gauss–Legendre nodes and weights for a given count by solving P_n(x) = 0 with a shared
 * Newton solver from a cosine initial guess. Each weight is then derived from P_n′ at the root.
 * Only halfCount roots are solved, from guesses on the non-negative side, and each one is stored
 * with its mirror image.
 */
using QUAREVIA.Framework.Math.NumericalMethods.Equation;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using System;
using static System.Math;

namespace QUAREVIA.Framework.Math.NumericalMethods.Integration
{
	internal sealed class LegendreNodeCalculator : IQuadratureNodeCalculator
	{
		private static readonly NewtonSolver _solver = new NewtonSolver(ACCURACY, MAX_ITERATIONS);

		private const double ACCURACY = 3E-14;

		private const uint MAX_ITERATIONS = 100u;

		public GaussianQuadratureNode[] Calculate(uint numberOfNodes)
		{
			// (n + 1) / 2 includes the middle root for odd n; for n = 3, halfCount = 2.
			uint halfCount = (numberOfNodes + 1) / 2;
			GaussianQuadratureNode[] nodes = new GaussianQuadratureNode[numberOfNodes];
			LegendrePolynomial target = new LegendrePolynomial(numberOfNodes);
			for (uint nodeIndex = 1u; nodeIndex <= halfCount; nodeIndex++)
			{
				// The guess decreases as nodeIndex grows, starting just below 1 for nodeIndex 1;
				// for n = 3 and nodeIndex 2 it is cos(π/2) = 0.
				double initialApproximation = Cos(PI * (nodeIndex - 0.25) / (numberOfNodes + 0.5));
				NumericalMethodsContract.Equation.EquationSolvingResult equationSolvingResult = _solver.Solve(target, initialApproximation);
				if (!equationSolvingResult.IsAccuracyReached)
				{
					throw new ArithmeticException(string.Format("Failed to find {0}-th node abscissa ", nodeIndex));
				}
				double derivative = target.CalculateDerivative(equationSolvingResult.Root);
				// The weight is 2 / ((1 − x²)·P_n′(x)²).
				double weight = 2.0 / ((1.0 - equationSolvingResult.Root * equationSolvingResult.Root) * derivative * derivative);
				nodes[nodeIndex - 1] = new GaussianQuadratureNode(-equationSolvingResult.Root, weight);
				// For odd n the last pass writes the middle slot twice; for n = 3, nodeIndex 2
				// fills index 1 both times, with the positive root last.
				nodes[numberOfNodes - nodeIndex] = new GaussianQuadratureNode(equationSolvingResult.Root, weight);
			}
			return nodes;
		}
	}
}
