/*
 * Drag zoom for the vertical curve axis, started by VerticalScaleCurveChartElement on a
 * left-button press, which turns vertical mouse movement into a zoom coefficient.
 */
namespace QUAREVIA.Market.UI.Widget.CurveBase.Scales
{
    using System.Drawing;
    using QUAREVIA.Framework.UI.Charting;
    using QUAREVIA.Framework.UI.Charting.Scales;
    using QUAREVIA.Framework.UI.Charting.Services;
    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
    /// Zoom operation implementation
    /// </summary>
    internal class VerticalScaleZoomOperation : CurveScaleOperation<IVerticalScalingService>
    {
        public VerticalScaleZoomOperation(ChartElement chartElement, Scale scale, Point initialMouseLocation)
            : base(chartElement, scale, initialMouseLocation)
        {
            QUAREVIAUtils.VerifyArgument(chartElement is VerticalScaleCurveChartElement, "Invalid chartElement");
        }

        /// <summary>
        /// Mouse movement since the last location as a fraction of the owner's height: moving up 30
        /// px on a 300 px axis gives 0.1, and moving down gives a negative value.
        /// </summary>
        protected override double GetZoomCoefficient(Point mouseLocation)
        {
            return ((double)(LastMouseLocation.Y - mouseLocation.Y) / Owner.Extents.Height);
        }
    }
}
