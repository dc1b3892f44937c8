#region Using Directives

using QUAREVIA.Framework.UI.Charting.Scales.Strategy;

#endregion

namespace QUAREVIA.Framework.UI.Charting.Scales
{
    /// <summary>
    /// Represents a scale for discrete values.
    /// </summary>
    public class DiscreteScale : Scale
    {
        #region Methods

        /// <summary>
        /// Initiates scale strategies.
        /// </summary>
        protected override void InitializeScaleStrategies()
        {
            base.InitializeScaleStrategies();
            // Runs after the base set-up, so this replaces whatever correction strategy the base
            // assigned.
            this.CorrectionStrategy = new CorrectionBoundedStrategy(1.0);
        }

        /// <summary>
        /// Converts specified number of barrels to scale point units.
        /// </summary>
        /// <param name="barrels">Number of barrels</param>
        /// <returns>Number of scale points</returns>
        // ReSharper disable once UnusedMember.Global
        public new double ConvertBarrelsToPoints(int barrels)
        {
            // Declared with new, so this hides the base member. Calls made through a Scale
            // reference bind to the base declaration.
            return base.ConvertBarrelsToPoints(barrels);
        }
        #endregion
    }
}
