using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation
{
    /// <summary>
    /// Represents approximation error calculated with a degree-receptive error function.
    /// </summary>
    /// <remarks>
    /// <p>
    /// Degree-receptive performance measure (error function).
    /// sqrt(R(p, a) / (n - d)),
    /// where R(p(x), y) - R-estimate,
    /// d is degree of the target approximation polynomial,
    /// n is number of the nodes with positive weights
    /// </p>
    /// <p>See: E. Ya. Remez, Vychislitelnye metody
    /// chebyshevskogo priblizheniya. Naukova dumka, Kiev, 1969. (In Russian)
    /// </p>
    /// <p>
    /// R-estimate is sum of (w[i] * (p(x[i]) - y[i]))^2
    /// </p>
    /// <p>
    /// For a definition, see: W.H. Press, B.P. Flannery, S.A.
    /// Teukolsky, W.T. Vetterling, Numerical Recipes in C, Second Edition,
    /// Cambridge University Press, Cambridge, MA, 1992. (Or later edition)
    /// </p>
    /// </remarks>
    internal sealed class DegreeReceptiveErrorCalculator : IApproximationErrorCalculator
    {
        //Implementation of IApproximationErrorCalculator Members

        /// <summary>
        /// Calculates error of approximation at the specified points.
        /// </summary>
        /// <param name="approximationFunction">Approximation function to calculate error of.</param>
        /// <param name="x">Argument values.</param>
        /// <param name="y">Values to approximate.</param>
        /// <param name="w"> Weights of approximation nodes.</param>
        /// <returns>Value of error function.</returns>
        public double Calculate(IApproximationFunction approximationFunction, double[] x, double[] y, double[] w)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(approximationFunction, "approximationFunction");
            ApproximationHelper.VerifyApproximatingData(x, y, w);
            
            // Nodes with zero weight add nothing to the sum and are not counted.
            double nodesWithPositiveWeights = ApproximationHelper.GetNumberOfPositiveWeights(w);

            // A count greater than Degree keeps the divisor n - d positive. For example, 5 nodes
            // and degree 2 give a divisor of 3.
            QUAREVIAUtils.VerifyArgument(nodesWithPositiveWeights > approximationFunction.Degree,
                string.Format("Number of nodes with positive weights shall be greater than approximation function degree."));

            double derTemp = 0;
            for (int j = 0; j < y.Length; j++)
            {
                // The weight multiplies the residual before squaring, so it enters as w squared.
                double temp = (y[j] - approximationFunction.CalculateValue(x[j])) * w[j];
                derTemp += temp * temp;
            }
            return System.Math.Sqrt(derTemp / (nodesWithPositiveWeights - approximationFunction.Degree));
        }
    }
}
