using System;

namespace QUAREVIA.Framework.UI.Charting.Scales.Strategy
{
    /// <summary>
    /// Automatic panning that keeps input data coordinates space unchanged.
    /// </summary>
    public class PanningAutoStrategy : IPanningStrategy
    {
        /// <summary>
        /// One shared empty state object identifies states created by this strategy; the reference
        /// check later rejects states from other strategies.
        /// </summary>
        private static State STATE = new State();

        /// <summary>
        /// Global singleton instance of the strategy.
        /// </summary>
        public static readonly PanningAutoStrategy Instance = new PanningAutoStrategy();

        /// <summary>
        /// Constructs new instance of <see cref="PanningAutoStrategy"/>. Not intended for user usage - singleton <see cref="PanningAutoStrategy.Instance"/> should be used instead.
        /// </summary>
        protected PanningAutoStrategy()
        { }

        private class State
        {
        }

        /// <see cref="IPanningStrategy.Type"/>
        public Panning Type
        {
            get { return Panning.Auto; }
        }

        /// <see cref="IPanningStrategy.CreatePanningState"/>
        public object CreatePanningState(ScalingPoint fixedPoint)
        {
            return STATE;
        }

        /// <see cref="IPanningStrategy.ApplyBarrelsPanning"/>
        public ScalingCardinalPoints ApplyBarrelsPanning(ScalingCardinalPoints rawData, object state)
        {
            if (state != STATE)
            {
                throw new InvalidOperationException("The state is invalid for Auto Panning Strategy");
            }
            // Auto panning returns the raw points unchanged, so data placement is driven entirely
            // by the inputs.
            return rawData;
        }

        /// <see cref="IPanningStrategy.ShiftBarrels"/>
        public void ShiftBarrels(double shift, object state)
        {
            // Shifting has no effect under auto panning, but a foreign state still throws.
            if (state != STATE)
            {
                throw new InvalidOperationException("The state is invalid for Auto Panning Strategy");
            }
        }
    }

    /// <summary>
    /// Possibility to apply forced modification of input data coordinates space.
    /// </summary>
    public class PanningManualStrategy : IPanningStrategy
    {

        /// <summary>
        /// Global singleton instance of the strategy.
        /// </summary>
        public static readonly PanningManualStrategy Instance = new PanningManualStrategy();

        /// <summary>
        /// Constructs new instance of <see cref="PanningManualStrategy"/>. Not intended for user usage - singleton <see cref="PanningManualStrategy.Instance"/> should be used instead.
        /// </summary>
        protected PanningManualStrategy()
        { }

        private class State
        {
            public double fixedBarrels;
        }

        /// <see cref="IPanningStrategy.Type"/>
        public Panning Type
        {
            get { return Panning.Manual; }
        }    

        /// <see cref="IPanningStrategy.CreatePanningState"/>
        public object CreatePanningState(ScalingPoint fixedPoint)
        {
            State state = new State();
            // Only the barrel coordinate of the fixed point is remembered; later data is slid so
            // this value stays in place.
            state.fixedBarrels = fixedPoint.Barrels;
            return state;
        }

        /// <see cref="IPanningStrategy.ApplyBarrelsPanning"/>
        public ScalingCardinalPoints ApplyBarrelsPanning(ScalingCardinalPoints rawData, object state)
        {
            State postState = state as State;
            if (!(state is State))
            {
                throw new InvalidOperationException("The state is invalid for Manual Panning Strategy");
            }

            ScalingCardinalPoints appliedPoints = rawData;
            // All three points move by the same amount, so their spacing and the zoom are kept.
            // For example, fixed at 100 with raw data at 90 adds 10 to each.
            double diffBarrels = postState.fixedBarrels - rawData.Fixed.Barrels;
            appliedPoints.Base.Barrels = rawData.Base.Barrels + diffBarrels;
            appliedPoints.Secondary.Barrels = rawData.Secondary.Barrels + diffBarrels;
            appliedPoints.Fixed.Barrels = rawData.Fixed.Barrels + diffBarrels;
            return appliedPoints;
        }

        /// <see cref="IPanningStrategy.ShiftBarrels"/>
        public void ShiftBarrels(double shift, object state)
        {
            State postState = state as State;
            if (!(state is State))
            {
                throw new InvalidOperationException("The state is invalid for Manual Panning Strategy");
            }

            // The state is changed in place, so every holder of this state sees the shift.
            postState.fixedBarrels += shift;
        }
    }

}
