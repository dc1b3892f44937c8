#region Using Directives

using System;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;

#endregion

namespace QUAREVIA.Framework.UI.Charting.Scales
{
    /// <summary>
    /// Stores interval bounds of double type.
    /// </summary>
    [DebuggerDisplay("Min = {_minBound}; Max = {_maxBound}")]
    public struct DoubleBounds
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DoubleBounds"/> structure.
        /// </summary>
        /// <param name="minBound">Lower bound of the interval.</param>
        /// <param name="maxBound">Upper bound of the interval.</param>
        public DoubleBounds(double minBound, double maxBound)
        {
            _minBound = minBound;
            // A minimum slightly above the maximum, but equal to it by DoubleUtility.Compare,
            // collapses the interval to a single point at minBound instead of throwing.
            if (_minBound > maxBound)
            {
                if (DoubleUtility.Compare(_minBound, maxBound) > 0)
                {
                    throw new ArgumentException("minBound value cannot be greater than maxBound value");
                }
                _maxBound = _minBound;
            }
            else
            {
                _maxBound = maxBound;
            }
        }

        /// <summary>
        /// Gets or sets lower bound of the interval.
        /// </summary>
        /// <value>Lower bound of the interval.</value>
        public double MinBound
        {
            get
            {
                return _minBound;
            }
            set
            {
                // A value above MaxBound that Compare treats as equal snaps MinBound to MaxBound.
                // Any larger value throws.
                if (value > _maxBound)
                {
                    if (DoubleUtility.Compare(value, _maxBound) > 0)
                    {
                        throw new ArgumentException("MinBound value must be less than or equal to MaxBound value");
                    }
                    _minBound = _maxBound;
                }
                else
                {
                    _minBound = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets upper bound of the interval.
        /// </summary>
        /// <value>Upper bound of the interval.</value>
        public double MaxBound
        {
            get
            {
                return _maxBound;
            }
            set
            {
                // A value below MinBound that Compare treats as equal snaps MaxBound to MinBound.
                // As with the minimum, raise MaxBound before MinBound when moving both bounds up.
                if (value < _minBound)
                {
                    if (DoubleUtility.Compare(_minBound, value) > 0)
                    {
                        throw new ArgumentException("MaxBound value must be greater than or equal to MinBound value");
                    }
                    _maxBound = _minBound;
                }
                else
                {
                    _maxBound = value;
                }
            }
        }

        /// <summary>
        /// Interval between MinBound and MaxBound.
        /// </summary>
        /// <value>Difference between MinBound and MaxBound.</value>
        public double BoundsInterval
        {
            get
            {
                // Never negative, since both setters and the constructor keep MaxBound >=
                // MinBound.
                return _maxBound - _minBound;
            }
        }

        private double _minBound;
        private double _maxBound;
    }
}
