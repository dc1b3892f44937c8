using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using System;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation
{
    /// <summary>
    /// Maps a value x to x/scale - shift. DEFAULT, with scale 1 and shift 0, is the identity.
    /// </summary>
    internal sealed class Normalizer
    {
        public static readonly Normalizer DEFAULT = new Normalizer(1, 0);

        /// <summary>
        /// Creates an object which performs normalizing of values.
        /// Normalizing can be performed due to the computed shift and scale values.
        /// </summary>
        /// <param name="initialInterval">Interval to be normalized.</param>
        /// <param name="normalizationInterval">New interval.</param>
        public Normalizer(Interval initialInterval, Interval normalizationInterval)
        {
            // The scale is the ratio of the interval lengths. For example, mapping [0;200] onto
            // [-1;1] gives scale 100 and shift 0/100 - (-1) = 1, so 0 maps to -1 and 200 maps to
            // 1.
            _scale = (initialInterval.RightBound - initialInterval.LeftBound) /
                    (normalizationInterval.RightBound - normalizationInterval.LeftBound);
            // The shift is chosen so that the left bound of the first interval maps to the left
            // bound of the second. A degenerate initial interval gives scale 0 and an infinite or
            // NaN shift, because this constructor does not check its input.
            _shift = initialInterval.LeftBound / _scale - normalizationInterval.LeftBound;
        }

        public Normalizer(double scale, double shift)
        {
            QUAREVIAUtils.VerifyArgument(scale != 0, "scale");
            _scale = scale;
            _shift = shift;
        }

        public double Scale => _scale;
        public double Shift => _shift;

        /// <summary>
        /// Transforms values from one interval to another (with using shift and scale values).
        /// </summary>
        public double[] Perform(double[] x)
        {
            double[] result = new double[x.Length];
            for (int i = 0; i < x.Length; ++i)
            {
                result[i] = Perform(x[i]);
            }

            return result;
        }

        /// <summary>
        /// Transforms values from one interval to another (with using shift and scale values).
        /// </summary>
        public double Perform(double x)
        {
            return (x / _scale) - _shift;
        }

        private double _scale;
        private double _shift;

    }// sealed class Normalizer

}// namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation
