namespace QUAREVIA.Framework.UI.Charting.Scales
{
    /// <summary>
    /// Vertical scale class that uses:
    /// <para><see cref="Strategy.FlipNormalStrategy"/></para>
    /// <para><see cref="Strategy.CoverageUnifiedStrategy"/></para>
    /// <para><see cref="Strategy.CoverageCrossedStrategy"/></para>
    /// <para><see cref="Strategy.FixedPointBaseStrategy"/></para>
    /// <para><see cref="Strategy.PanningAutoStrategy"/></para>
    /// <para><see cref="Strategy.ZoomingAutoStrategy"/></para>
    /// by default
    /// </summary>
    public class VerticalScale : Scale
    {
        /// <summary>
        /// Sets all scales strategies by default
        /// </summary>
        protected override void InitializeScaleStrategies()
        {
            base.InitializeScaleStrategies();
            // Replaces only the points coverage set in the base; the other default strategies
            // stay.
            PointsCoverageStrategy = Strategy.CoverageCrossedStrategy.Instance;
        }
    }
}
