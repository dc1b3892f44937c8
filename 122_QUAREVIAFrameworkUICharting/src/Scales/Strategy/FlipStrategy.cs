using System;

namespace QUAREVIA.Framework.UI.Charting.Scales.Strategy
{
    /// <summary>
    /// Flip operation mode preserving normal alignment.
    /// </summary>
    public class FlipNormalStrategy : IFlipStrategy
    {
        /// <summary>
        /// Global singleton instance of the strategy.
        /// </summary>
        public static readonly FlipNormalStrategy Instance = new FlipNormalStrategy();
        /// <summary>
        /// Constructs new instance of <see cref="FlipNormalStrategy"/>. Not intended for user usage - singleton <see cref="FlipNormalStrategy.Instance"/> should be used instead.
        /// </summary>
        protected FlipNormalStrategy()
        {
        }

        /// <see cref="IFlipStrategy.Type"/>
        public ScaleInversion Type
        {
            get { return ScaleInversion.Normal; }
        }

        /// <see cref="IFlipStrategy.InversionCoefficient"/>
        public int InversionCoefficient
        {
            // Multiplying by 1 keeps the axis direction unchanged.
            get { return 1; }
        }
    }

    /// <summary>
    /// Flip operation mode reversing alignment.
    /// </summary>
    public class FlipInverseStrategy : IFlipStrategy
    {
        /// <summary>
        /// Global singleton instance of the strategy.
        /// </summary>
        public static readonly FlipInverseStrategy Instance = new FlipInverseStrategy();
        /// <summary>
        /// Constructs new instance of <see cref="FlipInverseStrategy"/>. Not intended for user usage - singleton <see cref="FlipInverseStrategy.Instance"/> should be used instead.
        /// </summary>
        protected FlipInverseStrategy()
        {
        }

        /// <see cref="IFlipStrategy.Type"/>
        public ScaleInversion Type
        {
            get { return ScaleInversion.Inverse; }
        }

        /// <see cref="IFlipStrategy.InversionCoefficient"/>
        public int InversionCoefficient
        {
            // Multiplying by -1 reverses the axis direction.
            get { return -1; }
        }
    }
}
