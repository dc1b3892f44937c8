/*
 * Pans a horizontal and a vertical scale together by the pixel distance of each mouse move once a
 * drag has started. Both scales are switched to manual zooming on each move, and mouse capture is
 * released on any other input. Both scaling services are looked up from the owner on every move.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Charting.Services;
using System.Drawing;
namespace QUAREVIA.Framework.UI.Charting.Interactivity
{
	public class ScalesPanOperation : DragOperation
	{
		private Scale _verticalScale;
		private Scale _horizontalScale;
		private ICustomServiceProvider _owner;

		protected ICustomServiceProvider Owner
		{
			get
			{
				return this._owner;
			}
		}

		public ScalesPanOperation(ICustomServiceProvider element, Scale horizontalScale, Scale verticalScale, Point initialMouseLocation) : base(initialMouseLocation)
		{
			// Only the element is checked; the two scales are passed to the services as given.
			QUAREVIAUtils.VerifyArgumentNotNull(element, "element");
			this._owner = element;
			this._verticalScale = verticalScale;
			this._horizontalScale = horizontalScale;
		}

		protected override bool ProcessUserEvent(QUAREVIA.Framework.UI.Rendering.UserInputEventArgs e)
		{
			if (e.InputType == QUAREVIA.Framework.UI.Rendering.UserInputType.MouseMove)
			{
				Point location = ((QUAREVIA.Framework.UI.Rendering.UserInputEventArgs<System.Windows.Forms.MouseEventArgs>)e).OriginalArgs.Location;
				if (location != base.LastMouseLocation)
				{
					// Screen Y grows downward, so moving the mouse up 10 pixels gives +10 here,
					// while a move to the right gives a positive horizontal offset.
					double verticalOffset = base.LastMouseLocation.Y - location.Y;
					double horizontalOffset = location.X - base.LastMouseLocation.X;
					IScalingService verticalScalingService = this._owner.GetService<IVerticalScalingService>();
					verticalScalingService.Pan(this._verticalScale, verticalOffset);
					// The zooming mode is set to Manual after each pan, on every move that changes
					// position.
					verticalScalingService.SetZoomingMode(this._verticalScale, ZoomingMode.Manual);
					IScalingService horizontalScalingService = this._owner.GetService<IHorizontalScalingService>();
					horizontalScalingService.Pan(this._horizontalScale, horizontalOffset);
					horizontalScalingService.SetZoomingMode(this._horizontalScale, ZoomingMode.Manual);
				}
				return true;
			}
			// A non-move event ends the drag by releasing capture and returns false.
			this._owner.GetService<IInteractionProvider>().ReleaseCapture();
			return false;
		}
	}
}
