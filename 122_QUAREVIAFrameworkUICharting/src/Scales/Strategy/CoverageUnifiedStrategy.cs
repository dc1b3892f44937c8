using System;
using System.Collections.Generic;

namespace QUAREVIA.Framework.UI.Charting.Scales.Strategy
{
    /// <summary>
    /// Implementation of <see cref="ICoverageStrategy"/> as a unification strategy.
    /// </summary>
    public class CoverageUnifiedStrategy : ICoverageStrategy
    {
        /// <summary>
        /// Global singleton instance of the strategy.
        /// </summary>
        public static readonly CoverageUnifiedStrategy Instance = new CoverageUnifiedStrategy();

        /// <summary>
        /// Constructs new instance of <see cref="CoverageUnifiedStrategy"/>. Not intended for user usage - singleton <see cref="CoverageUnifiedStrategy.Instance"/> should be used instead.
        /// </summary>
        protected CoverageUnifiedStrategy()
        {
        }

        /// <see cref="QUAREVIA.Framework.UI.Charting.Scales.Strategy.ICoverageStrategy.CalculateDoubleBounds"/>
        public DoubleBounds CalculateDoubleBounds(IDictionary<Guid, DoubleBounds> inputContainer)
        {
            if (inputContainer == null)
            {
                throw new ArgumentNullException("inputContainer");
            }

            if (inputContainer.Count == 0)
            {
                return ScaleState.DummyDoubleInterval;
            }

            // Starting from an inverted range, each bound widens it to cover the union of all
            // inputs.
            double min = Double.PositiveInfinity;
            double max = Double.NegativeInfinity;
            foreach (var bound in inputContainer.Values)
            {
                min = Math.Min(bound.MinBound, min);
                max = Math.Max(bound.MaxBound, max);
            }
            
            return new DoubleBounds(min, max);
        }

        /// <see cref="QUAREVIA.Framework.UI.Charting.Scales.Strategy.ICoverageStrategy.Type"/>
        public ScaleCoverage Type
        {
            get { return ScaleCoverage.Unified; }
        }
    }
}
