/*
 * Places scale notches at round business values. Half the visible point extent, clamped to 30–100
 * points, becomes a characteristic extent, which is converted to barrels through the scale's
 * one-barrel extent. The base-10 mantissa and exponent of that barrel range select a row of the
 * division-level table, which gives major, minor and sub-minor step sizes. The code then walks
 * every sub-minor step strictly inside the bounds and sorts each step into major, minor or
 * sub-minor by its index.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

#endregion 

namespace QUAREVIA.Framework.UI.Charting.Scales
{
    public class GeneralScaleNotchesStrategy : IScaleNotchesStrategy
    {
        private const int MAX_NOTCHES_COUNT = 1000;
        /// <summary>
        /// These limits, in scale points, clamp the characteristic extent in
        /// GetCharacteristicExtent.
        /// </summary>
        private const int MAX_CHARACTERISTIC_EXTENT = 100;
        private const int MIN_CHARACTERISTIC_EXTENT = 30;

        /// <summary>
        /// Custom levels set through DivisionLevels. While this is null, the shared general table
        /// is used.
        /// </summary>
        private DivisionLevel[] _divisionLevels;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralScaleNotchesStrategy"/> class.
        /// </summary>
        public GeneralScaleNotchesStrategy()
        {
            
        }

        #region Methods

        // ReSharper disable CompareOfFloatsByEqualityOperator
        /// <summary>
        /// Calculates positions of major, minor and sub-minor notches within the scale based on visible extent of the scale and geometrical series.
        /// </summary>
        /// <param name="lowerScaleBound">Lower scale bound.</param>
        /// <param name="upperScaleBound">Upper scale bound.</param>
        /// <param name="scale">Scale.</param>
        /// <param name="majorNotches">Major notches collection.</param>
        /// <param name="minorNotches">Minor notches collection.</param>
        /// <param name="subminorNotches">Sub-minor notches collection.</param>
        public virtual void DetermineNotches(double lowerScaleBound, double upperScaleBound, Scale scale, IList<double> majorNotches, IList<double> minorNotches, IList<double> subminorNotches)
        {
            if (lowerScaleBound > upperScaleBound)
            {
                throw new ArgumentException("lowerScaleBound should be less than upperScaleBound", "lowerScaleBound");
            }
            if (scale == null)
            {
                throw new ArgumentNullException("scale");
            }
            if (!scale.IsInitialized)
            {
                throw new ArgumentException("scale is not initialized", "scale");
            }
            if (majorNotches == null)
            {
                throw new ArgumentNullException("majorNotches");
            }
            if (minorNotches == null)
            {
                throw new ArgumentNullException("minorNotches");
            }
            if (subminorNotches == null)
            {
                throw new ArgumentNullException("subminorNotches");
            }

            // The outputs are cleared up front, so when the barrel range is too large no notches
            // remain.
            majorNotches.Clear();
            minorNotches.Clear();
            subminorNotches.Clear();

            double characteristicExtent = GetCharacteristicExtent(lowerScaleBound, upperScaleBound);

            // The absolute value keeps the range positive even if the one-barrel extent is
            // negative. A zero extent gives infinity, which is rejected just below.
            double characteristicBarrelsRange = characteristicExtent / Math.Abs(scale.GetOneBarrelExtent());

            if (Double.IsInfinity(characteristicBarrelsRange) || Double.IsNaN(characteristicBarrelsRange))
            {
                throw new OverflowException("Could not calculate business range which fits to characteristic extent");
            }

            // A barrel range of Int32.MaxValue or more leaves all three lists empty.
            if (characteristicBarrelsRange < Int32.MaxValue)
            {
                double majorRange, minorRange, subminorRange;

                GetNotchesRanges(characteristicBarrelsRange, out majorRange, out minorRange, out subminorRange);

                double lowerBarrelBound = scale.ConvertPointsToBarrels(lowerScaleBound);
                double upperBarrelBound = scale.ConvertPointsToBarrels(upperScaleBound);

                // The bounds are swapped when the points-to-barrels conversion reverses their
                // order.
                if (lowerBarrelBound > upperBarrelBound)
                {
                    double oldLowerBarrelBound = lowerBarrelBound;
                    lowerBarrelBound = upperBarrelBound;
                    upperBarrelBound = oldLowerBarrelBound;
                }

                // Major and minor steps are expressed as counts of sub-minor steps. For barrel
                // range 37: exponent 1, mantissa 3.7, table row (5.0, 2.5, 0.5, 0.5) × 10 gives
                // major 25, minor 5, sub-minor 5, so majorBarrelsRange = 5 and minorBarrelsRange =
                // 1.
                int majorBarrelsRange = (int)Math.Round(majorRange / subminorRange);
                int minorBarrelsRange = (int)Math.Round(minorRange / subminorRange);

                // Floor + 1 starts strictly above the lower bound. With lower 12, upper 60 and
                // step 5, the index starts at 3 (position 15). Lower bound 10 would also start at
                // 15, excluding 10.
                long firstNotchAfterLowerBoundIndex = (long)(Math.Floor(lowerBarrelBound / subminorRange) + 1);
                double currentNotchPosition = firstNotchAfterLowerBoundIndex * subminorRange;

                // Positions are index × step rather than a running sum, which avoids accumulated
                // rounding error. Continuing the example, positions 15 through 55 are produced; 60
                // is excluded, and 25 and 50 are major.
                while (DoubleUtility.Compare(currentNotchPosition, upperBarrelBound) < 0)
                {
                    if (firstNotchAfterLowerBoundIndex % majorBarrelsRange == 0)
                    {
                        majorNotches.Add(currentNotchPosition);
                    }
                    else if (firstNotchAfterLowerBoundIndex % minorBarrelsRange == 0)
                    {

                        if (IsMinorNotchesShown(characteristicExtent))
                        {
                            minorNotches.Add(currentNotchPosition);
                        }
                    }
                    else
                    {
                        if (IsSubminorNotchesShown(characteristicExtent))
                        {
                            subminorNotches.Add(currentNotchPosition);
                        }
                    }

                    firstNotchAfterLowerBoundIndex++;
                    currentNotchPosition = firstNotchAfterLowerBoundIndex * subminorRange;
                }
            }
        }

        /// <summary>
        /// Returns characteristic extent which is narrower within the defined limits.
        /// </summary>
        /// <param name="lowerScaleBound">Lower scale bound.</param>
        /// <param name="upperScaleBound">Upper scale bound.</param>
        /// <returns>Characteristic extent.</returns>
        protected virtual double GetCharacteristicExtent(double lowerScaleBound, double upperScaleBound)
        {
            const double minCharacteristicExtent = MIN_CHARACTERISTIC_EXTENT;
            const double maxCharacteristicExtent = MAX_CHARACTERISTIC_EXTENT;
            // Example: bounds 0..400 give 200, clamped to 100. Bounds 0..40 give 20, raised to 30.
            return Math.Max(Math.Min((upperScaleBound - lowerScaleBound) / 2.0, maxCharacteristicExtent), minCharacteristicExtent);
        }

        /// <summary>
        /// Returns major, minor and sub-minor ranges for the specified characteristic barrels range.
        /// </summary>
        /// <param name="barrelsRange">Characteristic barrels range</param>
        /// <param name="majorRange">Major notch range.</param>
        /// <param name="minorRange">Minor notch range.</param>
        /// <param name="subminorRange">Sub-minor notch range.</param>
        protected virtual void GetNotchesRanges(double barrelsRange, out double majorRange, out double minorRange, out double subminorRange)
        {
            double mantissa, exponent;
            // The "mantissa" variable ends up as 10^(fractional part of log10), a value in [1,
            // 10), and order is the matching power of ten. Example: 370 gives mantissa 3.7 and
            // order 100.
            mantissa = Math.Log10(barrelsRange);
            exponent = Math.Floor(mantissa);
            mantissa = Math.Pow(10.0, mantissa - exponent);
            double order = Math.Pow(10, exponent);
            DivisionLevel currentDivisionLevel = getDivisionLevel(mantissa, exponent);
            majorRange = currentDivisionLevel.Major * order;
            minorRange = currentDivisionLevel.Minor * order;
            subminorRange = currentDivisionLevel.Subminor * order;
        }

        /// <summary>
        /// Determines whether minor notches should be shown depending on characteristic extent.
        /// </summary>
        /// <param name="characteristicExtent">Characteristic extent.</param>
        /// <returns>True is minor notches should be shown, otherwise false.</returns>
        protected virtual bool IsMinorNotchesShown(double characteristicExtent)
        {
            // Because the extent is half the visible span, spans under 120 points hide minor
            // notches. The sub-minor threshold below is the same.
            return characteristicExtent >= 60.0;
        }

        /// <summary>
        /// Determines whether sub-minor notches should be shown depending on characteristic extent.
        /// </summary>
        /// <param name="characteristicExtent">Characteristic extent.</param>
        /// <returns>True is minor notches should be shown, otherwise false.</returns>
        protected virtual bool IsSubminorNotchesShown(double characteristicExtent)
        {
            return characteristicExtent >= 60.0;
        }
        #endregion

        /// <summary>
        /// Each row holds an exclusive upper mantissa limit followed by the major, minor and
        /// sub-minor multipliers of the order. The rows before and including the 10.0 entry serve
        /// exponent 0. The later rows serve every other exponent, including negative ones.
        /// </summary>
        private static readonly DivisionLevel[] _generalDivisionLevels = new DivisionLevel[] 
        {   
            new DivisionLevel(2.0, 1.0, 1.0, 1.0),
            new DivisionLevel(5.0, 2.0, 1.0, 1.0),
            new DivisionLevel(10.0, 5.0, 1.0, 1.0),
            new DivisionLevel(2.0, 1.0, 0.5, 0.1),
            new DivisionLevel(2.5, 2.0, 1.0, 0.2),
            new DivisionLevel(5.0, 2.5, 0.5, 0.5),
            new DivisionLevel(10.0, 5.0, 1.0, 0.5)
        };

        /// <summary>
        /// Gets or sets division levels.
        /// </summary>
        /// <value>Division levels.</value>
        // ReSharper disable once MemberCanBePrivate.Global
        protected DivisionLevel[] DivisionLevels
        {
            get
            {
                if (_divisionLevels == null)
                {
                    // This falls back to the shared static table, not a copy. Setting null
                    // restores the fallback.
                    _divisionLevels = _generalDivisionLevels;
                }
                return _divisionLevels;
            }
            set
            {
                _divisionLevels = value;
            }
        }

        private DivisionLevel getDivisionLevel(double mantissa, double exponent)
        {
            QUAREVIAUtils.Verify(mantissa >= 0.0 && mantissa < 10.0, "The supplied mantissa {0} is wrong", mantissa);

            int startIndex = 0;
            // For a non-zero exponent, the search starts just after the first entry whose Mantissa
            // equals 10. If there is no such entry, FindIndex returns −1 and the search starts at
            // 0.
            if (DoubleUtility.Compare(exponent, 0.0) != 0)
            {
                startIndex = Array.FindIndex(DivisionLevels, (divisionLevel) => { return DoubleUtility.Compare(divisionLevel.Mantissa, 10.0) == 0; });
                startIndex++;
            }

            QUAREVIAUtils.Verify(startIndex >= 0 && startIndex < DivisionLevels.Length, "The supplied division levels are wrong");

            // The first row whose limit exceeds the mantissa wins. For exponent 0 and mantissa
            // 3.7, that is (5.0, 2.0, 1.0, 1.0), giving major 2, minor 1 and sub-minor 1.
            int index = Array.FindIndex(DivisionLevels, startIndex, (divisionLevel) => { return mantissa < divisionLevel.Mantissa; });

            QUAREVIAUtils.Verify(index >= 0 && index < DivisionLevels.Length, "The supplied division levels are wrong");
            return DivisionLevels[index];
        }

        /// <summary>
        ///  Represents general notches division level.
        /// </summary>
        protected class DivisionLevel
        {
            /// <summary>
            /// Mantissa is the exclusive upper limit used to select this row. Major, Minor and
            /// Subminor are multiplied by the power of ten to get the step sizes.
            /// </summary>
            public DivisionLevel(double mantissa, double major, double minor, double subminor)
            {
                Mantissa = mantissa;
                Major = major;
                Minor = minor;
                Subminor = subminor;
            }
            public readonly double Mantissa;
            public readonly double Major;
            public readonly double Minor;
            public readonly double Subminor;
        }
    }
}
