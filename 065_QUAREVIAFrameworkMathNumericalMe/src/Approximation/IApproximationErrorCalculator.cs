/*
 * Scores an approximation function against sample points x, values y and weights w.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation
{
    internal interface IApproximationErrorCalculator
    {
        double Calculate(IApproximationFunction approximationFunction, double[] x, double[] y, double[] w);
    }
}
