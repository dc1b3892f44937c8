/*
 * A vertical scale that keeps the base setup but flips through the shared FlipInverseStrategy,
 * assigned after base initialization so it replaces the default.
 */
using QUAREVIA.Market.UI.Widget.CurveBase.Slider;
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Charting.Scales.Strategy;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Slider
{
	public class SliderVerticalScale : VerticalScale
	{
		protected override void InitializeScaleStrategies()
		{
			base.InitializeScaleStrategies();

			FlipStrategy = FlipInverseStrategy.Instance;
		}
	}
}
