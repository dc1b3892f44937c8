/*
 * Fits 1/y instead of y. Perform replaces every y with its reciprocal and passes the data to
 * BaseApproximation with a HyperbolicBasis. The resulting coefficients are wrapped in a
 * ReciprocalApproximationFunction. Nodes with y exactly zero are rejected with an
 * ArithmeticException. A custom normalization interval must not contain 0; the default interval is
 * [10, 11].
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.Hyperbolic;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;
using Interval = QUAREVIA.Framework.Math.NumericalMethodsContract.Interval;


namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.Reciprocal
{
    /// <summary>
    /// Approximation of function by reciprocal to the polynomial function.
    /// Approximation shall be able to calculate function value for x at [<see cref="NormalizationInterval.LeftBound"/>; <see cref="NormalizationInterval.RightBound"/>]
    /// interval.
    /// Function for approximation can't have zero values.
    /// Attention!!! If you get approximation results for function close to 0
    /// you can get big non-fitting error.
    /// </summary>
    public sealed class ReciprocalApproximation : BaseApproximation
    {
        private static readonly HyperbolicBasis _basis = new HyperbolicBasis();
        private static readonly Interval _defaultNormalizationInterval = new Interval(10, 11);

        public ReciprocalApproximation(uint degree)
            : base(degree, _basis, _defaultNormalizationInterval)
        {
        }

        /// <summary>
        /// The base constructor gets the default interval first. The supplied interval replaces it
        /// only after verification, so an interval containing 0 throws before it is assigned.
        /// </summary>
        public ReciprocalApproximation(uint degree, Interval normalizationInterval)
            : base(degree, _basis, _defaultNormalizationInterval)
        {
            verifyNormalizationInterval(normalizationInterval);
            NormalizationInterval = normalizationInterval;
        }

        /// <summary>
        /// Only y is transformed; x and w go through unchanged. For example, y {2, 0.5} becomes
        /// {0.5, 2}.
        /// </summary>
        public override IApproximationFunction Perform(double[] x, double[] y, double[] w)
        {
            return base.Perform(x, convertYArray(y), w);
        }

        internal override IApproximationFunction CreateFunction(Normalizer normalizer, double[] coefs)
        {
            return new ReciprocalApproximationFunction(normalizer, coefs);
        }

        private static void verifyNormalizationInterval(Interval normalizationInterval)
        {
            // Whether a bound equal to 0 counts as contained is decided by Interval.Contains.
            if (normalizationInterval.Contains(0))
            {
                throw new System.ArgumentException("Normalizing interval shall not contain 0.");
            }
        }

        private static void verifyNodesWithZeroY(double[] y)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(y, "y");
            for (int i = 0; i < y.Length; ++i)
            {
                // The test is for exactly zero, so a tiny nonzero y passes and yields a huge
                // reciprocal (1e-12 becomes 1e12). This is the large error the class summary warns
                // about.
                if (y[i] == 0)
                {
                    throw new System.ArithmeticException("Set of approximation nodes have node with zero y-coordinate.");
                }
            }
        }

        private static double[] convertYArray(double[] yArray)
        {
            verifyNodesWithZeroY(yArray);
            // A new array is filled, so the caller's y array is left unchanged.
            double[] newYArray = new double[yArray.Length];
            for (int i = 0; i < yArray.Length; ++i)
            {
                newYArray[i] = 1 / yArray[i];
            }
            return newYArray;
        }


    }
}
