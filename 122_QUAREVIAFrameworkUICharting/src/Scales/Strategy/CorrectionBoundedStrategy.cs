/*
 * Keeps the magnitude of a manually zoomed scale's slope within a lower and upper bound by
 * rewriting the zooming strategy's magnification. ApplyScaleChanges reads the current slope from
 * the ScaleState, and when it lies outside the range it calls updateMagnification with the
 * violated bound. That method resets magnification to 1, recalculates to learn the unmagnified
 * slope, then sets magnification to the bound divided by that slope and recalculates again. A
 * bound of zero disables its side of the check.
 */
using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Charting.Scales.Strategy
{
    /// <summary>
    /// Represents correction strategy with magnification level lower and upper bounds.
    /// </summary>
    public sealed class CorrectionBoundedStrategy : ICorrectionStrategy
    {
        private const double MIN_BOUND_DEFAULT = 1;
        private const double MAX_BOUND_DEFAULT = 1073741823;

        private double _minBound = MIN_BOUND_DEFAULT;
        private double _maxBound;

        /// <summary>
        /// The upper bound is taken from MAX_BOUND_DEFAULT.
        /// </summary>
        public CorrectionBoundedStrategy(double minBound)
            : this(minBound, MAX_BOUND_DEFAULT)
        {
        }

        public CorrectionBoundedStrategy(double minBound, double maxBound)
        {
            // Zero passes these checks, and ApplyScaleChanges then treats a zero bound as no limit
            // on that side.
            if (minBound < 0.0)
            {
                throw new ArgumentOutOfRangeException("minBound", "minBound parameter is less or equal than zero");
            }
            if (maxBound < 0.0)
            {
                throw new ArgumentOutOfRangeException("maxBound", "maxBound parameter is less or equal than zero");
            }
            if (maxBound < minBound)
            {
                throw new ArgumentException("minBound parameter should be less than maxBound");
            }

            _minBound = minBound;
            _maxBound = maxBound;
        }

        public void ApplyScaleChanges(ScaleState scaleState)
        {
            // Only manual zooming is corrected; other zooming types leave the slope as computed.
            if (scaleState.ZoomingStrategy.Type == Zooming.Manual)
            {
                double slope = Math.Abs(scaleState.Transformation.Slope);
                if (_minBound > 0.0 && slope < _minBound)
                {
                    updateMagnification(scaleState, _minBound);
                }
                else if (_maxBound > 0.0 && slope > _maxBound)
                {
                    updateMagnification(scaleState, _maxBound);
                }
            }
        }

        private static void updateMagnification(ScaleState scaleState, double magnifyValue)
        {
            // Resetting to 1 first makes the measured slope the unmagnified one, so the later
            // division gives an absolute magnification instead of one compounded on the previous
            // value.
            scaleState.ZoomingStrategy.MagnifyAbsolute(1.0, scaleState.ZoomingState); // clear magnification first
            scaleState.RecalculateTransformation();

            double scale = Math.Abs(scaleState.Transformation.Slope);

            // If the slope is proportional to magnification, as in ZoomingManualStrategy, an
            // unmagnified slope of 0.5 and a bound of 2 give magnification 4 and slope 2; the
            // positive factor keeps the slope's sign.
            scaleState.ZoomingStrategy.MagnifyAbsolute(magnifyValue / scale, scaleState.ZoomingState);
            scaleState.RecalculateTransformation();
     
        }
    }

}
