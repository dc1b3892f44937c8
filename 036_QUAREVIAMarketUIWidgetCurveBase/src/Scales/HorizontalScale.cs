/*
 * Defines a horizontal chart scale that replaces the base coverage, zooming, panning and
 * correction strategies with fixed ones.
 */
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Charting.Scales.Strategy;


namespace QUAREVIA.Market.UI.Widget.CurveBase.Scales
{
	public class HorizontalScale : Scale
	{
		public HorizontalScale():base()
		{
		}

        protected override void InitializeScaleStrategies()
        {
            // The base runs first, so the assignments below override whatever defaults it sets.
            base.InitializeScaleStrategies();

            PointsCoverageStrategy = (CoverageCrossedStrategy.Instance);

			ZoomingStrategy = (ZoomingManualStrategy.Instance);
			PanningStrategy = (PanningManualStrategy.Instance);

            CorrectionStrategy = new ConstrainedCorrectionStrategy(1.0d, 1, 0.0d, 1.0d);
        }
	}
}
