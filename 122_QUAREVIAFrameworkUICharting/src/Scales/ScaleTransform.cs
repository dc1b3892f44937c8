using System;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Charting.Scales
{
    /// <summary>
    /// Describes linear transformation parameters (slope and intercept values).
    /// The class is immutable.
    /// </summary>
    [DebuggerStepThrough]
    [DebuggerDisplay("f(x) = {_slope} * x + {_intercept}")]
    public struct ScaleTransform : IEquatable<ScaleTransform>
    {
        private double _slope;
        private double _intercept;

        /// <summary>
        /// Gets transformation slope
        /// </summary>
        public double Slope { get { return _slope; } }

        /// <summary>
        /// Gets transformation intercept
        /// </summary>
        public double Intercept { get { return _intercept; } }

        public ScaleTransform(double slope, double intercept)
        {
            _slope = slope;
            _intercept = intercept;
        }

        /// <summary>
        /// Transforms <i>x</i> to <i>points</i>, where <i>points = slope * x + intercept</i>
        /// </summary>
        public double Transform(double x)
        {
            return _slope * x + _intercept;
        }

        /// <summary>
        /// Transforms <i>points</i> to <i>barrels</i>, where <i>barrels = (points - intercept) / slope</i>.
        /// </summary>
        public double BackTransform(double points)
        {
            // A zero slope would make the division infinite, so every points value maps back to
            // barrel 0 instead.
            if ( DoubleUtility.Compare(_slope, 0) == 0 )
            {
                return 0;
            }
            return (points - _intercept) / _slope;
        }

        public static bool operator ==(ScaleTransform first, ScaleTransform second)
        {
            return first.Equals(second);
        }

        public static bool operator !=(ScaleTransform first, ScaleTransform second)
        {
            return !first.Equals(second);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary> 
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Equal transforms under the tolerant comparison can still hash differently, since the
            // hash uses exact bit values.
            return _slope.GetHashCode() ^ _intercept.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Uses the default value-type comparison, which is exact, unlike the tolerant
            // Equals(ScaleTransform) that the operators use.
            return (obj is ScaleTransform) && base.Equals(obj);
        }

        public bool Equals(ScaleTransform other)
        {
            return DoubleUtility.Compare(_slope, other._slope) == 0
                   && DoubleUtility.Compare(_intercept, other._intercept) == 0;
        }
    }
}
