/*
 * Paints the slider's viewport. It fills the area under the curve's Last values over the tracker's
 * visible index range, clipped to the viewport Extents. When DrawControl is set, it adds a tinted
 * background and two-tone vertical borders just outside the viewport. Extents is assigned from
 * outside and read on every draw. X positions come from the slider's horizontal scale at notch
 * centres, NotchWidth * (i + 0.5), and y positions from its vertical scale.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.Widget.CurveBase.Scales;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Market.UI.Widget.CurveBase.Com;
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Slider
{
	internal class SliderViewport
	{
		private readonly IHorizontalScaleTracker _tracker;
		private readonly SliderChartElement _slider;

		private bool _drawControl;
		private RectangleD _extents;

		internal const int VIEWPORT_CONTROL_HEIGHT = 10;
		internal const int VIEWPORT_BORDER_WIDTH = 2;

		public RectangleD Extents
		{
			get
			{
				return _extents;
			}
			set
			{
				_extents = value;
			}
		}

		public bool DrawControl
		{
			get
			{
				return _drawControl;
			}
			set
			{
				_drawControl = value;
			}
		}

		public SliderViewport(SliderChartElement slider, IHorizontalScaleTracker tracker)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(slider, "slider");
			QUAREVIAUtils.VerifyArgumentNotNull(tracker, "tracker");

			_slider = slider;
			_tracker = tracker;

			// DrawControl starts as true, so the tint and borders are drawn until it is turned
			// off.
			_drawControl = true;
		}

		internal SliderChartElement Slider
		{
			get
			{
				return _slider;
			}
		}

		internal IHorizontalScaleTracker Tracker
		{
			get
			{
				return _tracker;
			}
		}

		public void DrawViewportLayer(IRender layer, IRenderPropertiesProvider propertiesProvider)
		{
			drawViewportCurve(layer, propertiesProvider);
			if (DrawControl)
			{
				drawViewportBorders(layer, propertiesProvider);
			}
		}

		private void drawViewportCurve(IRender layer, IRenderPropertiesProvider propertiesProvider)
		{
			if (_slider.Curve != null)
			{
				layer.Clipping(_extents.Left, _extents.Top, _extents.Width, _extents.Height);
				layer.SetAntiAlias(true);

				Range<int> indexRange = _tracker.VisibleIndexRange;

				// Pads the range by one index on the left and two on the right, clamped to the
				// value count; the loop end is exclusive. Example: range 5..10 with 11 values
				// gives 4..11.
				int startIndex = Math.Max(0, indexRange.Left - 1);
				int endIndex = Math.Min(_slider.Curve.Values.Count, indexRange.Right + 2);

				//process points
				List<PointD> points = new List<PointD>();

				// The polygon starts at the bottom under the centre of notch 0, not under
				// startIndex.
				points.Add(new PointD(_slider.HorizontalScale.ConvertBarrelsToPoints(_tracker.NotchWidth * 0.5), _slider.Extents.Bottom));

				Color lineColor = PropertiesUtils.GetProperty<Color>(propertiesProvider, RenderProperty.SliderCurveColor);
				Color curveColor = PropertiesUtils.GetProperty<Color>(propertiesProvider, RenderProperty.SliderViewportColor);

				// making fill color a little lighter
				float brightness = ControlColor.GetBrightness(lineColor);
				// Moves brightness 0.2 towards the middle: 0.3 becomes 0.5 and 0.7 becomes 0.5.
				Color fillColor = ControlColor.SetBrightness(lineColor, brightness < 0.5f ? brightness + 0.2f : brightness - 0.2f);

				if (DrawControl)
				{
					// making line color a little dimmer
					float curveBrightness = ControlColor.GetBrightness(curveColor);
					curveColor = ControlColor.SetBrightness(curveColor, curveBrightness < 0.5f ? curveBrightness + 0.2f : curveBrightness - 0.2f);

					layer.LineColor(curveColor);
					layer.FillColor(curveColor);
					layer.FillRectangle(this.Extents);
				}

				layer.LineColor(lineColor);
				layer.FillColor(fillColor);

				double pointX = 0;
				double pointY = 0;
				double prevPointX = 0;

				// Because previousIsValid starts as true and both x values start at 0, a leading
				// run of invalid values drops to the bottom at x 0.
				bool previousIsValid = true;
				bool currentIsValid = false;

				for (int i = startIndex; i < endIndex; i++)
				{
					currentIsValid = _slider.Curve.Values[i].IsValid;
					if (currentIsValid)
					{
						pointX = _slider.HorizontalScale.ConvertBarrelsToPoints(_tracker.NotchWidth * (0.5 + i));
						pointY = _slider.VerticalScale.ConvertBarrelsToPoints(_slider.Curve.Values[i].Last);

						// On an invalid-to-valid change, a bottom point at the new x lets the fill
						// rise vertically instead of slanting.
						if (currentIsValid != previousIsValid)
						{
							points.Add(new PointD(pointX, _slider.Extents.Bottom));
						}
						points.Add(new PointD(pointX, pointY));
					}
					else
					{
						// On a valid-to-invalid change, the outline drops to the bottom at the
						// last valid x. pointX is not updated for invalid values, so the whole
						// invalid run stays at that x.
						if (currentIsValid != previousIsValid)
						{
							points.Add(new PointD(prevPointX, _slider.Extents.Bottom));
						}
						points.Add(new PointD(pointX, _slider.Extents.Bottom));
					}

					previousIsValid = currentIsValid;
					prevPointX = pointX;
				}

				// Closes the polygon at the bottom under the last processed x.
				points.Add(new PointD(prevPointX, _slider.Extents.Bottom));

				// draw viewport curve
				layer.DrawPolygon(points, true, true);

				// Restores antialiasing and clipping so later drawing on the layer is not clipped
				// to the viewport.
				layer.SetAntiAlias(false);
				layer.Clipping();
			}
		}

		private static void drawViewPortControlCircle(IRender render, Color color, PointD drawAt)
		{
			render.LineWidth(1);
			render.LineColor(color);

			// The shape is a 4-px square outline with corner pixels left out: horizontal lines
			// from x+1 to x+3 at the top and bottom, vertical lines from y+1 to y+3 at the sides.
			render.DrawHorizontalLine(drawAt.X + 1, drawAt.X + VIEWPORT_BORDER_WIDTH * 2 - 1, drawAt.Y);
			render.DrawHorizontalLine(drawAt.X + 1, drawAt.X + VIEWPORT_BORDER_WIDTH * 2 - 1, drawAt.Y + VIEWPORT_BORDER_WIDTH * 2);

			render.DrawVerticalLine(drawAt.X, drawAt.Y + 1, drawAt.Y + VIEWPORT_BORDER_WIDTH * 2 - 1);
			render.DrawVerticalLine(drawAt.X + VIEWPORT_BORDER_WIDTH * 2, drawAt.Y + 1, drawAt.Y + VIEWPORT_BORDER_WIDTH * 2 - 1);
		}

		private static void drawViewPortControlCircle(IRender render, Color lightColor, Color darkColor, PointD drawAt)
		{
			// Dark color draws first
			drawViewPortControlCircle(render, darkColor, new PointD(drawAt.X + 1, drawAt.Y));
			drawViewPortControlCircle(render, lightColor, new PointD(drawAt.X, drawAt.Y));
		}

		private void drawViewportControlResizeElements(IRender render, IRenderPropertiesProvider propertiesProvider)
		{
			Color lightColor = PropertiesUtils.GetProperty<Color>(propertiesProvider, RenderProperty.SliderLeftViewportBorderHighlightColor);
			Color darkColor = PropertiesUtils.GetProperty<Color>(propertiesProvider, RenderProperty.SliderViewportBorderHighlightColor);

			double borderHeight = this._slider.Extents.Bottom - VIEWPORT_CONTROL_HEIGHT;
			double widthBase = this._slider.Extents.Bottom - 1 - 1;
			double pointX = _extents.Left;
			// pointY holds an x coordinate, the left edge plus 4. Example: with a slider bottom of
			// 100, borderHeight is 90, widthBase is 98 and point.Y is 94.
			double pointY = pointX + VIEWPORT_BORDER_WIDTH * 2;

			PointD point = new PointD(pointX, this._slider.Extents.Bottom - 5 - 1);

			render.LineWidth(1);
			render.LineColor(lightColor);

			// Left border for Viewport left side scaling
			render.DrawLine(new PointD(point.X - 1, point.Y), new PointD(pointY - 1, widthBase));
			render.DrawLine(point, new PointD(pointY, borderHeight));

			// Highlight
			render.LineColor(darkColor);
			render.DrawLine(point, new PointD(pointY, widthBase));
			render.DrawLine(new PointD(point.X + 1, point.Y), new PointD(pointY + 1, borderHeight));

			// Point for control
			drawViewPortControlCircle(render, lightColor, darkColor, new PointD(pointY + VIEWPORT_BORDER_WIDTH, borderHeight + VIEWPORT_BORDER_WIDTH));

			// Right border for Viewport right side scaling
			pointX = _extents.Right;
			pointY = pointX - VIEWPORT_BORDER_WIDTH * 2;
			// The right side mirrors the left: it reuses point.Y and steps 4 px inward from the
			// right edge.
			point = new PointD(pointX, point.Y);

			// Highlight
			render.LineColor(darkColor);
			render.DrawLine(point, new PointD(pointY, borderHeight));
			render.DrawLine(new PointD(point.X + 1, point.Y), new PointD(pointY + 1, widthBase));

			render.LineColor(lightColor);
			render.DrawLine(new PointD(point.X - 1, point.Y), new PointD(pointY - 1, borderHeight));
			render.DrawLine(point, new PointD(pointY, widthBase));

			// Point for control
			drawViewPortControlCircle(render, lightColor, darkColor, new PointD(pointY - VIEWPORT_BORDER_WIDTH * 2 - 1 - VIEWPORT_BORDER_WIDTH, borderHeight + VIEWPORT_BORDER_WIDTH));
		}

		private void drawViewportBorders(IRender render, IRenderPropertiesProvider propertiesProvider)
		{
			Color leftRightBorderColor = PropertiesUtils.GetProperty<Color>(propertiesProvider, RenderProperty.SliderLeftViewportBorderColor);
			Color topBottomBorderColor = PropertiesUtils.GetProperty<Color>(propertiesProvider, RenderProperty.SliderViewportBorderColor);

			render.LineWidth(1);

			// Left right borders
			// LeftVertical border for Viewport 
			render.LineColor(leftRightBorderColor);
			// Borders sit outside the viewport: the main colour at Left-2 and Right+1, the
			// highlight at Left-1 and Right+2, each spanning the full slider height.
			render.DrawVerticalLine(this._extents.Left - VIEWPORT_BORDER_WIDTH, _slider.Extents.Top, _slider.Extents.Bottom);

			// RightVertical border for Viewport 
			render.DrawVerticalLine(_extents.Right + VIEWPORT_BORDER_WIDTH - 1, _slider.Extents.Top, _slider.Extents.Bottom);

			// Left right borders
			// LeftVertical border for Viewport Highlight
			render.LineColor(topBottomBorderColor);
			render.DrawVerticalLine(this._extents.Left - VIEWPORT_BORDER_WIDTH + 1, _slider.Extents.Top, _slider.Extents.Bottom);

			// RightVertical border for Viewport highlight
			render.DrawVerticalLine(_extents.Right + VIEWPORT_BORDER_WIDTH, _slider.Extents.Top, _slider.Extents.Bottom);
		}
	}
}
