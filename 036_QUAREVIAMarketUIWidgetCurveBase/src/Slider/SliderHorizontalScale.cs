/*
 * A horizontal scale that keeps the base setup but switches barrel coverage to the shared
 * CoverageCrossedStrategy, assigned after base initialization so it replaces the default.
 */
using QUAREVIA.Market.UI.Widget.CurveBase.Slider;
using QUAREVIA.Framework.UI.Charting.Scales;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Slider
{
	public class SliderHorizontalScale : QUAREVIA.Framework.UI.Charting.Scales.Scale
	{
		protected override void InitializeScaleStrategies()
		{
			base.InitializeScaleStrategies();

			this.BarrelsCoverageStrategy = QUAREVIA.Framework.UI.Charting.Scales.Strategy.CoverageCrossedStrategy.Instance;
		}
	}
}
