/*
 * Zooms a horizontal scale as the mouse is dragged sideways, using the horizontal scaling service.
 */
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Charting.Services;
using System.Drawing;
namespace QUAREVIA.Framework.UI.Charting.Interactivity
{
	internal class HorizontalScaleOperation : ScaleOperation<IHorizontalScalingService>
	{
		private const double ZOOM_WEIGHT = 2.0;

		public HorizontalScaleOperation(ChartElement chartElement, Scale scale, Point initialMouseLocation) : base(chartElement, scale, initialMouseLocation)
		{
		}

		protected override double GetZoomCoefficient(Point mouseLocation)
		{
			// Leftward moves give positive values. Moving left by half the element width w gives
			// 2.0 * (w/2) / w = 1.0, which the base turns into a zoom factor of 2.
			return 2.0 * (base.LastMouseLocation.X - mouseLocation.X) / base.Owner.Extents.Width;
		}
	}
}
