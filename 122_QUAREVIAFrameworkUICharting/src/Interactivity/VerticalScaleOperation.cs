/*
 * Zooms a vertical scale as the mouse is dragged up or down, using the vertical scaling service.
 */
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Charting.Services;
using System.Drawing;
namespace QUAREVIA.Framework.UI.Charting.Interactivity
{
	internal class VerticalScaleOperation : ScaleOperation<IVerticalScalingService>
	{
		public VerticalScaleOperation(ChartElement chartElement, Scale scale, Point initialMouseLocation) : base(chartElement, scale, initialMouseLocation)
		{
		}

		protected override double GetZoomCoefficient(Point mouseLocation)
		{
			// The cast keeps the division fractional, so moves smaller than the height do not
			// truncate to 0. Upward moves are positive, and dragging up the full height gives 1.0,
			// a factor of 2, with no extra weight.
			return (double)(base.LastMouseLocation.Y - mouseLocation.Y) / base.Owner.Extents.Height;
		}
	}
}
