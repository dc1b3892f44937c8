using System;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.Chebyshev
{
    /// <summary>
    /// Provides polynom approximation with Chebyshev coefficients
    /// </summary>
    /// <seealso cref="BaseApproximation"/>
    /// <seealso cref="IApproximation"/>
    public sealed class ChebyshevApproximation : BaseApproximation
    {
        #region Static
        private static readonly ChebyshevBasis _basis = new ChebyshevBasis();
        /// <summary>
        /// The Chebyshev recurrence is only bounded on [-1, 1], so the data is normalized onto that
        /// interval.
        /// </summary>
        private static readonly Interval _normalizationInterval = new Interval(-1, 1);
        #endregion

        /// <summary> 
        /// Initializes a new instance of ChebyshevApproximation class 
        /// with the specified degree of the approximation polynom 
        /// </summary>
        /// <param name="degree">Degree of the polynom - an upper bound on the sum of monomials powers </param>
        public ChebyshevApproximation(uint degree) : base(degree, _basis, _normalizationInterval)
        {
        }

        #region Overrides of BaseApproximation

        /// <summary>
        /// Creates instance of the ApproximationFunction
        /// </summary>
        /// <param name="normalizer">Used normalizer. If approximation data is probably normalized - pass null</param>
        /// <param name="coefs">Approximation function coefficients</param>
        internal override IApproximationFunction CreateFunction(Normalizer normalizer, double[] coefs)
        {
            return new ChebyshevApproximationFunction(normalizer, coefs);
        }
        #endregion
    }
}
