using System;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation
{
    /// <summary>
    /// Builds and solves the weighted least-squares system for a linear combination of basis
    /// functions, with one row per node of non-zero weight.
    /// </summary>
    internal static class Fitting
    {
        public static double[] Perform(IFunctionBasis basis, double[] x, double[] y, double[] w,
                                       uint degreeOfFunction, IRegression regression)
        {
            ApproximationHelper.VerifyApproximatingData(x, y, w);
            uint rows = ApproximationHelper.GetNumberOfPositiveWeights(w);
            // The degree is capped by the number of distinct weighted nodes, so the system never
            // has more unknowns than distinct equations. For example, three distinct x values with
            // degree 5 requested give degree 2.
            uint correctDegree = CalculateCorrectDegree(x, w, degreeOfFunction);
            // Zero-weight nodes get no row, so the row count here must match the rows that
            // prepareRegressionCoefficients fills in.
            double[][] matrixF = new double[rows][];
            double[] F = new double[rows];
            prepareRegressionCoefficients(basis, x, y, w, correctDegree, matrixF, F);
            return regression.Calculate(matrixF, F);
        }


        /// <summary>
        /// Row i holds w*basis(x) and entry i of the right side holds w*y, so solving the system
        /// minimises the sum of (w*(y - f(x)))^2.
        /// </summary>
        private static void
        prepareRegressionCoefficients(IFunctionBasis basis, double[] x, double[] y, double[] w,
                                      uint degreeOfFunction, double[][] rightHandSide, double[] leftHandSide)
        {
            int rightHandSideCurrentRow = 0;
            for (int nodeIdx = 0; nodeIdx < x.Length; ++nodeIdx)
            {
                // Skipping zero weights must use the same test as GetNumberOfPositiveWeights, or
                // rows would be left null or would overflow the array.
                if (w[nodeIdx] != 0)
                {
                    // Filling values of basis functions in rhs matrix and w*y at lhs.
                    rightHandSide[rightHandSideCurrentRow] = basis.FillValue(x[nodeIdx], degreeOfFunction + 1);
                    leftHandSide[rightHandSideCurrentRow] = y[nodeIdx] * w[nodeIdx];
                    for (int basisFunctionIdx = 0;
                            basisFunctionIdx < rightHandSide[rightHandSideCurrentRow].Length;
                            ++basisFunctionIdx)
                    {
                        // We perform multiplying by weight for each row of rhs matrix.
                        rightHandSide[rightHandSideCurrentRow][basisFunctionIdx] *= w[nodeIdx];
                    }
                    ++rightHandSideCurrentRow;
                }
            }
        }

        /// <summary>
        /// We calculate correct degree of approximation resulting function.
        /// If actual number of approximation nodes is less than 
        /// requested degree of function plus 1, we return degree of 
        /// function as number of approximation nodes minus 1.
        /// Otherwise we return requested degree as correct.
        /// </summary>
        internal static uint CalculateCorrectDegree(double[] xCoordinates, double[] weights, uint requestedDegree)
        {
            // Equal x values, as judged by the comparer, collapse into one key, so repeated nodes
            // count once toward the degree.
            DoubleComparer comparer = new DoubleComparer();
            SortedList<double, double> approximationNodes =
                new SortedList<double, double>((int)requestedDegree + 1, comparer);

            for (int nodeIdx = 0; nodeIdx < xCoordinates.Length; ++nodeIdx)
            {
                if (weights[nodeIdx] != 0)
                {
                    approximationNodes[xCoordinates[nodeIdx]] = weights[nodeIdx];
                    // Returns early once enough distinct nodes are found, so the rest of the input
                    // is not scanned.
                    if (approximationNodes.Count >= requestedDegree + 1)
                    {
                        return requestedDegree;
                    }
                }
            }
            // With no weighted nodes, Count is 0 and the unsigned subtraction wraps round to
            // uint.MaxValue.
            return (uint)approximationNodes.Count - 1;
        }

    }// class Fitting
}// namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation
