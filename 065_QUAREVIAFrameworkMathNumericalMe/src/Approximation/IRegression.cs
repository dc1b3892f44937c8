namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation
{
    internal interface IRegression
    {
        /// <summary>
        /// Calculate Coefficients for the regression function from a set of X, Y values
        /// </summary>
        /// <param name="x">A set of domain values (arguments)</param>
        /// <param name="y">A set of co-domain values (function values)</param>
        double[] Calculate(double[][] x, double[] y);
    }
}
