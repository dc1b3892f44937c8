using System;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.Exponential
{
    /// <summary>
    /// Provides an exponential polynom approximation
    /// </summary>
    /// <seealso cref="BaseApproximation"/>
    /// <seealso cref="IApproximation"/>
    public sealed class ExponentialApproximation : BaseApproximation
    {
        #region Static
        private static readonly ExponentialBasis _basis = new ExponentialBasis();
        /// <summary>
        /// Normalizing to [10, 11] keeps e^(i·x) bounded. The higher basis terms grow as e^(11i).
        /// </summary>
        private static readonly Interval _defaultNormalizationInterval = new Interval(10, 11);
        #endregion

        /// <summary>
        /// Initializes a new instance of ExponentialApproximation class with the specified degree.
        /// </summary>
        /// <param name="degree">
        /// Degree of the approximation polynom. 
        /// This value is an upper bound on the sum of the function arguments powers.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">Approximation degree must be greater than 0</exception>
        public ExponentialApproximation(uint degree) : base(degree, _basis, _defaultNormalizationInterval)
        { }

        /// <summary>
        /// Initializes a new instance of ExponentialApproximation class with the specified degree
        /// and normalization interval.
        /// </summary>
        /// <param name="degree">
        /// Degree of the approximation polynom. 
        /// This value is an upper bound on the sum of the function arguments powers.
        /// </param>
        /// <param name="normalizationInterval">The normalizing interval.</param>
        /// <exception cref="ArgumentOutOfRangeException">Approximation degree must be greater than 0</exception>
        public ExponentialApproximation(uint degree, Interval normalizationInterval) :
            base(degree, _basis, normalizationInterval)
        { }

        #region Override of the BaseApproximation
        internal override IApproximationFunction CreateFunction(Normalizer normalizer, double[] coefs)
        {
            return new ExponentialApproximationFunction(normalizer, coefs);
        }
        #endregion
    }
}
