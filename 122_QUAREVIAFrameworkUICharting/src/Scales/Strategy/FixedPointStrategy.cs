using System;

namespace QUAREVIA.Framework.UI.Charting.Scales.Strategy
{
    /// <summary>
    /// FixedPoint operation mode with base scale point stacking.
    /// </summary>
    public class FixedPointBaseStrategy : IFixedPointStrategy
    {
        /// <summary>
        /// Global singleton instance of the strategy.
        /// </summary>
        public static readonly FixedPointBaseStrategy Instance = new FixedPointBaseStrategy();

        /// <summary>
        /// Constructs new instance of <see cref="FixedPointBaseStrategy"/>. Not intended for user usage - singleton <see cref="FixedPointBaseStrategy.Instance"/> should be used instead.
        /// </summary>
        protected FixedPointBaseStrategy()
        { }

        /// <see cref="IFixedPointStrategy.Type"/>
        public FixedPoint Type
        {
            get { return FixedPoint.Base; }
        }

        /// <see cref="IFixedPointStrategy.GetFixedPoint"/>
        public ScalingPoint GetFixedPoint(ScalingPoint basePoint, ScalingPoint secondaryPoint)
        {
            // The base point stays fixed; the secondary point is ignored.
            return basePoint;
        }
    }

    /// <summary>
    /// FixedPoint operation mode with axial central stacking.
    /// </summary>
    public class FixedPointCenterStrategy : IFixedPointStrategy
    {
        /// <summary>
        /// Global singleton instance of the strategy.
        /// </summary>
        public static readonly FixedPointCenterStrategy Instance = new FixedPointCenterStrategy();
        /// <summary>
        /// Constructs new instance of <see cref="FixedPointCenterStrategy"/>. Not intended for user usage - singleton <see cref="FixedPointCenterStrategy.Instance"/> should be used instead.
        /// </summary>
        protected FixedPointCenterStrategy()
        { }

        /// <see cref="IFixedPointStrategy.Type"/>
        public FixedPoint Type
        {
            get { return FixedPoint.Center; }
        }

        /// <see cref="IFixedPointStrategy.GetFixedPoint"/>
        public ScalingPoint GetFixedPoint(ScalingPoint basePoint, ScalingPoint secondaryPoint)
        {
            ScalingPoint fixedPoint;
            // Points and barrels are averaged separately. For example, 10 and 30 points give 20.
            fixedPoint.Points = ((basePoint.Points)+(secondaryPoint.Points)) / 2;
            fixedPoint.Barrels = ((basePoint.Barrels) + (secondaryPoint.Barrels)) / 2;
            return fixedPoint;
        }
    }

}
