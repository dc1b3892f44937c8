using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;


namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.Polynomial
{
    /// <summary>
    /// Approximation of function by polynomial.
    /// It is possible to calculate function value for x at [-1; 1] interval.
    /// It is done due to normalization.
    /// </summary>
    public sealed class PolynomialApproximation : BaseApproximation
    {

        /// <summary>
        /// The data are normalized to [-1;1], which keeps powers of x bounded in the least-squares
        /// system.
        /// </summary>
        public PolynomialApproximation(uint degree)
            : base(degree, _basis, _normalizationInterval)
        {
        }

        internal override IApproximationFunction CreateFunction(Normalizer normalizer, double[] coefs)
        {
            return new PolynomialApproximationFunction(normalizer, coefs);
        }

        private static readonly PolynomialBasis _basis = new PolynomialBasis();
        private static readonly Interval _normalizationInterval = new Interval(-1, 1);
    }
}
