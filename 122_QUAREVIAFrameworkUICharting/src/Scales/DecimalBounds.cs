#region Using Directives
using System;
#endregion

namespace QUAREVIA.Framework.UI.Charting.Scales
{
    /// <summary>
    /// Stores interval bounds of decimal type.
    /// </summary>
    public struct DecimalBounds
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DecimalBounds"/> structure.
        /// </summary>
        /// <param name="minBound">Lower bound of the interval.</param>
        /// <param name="maxBound">Upper bound of the interval.</param>
        public DecimalBounds(decimal minBound, decimal maxBound)
        {
            // Equal bounds are allowed and give a zero interval.
            if (minBound > maxBound)
            {
                throw new ArgumentException("minBound value cannot be greater than maxBound value");
            }
            _minBound = minBound;
            _maxBound = maxBound;
        }

        /// <summary>
        /// Gets or sets lower bound of the interval.
        /// </summary>
        /// <value>Lower bound of the interval.</value>
        public decimal MinBound
        {
            get
            {
                return _minBound;
            }
            set
            {
                // Each setter checks against the other bound as it stands. Moving [0,1] to [5,6]
                // therefore needs MaxBound set first; setting MinBound = 5 first throws.
                if (value > _maxBound)
                {
                    throw new ArgumentException("MinBound value cannot be greater than MaxBound value");
                }
                _minBound = value;
            }
        }

        /// <summary>
        /// Gets or sets upper bound of the interval.
        /// </summary>
        /// <value>Upper bound of the interval.</value>
        public decimal MaxBound
        {
            get
            {
                return _maxBound;
            }
            set
            {
                if (_minBound > value)
                {
                    throw new ArgumentException("MaxBound value cannot be less than MinBound value");
                }
                _maxBound = value;
            }
        }

        /// <summary>
        /// Interval between MinBound and MaxBound.
        /// </summary>
        /// <value>Difference between MinBound and MaxBound.</value>
        public decimal BoundsInterval
        {
            get
            {
                // Never negative while the bounds keep MinBound <= MaxBound. A default instance is
                // [0,0].
                return _maxBound - _minBound;
            }
        }

        private decimal _minBound;
        private decimal _maxBound;
    }
}
