using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using Mapack;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation
{
    /// <summary>
    /// Represents approximation.
    /// </summary>
    public abstract class BaseApproximation : IApproximation
    {
        /// <summary>
        /// Basis of function space.
        /// </summary>
        private readonly IFunctionBasis _basis;

        /// <summary>
        /// Interval to normalize arguments on.
        /// </summary>
        private Interval _normalizationInterval;

        /// <summary>
        /// Degree of approximating polynomial.
        /// </summary>
        private uint _degree;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseApproximation"/> class.
        /// </summary>
        /// <param name="degree">Degree of approximating polynomial.</param>
        /// <param name="basis">Basis of function space.</param>
        /// <param name="normalizationInterval">Interval to normalize arguments on.</param>
        internal BaseApproximation(uint degree, IFunctionBasis basis, Interval normalizationInterval)
        {
            _degree = degree;
            _basis = basis;
            _normalizationInterval = normalizationInterval;
        }

        /// <summary>
        /// Creates function for specified normalizer and coefficients.
        /// </summary>
        /// <param name="normalizer">Normalizer.</param>
        /// <param name="coefs">Coefficients of the linear combination of basis vectors.</param>
        /// <returns>Created function.</returns>
        internal abstract IApproximationFunction CreateFunction(Normalizer normalizer, double[] coefs);

        #region IApproximation Members

        /// <summary>
        /// Gets or sets degree of approximating polynomial.
        /// </summary>
        public uint Degree
        {
            get
            {
                return _degree;
            }

            set
            {
                _degree = value;
            }
        }

        /// <summary>
        /// Gets interval to normalize arguments on.
        /// </summary>
        /// <exception cref="ArgumentNullException">Attempt to set null instance.</exception>
        protected Interval NormalizationInterval
        {
            get
            {
                return _normalizationInterval;
            }

            set
            {
                QUAREVIAUtils.VerifyArgumentNotNull(value, "value");
                _normalizationInterval = value;
            }
        }

        /// <summary>
        /// Builds polynomial approximating the specified data.
        /// </summary>
        /// <param name="x">Argument values.</param>
        /// <param name="y">Values to approximate.</param>
        /// <param name="w"> Weights of approximation nodes.</param>
        /// <returns>Polynomial approximating the specified data.</returns>
        /// <exception cref="ArgumentNullException">Any of the specified arrays is null.</exception>
        /// <exception cref="ArgumentException">The specified arrays have different length.</exception>
        public virtual IApproximationFunction Perform(double[] x, double[] y, double[] w)
        {
            ApproximationHelper.VerifyApproximatingData(x, y, w);

            double xMin, xMax;
            // This call needs a nonempty x; VerifyApproximatingData guarantees at least one
            // element.
            findBoundsOfInterval(x, out xMin, out xMax);

            Normalizer normalizer;

            // Avoiding the same points
            if (xMin == xMax)
            {
                double scale = 1.0;
                double shift = xMin - NormalizationInterval.LeftBound;
                normalizer = new Normalizer(scale, shift);
            }
            else
            {
                normalizer = new Normalizer(new Interval(xMin, xMax), NormalizationInterval);
            }

            double[] normalizedX = normalizer.Perform(x);
            // The fit is done in normalized coordinates, and the function created later applies
            // the same normalizer to each argument.
            double[] coefs = Fitting.Perform(_basis, normalizedX, y, w, _degree, new LeastSquares());

            if (!ApproximationHelper.VerifyArrayForCorrectValue(coefs))
            {
                throw new ArithmeticException("Approximating function can't be calculated.");
            }

            // The degree of the result is taken from the fitted coefficient count, not from
            // _degree directly.
            return CreateFunction(normalizer, coefs);
        }
        #endregion

        #region help functions

        /// <summary>
        /// Finds bounds of the interval in the specified array.
        /// </summary>
        /// <param name="x">Array to find bounds of interval in.</param>
        /// <param name="leftBound">Minimum value in the given array.</param>
        /// <param name="rightBound">Maximum value in the given array.</param>
        private static void findBoundsOfInterval(double[] x, out double leftBound, out double rightBound)
        {
            double resLeftBounds = x[0];
            double resRightBounds = x[0];
            for (int i = 1; i < x.Length; i++)
            {
                if (resLeftBounds > x[i])
                {
                    resLeftBounds = x[i];
                }

                if (resRightBounds < x[i])
                {
                    resRightBounds = x[i];
                }
            }

            leftBound = resLeftBounds;
            rightBound = resRightBounds;
        }
        #endregion
    }
}
