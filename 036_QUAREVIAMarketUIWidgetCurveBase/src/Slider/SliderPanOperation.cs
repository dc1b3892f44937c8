/*
 * Drives a drag on the slider with a throttle. Each mouse move only records the latest location,
 * and a 50 ms Windows Forms timer applies it by panning the viewport scale or by resizing it from
 * its left or right border. At construction, the pan and zoom are captured in points as the
 * position of barrel 0 and the width of one barrel. These form the baseline for each tick. Any
 * input other than a move stops the timer and releases capture, and a capture change also stops
 * the timer.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.Core;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Interactivity;
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Framework.UI.Charting.Services;
using System.Diagnostics;
using System.Windows.Forms;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Slider
{
	internal class SliderPanOperation : IInteractionListener, IDragOperation
	{
		private readonly PanningType _panningType;
		private readonly SliderChartElement _sliderChartElement;
		/// <summary>
		/// Null means there is no pending move. Every tick clears it, so each stored location is
		/// applied at most once.
		/// </summary>
		private Point? _currentLocation;

		private Point _originalLocation;
		private double _originalZoom;
		private double _originalPan;

		private System.Windows.Forms.Timer _timer;

		internal Point OriginalLocation
		{
			[DebuggerStepThrough]
			get
			{
				return _originalLocation;
			}
		}

		internal SliderChartElement SliderChartElement
		{
			[DebuggerStepThrough]
			get
			{
				return _sliderChartElement;
			}
		}

		internal PanningType PanningType
		{
			[DebuggerStepThrough]
			get
			{
				return _panningType;
			}
		}

		internal Scale Scale
		{
			[DebuggerStepThrough]
			get
			{
				return _sliderChartElement.HorizontalScaleChartElement.Scale;
			}
		}

		public SliderPanOperation(SliderChartElement sliderChartElement, PanningType panningType, Point initialMouseLocation)
		{
			QUAREVIAUtils.VerifyArgument(panningType != PanningType.None, "Invalid Panning Type.");
			QUAREVIAUtils.VerifyArgumentNotNull(sliderChartElement, "sliderChartElement");

			_originalLocation = initialMouseLocation;
			_sliderChartElement = sliderChartElement;
			_panningType = panningType;
			_originalPan = Scale.ConvertBarrelsToPoints(0);
			// Worked example: barrel 0 at 20 pt and barrel 1 at 25 pt give a pan of 20 and a zoom
			// of 5.
			_originalZoom = Scale.ConvertBarrelsToPoints(1) - _originalPan;

			_timer = new System.Windows.Forms.Timer();
			_timer.Interval = 50;
			_timer.Enabled = true;
			_timer.Tick += new EventHandler(processOperation);
		}

		protected void processOperation(object sender, EventArgs e)
		{
			// Checking Enabled ignores a tick that is already queued after the timer was stopped.
			if (_timer.Enabled && _currentLocation.HasValue)
			{
				Rectangle extents = this._sliderChartElement.Extents;
				Point currentPoint = _currentLocation.Value;
				// Skips work when barrel 0 already sits at originalPan minus the mouse
				// displacement. Example: pan 20 and a move of +10 with barrel 0 at 10 give 20 - 10
				// - 10 = 0.
				if (DoubleUtility.Compare(_originalPan - Scale.ConvertBarrelsToPoints(0) - (currentPoint.X - OriginalLocation.X), 0) != 0)
				{
					switch (_panningType)
					{
						case PanningType.Slider:
						case PanningType.Viewport:
							{
								try
								{
									// Transitions are suspended around the three shifts and
									// resumed in finally, even if a shift throws.
									Scale.SuspendTransition();
									// Restore original viewport pan
									Scale.ShiftPoints(-Scale.ConvertBarrelsToPoints(0));
									// The two shifts move barrel 0 back to its drag-start
									// position, so each tick applies the total displacement from
									// the origin instead of adding up per-tick deltas.
									Scale.ShiftPoints(_originalPan);
									// Shift viewport on distance were mouse had been moved 
									double barrelShift = _sliderChartElement.HorizontalScale.ConvertPointsToBarrels(currentPoint.X - OriginalLocation.X);
									Scale.ShiftBarrels(barrelShift);
								}
								finally
								{
									Scale.ResumeTransition();
								}
								break;
							}

						case PanningType.ViewportLeftBorder:
						{
							//keep the cursor position within the slider bounds
							int x;
							if (currentPoint.X < extents.Left)
								x = extents.Left;
							else
								x = currentPoint.X;

							double barrelShift = _sliderChartElement.HorizontalScale.ConvertPointsToBarrels(x - OriginalLocation.X);
							Range<double> originalRange = _sliderChartElement.HorizontalScaleChartElement.VisibleRange;
							// For a normal range this is negative. Example: Left 100 and Right 300
							// give -200; a barrelShift of 20 gives (-200 - 20) / -200 = 1.1 as the
							// zoom factor.
							double sliderExtentWidth = originalRange.Left - originalRange.Right;
							double newVisibleWidth = (sliderExtentWidth - barrelShift) / sliderExtentWidth;

							Scale.ZoomAbsolute(_originalZoom * newVisibleWidth);	//noninterruted zooming
							Range<double> resultRange = _sliderChartElement.HorizontalScaleChartElement.VisibleRange;

							// Shifting by the change in the right edge keeps that edge in place,
							// so only the left border moves.
							double shift = originalRange.Right - resultRange.Right;
							Scale.ShiftBarrels(shift);	//noninterrupted shift
							
							// The zoom and origin are rebased to the current state, so the next
							// tick handles only the movement since this one.
							_originalZoom = Scale.ConvertBarrelsToPoints(1) - Scale.ConvertBarrelsToPoints(0);
							_originalLocation = new Point(x, currentPoint.Y);

							break;
						}

						case PanningType.ViewportRightBorder:
						{
							//keep the cursor position within the slider bounds
							int x;
							if (currentPoint.X > extents.Right)
								x = extents.Right;
							else
								x = currentPoint.X;

							double barrelShift = _sliderChartElement.HorizontalScale.ConvertPointsToBarrels(x - OriginalLocation.X);
							Range<double> originalRange = _sliderChartElement.HorizontalScaleChartElement.VisibleRange;
							double sliderExtentWidth = originalRange.Left - originalRange.Right;
							// With the same -200 width, a barrelShift of 20 gives (-200 + 20) /
							// -200 = 0.9.
							double newVisibleWidth = (sliderExtentWidth + barrelShift) / sliderExtentWidth;

							Scale.ZoomAbsolute(_originalZoom * newVisibleWidth);	//noninterrupted zooming
							
							//bring back border
							Range<double> resultRange = this._sliderChartElement.HorizontalScaleChartElement.VisibleRange;
							// Restores the left edge, so only the right border moves.
							double shift = originalRange.Left - resultRange.Left;
							
							Scale.ShiftBarrels(shift);	//noninterrupted shift
							_originalZoom = Scale.ConvertBarrelsToPoints(1) - Scale.ConvertBarrelsToPoints(0);
							_originalLocation = new Point(x, currentPoint.Y);

							break;
						}
					}
					// Reset zoom and pan when the viewport matches the slider size
					double roundError = 4;
					Range<double> viewportRange = _sliderChartElement.HorizontalScaleChartElement.VisibleRange;
					// When both edges lie within 4 of the slider extents, the zoom snaps to 1 and
					// barrel 0 moves to point 0, removing any leftover offset.
					if (DoubleUtility.Compare(viewportRange.Left, extents.Left, roundError) == 0 && DoubleUtility.Compare(viewportRange.Right, extents.Right, roundError) == 0)
					{
						Scale.ZoomAbsolute(1);
						Scale.ShiftPoints(-Scale.ConvertBarrelsToPoints(0));
					}
				}
			}

			_currentLocation = null;
		}

		protected bool ProcessUserEvent(UserInputEventArgs e)
		{
			if (e.InputType == UserInputType.MouseMove)
			{
				UserInputEventArgs<MouseEventArgs> mouseArgs = (UserInputEventArgs<MouseEventArgs>)e;
				
				_currentLocation = mouseArgs.OriginalArgs.Location;
				
				return true;
			}
			else
			{
				// Any non-move input ends the drag: the timer stops, capture is released through
				// the element's interaction provider, and false is returned.
				_timer.Enabled = false;
				this._sliderChartElement.GetService<IInteractionProvider>().ReleaseCapture();
				return false;
			}
		}

		bool IInteractionListener.OnUserEvent(UserInputEventArgs e) { return ProcessUserEvent(e); }

		void IInteractionListener.OnCaptureChanged(EventArgs e)
		{
			_timer.Enabled = false;
		}

		/// <summary>
		/// The drag counts as started from the moment the operation is created.
		/// </summary>
		bool IDragOperation.IsStarted { get { return true; } }
	}
}
