using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation
{
    /// <summary>
    /// The class provides helper methods to be used in the approximations and approximation functions.
    /// </summary>
    internal static class ApproximationHelper
    {
        /// <summary>
        /// Verifies data to be used in the approximation and throws if it's wrong.
        /// </summary>
        /// <param name="x">Argument values.</param>
        /// <param name="y">Values to approximate.</param>
        /// <param name="w"> Weights of approximation nodes.</param>
        /// <exception cref="ArgumentNullException">Any of the specified arrays is null.</exception>
        /// <exception cref="ArgumentException">The specified arrays have different length.</exception>
        public static void VerifyApproximatingData(double[] x, double[] y, double[] w)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(x, "x");
            QUAREVIAUtils.VerifyArgumentNotNull(y, "y");
            QUAREVIAUtils.VerifyArgumentNotNull(w, "w");
            // Empty arrays pass the length check but then fail the positive-weight check below.
            QUAREVIAUtils.VerifyArgument(x.Length == y.Length && x.Length == w.Length && y.Length == w.Length,
                "Vectors x, y, w shall have the same length.");
                
            // At least one positive weight is required; otherwise the weighted fit has no data to
            // work with.
            QUAREVIAUtils.VerifyArgument(containPositiveWeights(w), "Number of approximation nodes with positive weights shall be greater than 0.");
            // Negative weights are checked after the positive-weight test, so an array that mixes
            // both kinds fails here.
            foreach (double t in w)
            {
                if (t < 0)
                {
                    throw new ArgumentException("Weights of approximation nodes shall be nonnegative.");
                }
            }
        }

        /// <summary>
        /// Calculates number of the approximation nodes with positive weights.
        /// </summary>
        /// <param name="weights">Vector of approximation nodes weight.</param>
        /// <returns>Number of the approximation nodes with positive weights.</returns>
        public static uint GetNumberOfPositiveWeights(double[] weights)
        {
            uint result = 0;
            for (int i = 0; i < weights.Length; i++)
            {
                if (weights[i] > 0)
                {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// Verifies array for correct values in the array elements.
        /// </summary>
        /// <param name="x">Array of values to check.</param>
        /// <returns>True if array contain appropriate values only, otherwise false.</returns>
        public static bool VerifyArrayForCorrectValue(double[] x)
        {
            for (int i = 0; i < x.Length; i++)
            {
                // Used to reject a fit whose coefficients came out NaN or infinite, for example
                // from a singular system.
                if (double.IsInfinity(x[i]) || double.IsNaN(x[i]))
                    return false;
            }
            return true;
        }

        #region help functions

        /// <summary>
        /// Checks whether vector <paramref name="w"/>definitely contan any positive values.
        /// </summary>
        /// <param name="w">Vector to check.</param>
        /// <returns>True if <paramref name="w"/> contain at least one positive value; otherwise false.</returns>
        private static bool containPositiveWeights(double[] w)
        {
            for (int i = 0; i < w.Length; i++)
            {
                if (w[i] > 0)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
