/*
 * A drag that zooms one scale through the owner's scaling service of the type given by the type
 * parameter. Subclasses turn each mouse move into a signed coefficient, and this class turns that
 * coefficient into a relative zoom factor. Any non-move event releases mouse capture.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Charting.Services;
using System;
using System.Drawing;
using System.Windows.Forms;
namespace QUAREVIA.Framework.UI.Charting.Interactivity
{
	public abstract class ScaleOperation<ScalingServiceType> : DragOperation where ScalingServiceType : class, IScalingService
	{
		private Scale _scale;
		private ChartElement _owner;

		protected ChartElement Owner
		{
			get
			{
				return this._owner;
			}
		}

		protected ScaleOperation(ChartElement chartElement, Scale scale, Point initialMouseLocation) : base(initialMouseLocation)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(chartElement, "chartElement");
			QUAREVIAUtils.VerifyArgumentNotNull(scale, "scale");
			this._scale = scale;
			this._owner = chartElement;
		}

		protected abstract double GetZoomCoefficient(Point mouseLocation);

		protected override bool ProcessUserEvent(QUAREVIA.Framework.UI.Rendering.UserInputEventArgs e)
		{
			if (e.InputType == QUAREVIA.Framework.UI.Rendering.UserInputType.MouseMove)
			{
				Point location = ((QUAREVIA.Framework.UI.Rendering.UserInputEventArgs<MouseEventArgs>)e).OriginalArgs.Location;
				// A move that leaves the position unchanged does no zoom but still counts as
				// handled.
				if (location != base.LastMouseLocation)
				{
					ScalingServiceType service = this._owner.GetService<ScalingServiceType>();
					double zoomCoefficient = this.GetZoomCoefficient(location);
					// Opposite drags give reciprocal factors: 0.5 zooms by 1.5 and -0.5 zooms by 1
					// / 1.5, about 0.667. A zero coefficient falls into the else branch and gives
					// a factor of 1.
					if (zoomCoefficient > 0.0)
					{
						service.ZoomRelative(this._scale, 1.0 + zoomCoefficient);
					}
					else
					{
						service.ZoomRelative(this._scale, 1.0 / (1.0 + Math.Abs(zoomCoefficient)));
					}
				}
				return true;
			}
			// Any other event after the drag has started releases mouse capture and reports the
			// event as unhandled.
			this._owner.GetService<IInteractionProvider>().ReleaseCapture();
			return false;
		}
	}
}
