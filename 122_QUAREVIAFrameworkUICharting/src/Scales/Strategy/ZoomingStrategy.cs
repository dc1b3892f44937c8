/*
 * Two IZoomingStrategy implementations turn a set of scaling cardinal points into a linear
 * ScaleTransform whose slope and offset satisfy Points = Barrels * slope + offset. The auto
 * strategy fits the line through the Base and Secondary points and keeps no state. It returns one
 * shared sentinel object, and its magnification calls only check that sentinel. The manual
 * strategy keeps a per-scale State holding an initial slope and a magnification, multiplies them
 * into the slope and anchors the line at the Fixed point. Callers must obtain the state from the
 * same strategy's CreateZoomingState and pass it back on every later call.
 */
using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Charting.Scales.Strategy
{
    /// <summary>
    /// Affine transformation handling for input data coordinates space.
    /// </summary>
    public class ZoomingAutoStrategy : IZoomingStrategy
    {
        /// <summary>
        /// CreateZoomingState hands out this single instance, and every other method compares the
        /// passed state to it by reference, rejecting states made by other strategies.
        /// </summary>
        private static State STATE = new State();

        /// <summary>
        /// Global singleton instance of the strategy.
        /// </summary>
        public static readonly ZoomingAutoStrategy Instance = new ZoomingAutoStrategy();
        /// <summary>
        /// Constructs new instance of <see cref="ZoomingAutoStrategy"/>. Not intended for user usage - singleton <see cref="ZoomingAutoStrategy.Instance"/> should be used instead.
        /// </summary>
        protected ZoomingAutoStrategy()
        {
        }

        class State
        {
        }

        /// <see cref="IZoomingStrategy.Type"/>
        public Zooming Type
        {
            get { return Zooming.Auto; }
        }

        /// <see cref="IZoomingStrategy.CreateZoomingState"/>
        public object CreateZoomingState(ScalingPoint basePoint, ScalingPoint secondaryPoint, double barrelExtent)
        {
            return STATE;
        }

        /// <see cref="IZoomingStrategy.CalculateTransformation"/>
        public ScaleTransform CalculateTransformation(ScalingCardinalPoints cardinalPoints, object state)
        {
            if (state != STATE)
            {
                throw new InvalidOperationException("The state is invalid for Auto Zooming Strategy");
            }
            // Base (Points 100, Barrels 10) and Secondary (Points 0, Barrels 0) give slope 10 and
            // offset 100 - 10 * 10 = 0, so the line passes through both points.
            double valueExtent = cardinalPoints.Base.Points - cardinalPoints.Secondary.Points;
            double barrelExtent = cardinalPoints.Base.Barrels - cardinalPoints.Secondary.Barrels;
            // When the two Barrels values compare equal under DoubleUtility.Compare, the slope is
            // undefined, so an exception is thrown instead of returning an infinite or NaN slope.
            if (DoubleUtility.Compare(barrelExtent, 0) == 0)
            {
                throw new DivideByZeroException("Empty proposed interval in business space - cannot calculate zooming.");
            }
            double slope = valueExtent / barrelExtent;
            double offset = cardinalPoints.Base.Points - cardinalPoints.Base.Barrels * slope;
            return new ScaleTransform(slope, offset);
        }

        /// <see cref="IZoomingStrategy.MagnifyAbsolute"/>
        public void MagnifyAbsolute(double magnification, object state)
        {
            // In auto mode the slope comes only from the points, so this method and the two below
            // validate the state and change nothing.
            if (state != STATE)
            {
                throw new InvalidOperationException("The state is invalid for Auto Zooming Strategy");
            }
        }

        /// <see cref="IZoomingStrategy.MagnifyRelative"/>
        public void MagnifyRelative(double magnification, object state)
        {
            if (state != STATE)
            {
                throw new InvalidOperationException("The state is invalid for Auto Zooming Strategy");
            }

        }

        /// <see cref="IZoomingStrategy.SetBarrelExtent"/>
        public void SetBarrelExtent(double extent, object state)
        {
            if (state != STATE)
            {
                throw new InvalidOperationException("The state is invalid for Auto Zooming Strategy");
            }
        }
    }

    /// <summary>
    /// Possibility to align affine transformation for input data coordinates space manually.
    /// </summary>
    public class ZoomingManualStrategy : IZoomingStrategy
    {
        /// <summary>
        /// Global singleton instance of the strategy.
        /// </summary>
        public static readonly ZoomingManualStrategy Instance = new ZoomingManualStrategy();

        /// <summary>
        /// Constructs new instance of <see cref="ZoomingManualStrategy"/>. Not intended for user usage - singleton <see cref="ZoomingManualStrategy.Instance"/> should be used instead.
        /// </summary>
        protected ZoomingManualStrategy()
        {
        }

        /// <summary>
        /// initial is the base slope, or the positive barrelExtent given at creation; magnification
        /// multiplies it and starts at 1.
        /// </summary>
        class State
        {
            public double initial;
            public double magnification;
        }

        /// <see cref="IZoomingStrategy.Type"/>
        public Zooming Type
        {
            get { return Zooming.Manual; }
        }

        /// <see cref="IZoomingStrategy.CreateZoomingState"/>
        public object CreateZoomingState(ScalingPoint basePoint, ScalingPoint secondaryPoint, double barrelExtent)
        {
            State state = new State();
            // A non-positive barrelExtent means none was given, so the slope is derived from the
            // two points; Points 50 and 10 with Barrels 4 and 2 give 40 / 2 = 20, and equal
            // Barrels fall back to 1.
            if (DoubleUtility.Compare(barrelExtent, 0) <= 0)
            {
                double valueExtent = basePoint.Points - secondaryPoint.Points;
                double barrelExtentDefault = basePoint.Barrels - secondaryPoint.Barrels;
                double slopeDefault;
                if (DoubleUtility.Compare(barrelExtentDefault, 0) != 0)
                {
                    slopeDefault = valueExtent / barrelExtentDefault;
                }
                else
                {
                    slopeDefault = 1.0;
                }

                state.initial = slopeDefault;
                state.magnification = 1.0;
            }
            else
            {
                // A positive barrelExtent is stored directly as the initial slope.
                state.initial = barrelExtent;
                state.magnification = 1.0;
            }
            return state;
        }

        /// <see cref="IZoomingStrategy.CalculateTransformation"/>
        public ScaleTransform CalculateTransformation(ScalingCardinalPoints cardinalPoints, object state)
        {
            // The as-cast also turns a null state into the same exception.
            State manualState = state as State;
            if (manualState == null)
            {
                throw new InvalidOperationException("The state is invalid for Manual Zooming Strategy");
            }
            double slope = manualState.initial * manualState.magnification;
            // Anchoring at the Fixed point makes zoom pivot around it; initial 2, magnification 3
            // and Fixed (Points 40, Barrels 5) give slope 6 and offset 40 - 30 = 10.
            double offset = cardinalPoints.Fixed.Points - cardinalPoints.Fixed.Barrels * slope;
            return new ScaleTransform(slope, offset);
        }

        /// <see cref="IZoomingStrategy.MagnifyAbsolute"/>
        public void MagnifyAbsolute(double magnification, object state)
        {
            State zoomingState = state as State;
            if (!(state is State))
            {
                throw new InvalidOperationException("The state is invalid for Manual Zooming Strategy");
            }

            // A zero factor would collapse the slope to zero; negative factors are accepted and
            // reverse the slope's sign.
            if (DoubleUtility.Compare(magnification, 0) == 0)
            {
                throw new ArgumentOutOfRangeException("Scaling magnification coefficient cannot be zero", "magnification");
            }

            // Replaces the previous magnification rather than combining with it.
            zoomingState.magnification = magnification;
        }

        /// <see cref="IZoomingStrategy.MagnifyRelative"/>
        public void MagnifyRelative(double magnification, object state)
        {
            State zoomingState = state as State;
            if (!(state is State))
            {
                throw new InvalidOperationException("The state is invalid for Manual Zooming Strategy");
            }

            if (DoubleUtility.Compare(magnification, 0) == 0)
            {
                throw new ArgumentOutOfRangeException("Scaling magnification coefficient cannot be zero", "magnification");
            }

            // Compounds with the current value: magnification 2 followed by MagnifyRelative(1.5)
            // gives 3.
            zoomingState.magnification = zoomingState.magnification * magnification;
        }

        /// <see cref="IZoomingStrategy.SetBarrelExtent"/>
        public void SetBarrelExtent(double extent, object state)
        {
            State zoomingState = state as State;
            if (!(state is State))
            {
                throw new InvalidOperationException("The state is invalid for Manual Zooming Strategy");
            }
            // Only a positive extent may become the new initial slope.
            if (DoubleUtility.Compare(extent, 0) <= 0)
            {
                throw new ArgumentOutOfRangeException("Actual extent should be positive", "defaultExtent");
            }
            // Resetting magnification to 1 makes the new extent the whole slope until the next
            // magnify call.
            zoomingState.initial = extent;
            zoomingState.magnification = 1.0;
        }
    }

}
