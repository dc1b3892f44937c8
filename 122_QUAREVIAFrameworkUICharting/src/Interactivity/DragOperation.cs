/*
 * Base for mouse drags. Mouse moves are consumed until the pointer leaves a small dead zone around
 * the press point. After that, every input event goes to the subclass's ProcessUserEvent, and the
 * last mouse position is kept so the subclass can measure each move.
 */
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Rendering;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Charting.Interactivity
{
	public abstract class DragOperation : IInteractionListener, IDragOperation
	{
		private bool _isStarted;
		private Point _initialMouseLocation = Point.Empty;
		private Point _lastMouseLocation = Point.Empty;
		protected Point LastMouseLocation
		{
			get
			{
				return this._lastMouseLocation;
			}
		}

		protected Point InitialMouseLocation
		{
			get
			{
				return this._initialMouseLocation;
			}
		}

		bool IDragOperation.IsStarted
		{
			get
			{
				return this._isStarted;
			}
		}

		public DragOperation(Point initialMouseLocation)
		{
			this._initialMouseLocation = initialMouseLocation;
			this._lastMouseLocation = initialMouseLocation;
		}

		public bool OnUserEvent(QUAREVIA.Framework.UI.Rendering.UserInputEventArgs e)
		{
			// Before the drag starts, a mouse move returns true and any other event returns false.
			bool result = false;
			Point lastMouseLocation = this._lastMouseLocation;
			if (e.InputType == UserInputType.MouseMove)
			{
				Point location = ((UserInputEventArgs<MouseEventArgs>)e).OriginalArgs.Location;
				if (!this._isStarted)
				{
					int horizontalOffset = Math.Abs(location.X - this._initialMouseLocation.X);
					int verticalOffset = Math.Abs(location.Y - this._initialMouseLocation.Y);
					Size dragSize = SystemInformation.DragSize;
					// The drag starts once either axis moves more than half the system drag size.
					// With a 4 by 4 drag size, a 3-pixel move gives 6 > 4 and starts the drag,
					// while a 2-pixel move gives 4 and does not.
					this._isStarted = (horizontalOffset * 2 > dragSize.Width || verticalOffset * 2 > dragSize.Height);
				}
				lastMouseLocation = location;
				result = true;
			}
			if (this._isStarted)
			{
				result = this.ProcessUserEvent(e);
				// This is updated only after ProcessUserEvent, so the subclass still sees the
				// previous position, and the first processed move is measured from the press
				// point.
				this._lastMouseLocation = lastMouseLocation;
			}
			return result;
		}

		public virtual void OnCaptureChanged(EventArgs e)
		{
		}

		protected abstract bool ProcessUserEvent(QUAREVIA.Framework.UI.Rendering.UserInputEventArgs e);
	}
}
