using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Charting.Scales.Strategy
{
    /// <summary>
    /// Implementation of <see cref="ICoverageStrategy"/> as a crossed bound strategy.
    /// </summary>
    public class CoverageCrossedStrategy : ICoverageStrategy
    {
        /// <summary>
        /// Global singleton instance of the strategy.
        /// </summary>
        public static readonly CoverageCrossedStrategy Instance = new CoverageCrossedStrategy();

        /// <summary>
        /// Constructs new instance of <see cref="CoverageCrossedStrategy"/>. Not intended for user usage - singleton <see cref="CoverageCrossedStrategy.Instance"/> should be used instead.
        /// </summary>
        protected CoverageCrossedStrategy()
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
                // An empty input gives the shared dummy interval, not infinities.
                return ScaleState.DummyDoubleInterval;
            }

            // Starting from the widest possible range, each bound narrows it to the intersection.
            double min = Double.NegativeInfinity;
            double max = Double.PositiveInfinity;
            foreach (var bound in inputContainer.Values)
            {
                min = Math.Max(bound.MinBound, min);
                max = Math.Min(bound.MaxBound, max);
            }

            // Disjoint inputs throw rather than return an inverted range.
            if (DoubleUtility.Compare(min, max) > 0)
            {
                throw new InvalidOperationException("Intervals have no common range.");
            }
            
            return new DoubleBounds(min, max);
        }

        /// <see cref="QUAREVIA.Framework.UI.Charting.Scales.Strategy.ICoverageStrategy.Type"/>
        public ScaleCoverage Type
        {
            get { return ScaleCoverage.Crossed; }
        }
    }
}
