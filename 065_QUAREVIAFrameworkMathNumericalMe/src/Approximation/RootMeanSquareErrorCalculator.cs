/*
 * Computes the weighted root-mean-square error over nodes with nonzero weight: sqrt(Σ((y −
 * f(x))·w)² / count). For example, two nodes with weight 1 and residuals 3 and 4 give sqrt((9 +
 * 16) / 2) ≈ 3.54.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;
using System;


namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation
{
    internal sealed class RootMeanSquareErrorCalculator : IApproximationErrorCalculator
    {
        public double Calculate(IApproximationFunction approximationFunction, double[] x, double[] y, double[] w)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(approximationFunction, "approximationFunction");
            ApproximationHelper.VerifyApproximatingData(x, y, w);
            // The count is a double so the final division is done in floating point.
            double numberOfNodes = 0;
            double sumOfErrorSquares = 0;
            for (int nodeIdx = 0; nodeIdx < y.Length; ++nodeIdx)
            {
                // Zero-weight nodes are left out of both the sum and the count, matching how the
                // fit itself drops them.
                if (w[nodeIdx] != 0)
                {
                    ++numberOfNodes;
                    double distance = (y[nodeIdx] - approximationFunction.CalculateValue(x[nodeIdx])) * w[nodeIdx];
                    sumOfErrorSquares += distance * distance;
                }
            }

            return System.Math.Sqrt(sumOfErrorSquares / numberOfNodes);
        }

    }
}
