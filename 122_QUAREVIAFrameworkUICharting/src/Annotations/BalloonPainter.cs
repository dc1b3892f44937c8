/*
 * Draws a chart balloon: a bordered box with an optional caption, a dotted delimiter and text,
 * joined by a triangular tail to a snap point, over a translucent shadow. BalloonParameters reads
 * fonts, margins and colors from an IRenderPropertiesProvider and derives body and tail sizes from
 * measured strings. DefineBalloonAllocation uses those sizes to choose orientation and snap point
 * so the balloon fits the chart. Render then builds the polygon in createBalloonPolygon and paints
 * it in drawLayer, reading caption, text, color, snap point and orientation as they stand at that
 * moment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using QUAREVIA.Framework.UI.Rendering;
using Color = QUAREVIA.Framework.UI.Rendering.Color;

namespace QUAREVIA.Framework.UI.Charting.Annotations
{
	/// <summary>
	/// Renders balloon to the ILayer.
	/// </summary>
	public sealed class BalloonPainter
	{
		/// <summary>
		/// Flags, describing orientation of balloon related to snap point.
		/// </summary>
		[FlagsAttribute]
		public enum Orientations
		{
			/// <summary>
			/// Balloon rendered lower then snap point. 
			/// </summary>
			Down = 0x00,
			/// <summary>
			/// Balloon rendered higher then snap point.  
			/// </summary>
			Up = 0x01,
			/// <summary>
			/// Balloon rendered at the left from the snap point.  
			/// </summary>
			Left = 0x00,
			/// <summary>
			/// Balloon rendered at the right from snap point.  
			/// </summary>
			Right = 0x02,
		}

		/// <summary>
		/// Pixels the shadow is offset right and down from the balloon; createBalloonPolygon lowers
		/// it by one on some vertices and overrides it at vertex 0.
		/// </summary>
		private const double SHADOW_SHIFT = 3.0;
		private const byte SHADOW_TRANSPARENCY_LEVEL = 128;
		/// <summary>
		/// Dash pattern for the dotted line under the caption; drawLayer resets the pattern to null
		/// once the text is drawn.
		/// </summary>
		private static readonly float[] DELIMETER_LINE_PATTERN = new float[] { 1, 2 };

		private string _caption;
		private string _text;
		private Color _borderColor;
		private PointD _snapPoint;
		private Orientations _orientation;

		public BalloonPainter(string caption, string text, Color borderColor)
		{
			_caption = caption;
			_text = text;
			_borderColor = borderColor;

			// Unless SetOrientation is called, the balloon opens up and to the right of the snap
			// point.
			_orientation = Orientations.Up | Orientations.Right;
			_snapPoint = new PointD(0, 0);
		}

		public string Caption
		{
			get { return _caption; }
			set { _caption = value; }
		}

		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}

		public Color BorderColor
		{
			get { return _borderColor; }
			set { _borderColor = value; }
		}

		public PointD SnapPoint
		{
			get { return _snapPoint; }
			set { _snapPoint = value; }
		}

		public void SetOrientation(Orientations orientation)
		{
			_orientation = orientation;
		}

		/// <summary>
		/// Colors are not read here. The minimal tail width is the tail width less the rounded font
		/// size, so balloonSize plus minimalTailSize is the full footprint from the snap point; at
		/// font height 12 the tail is 24 by 12 and the minimal tail 12 by 12.
		/// </summary>
		public void CalculateSizes(
			IRenderPropertiesProvider propertiesProvider,
			out SizeD balloonSize, out SizeD minimalTailSize)
		{
			BalloonParameters balloonParams = new BalloonParameters(propertiesProvider, _caption, _text, false);

			balloonSize = balloonParams.BalloonSize;
			minimalTailSize = balloonParams.TailSize;
			minimalTailSize.Width -= balloonParams.RenderingFontSize;
		}

		/// <summary>
		/// Returns false without drawing when the layer is null, or when it is not empty and force
		/// is false; otherwise draws the balloon and returns true.
		/// </summary>
		public bool Render(ILayer layer,
			IRenderPropertiesProvider propertyProvider, bool force, Rectangle? bounds)
		{
			if (layer == null)
				return false;

			BalloonParameters balloonParams = new BalloonParameters(propertyProvider, _caption, _text, true);
			if (layer.IsEmpty | force)
			{
				drawLayer(layer, balloonParams, bounds);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Fits the balloon into the chart control's extents when the element offers
		/// IChartControlService, else into the element's own extents. The snap point moves one
		/// pixel from location on each axis toward the side the balloon opens to.
		/// </summary>
		public void DefineBalloonAllocation(ChartElement element, Point location, IRenderPropertiesProvider propertiesProvider)
		{
			Rectangle chartRect;
			if (element == null)
			{
				// With no element, the bounds are set to the full int range.
				chartRect = Rectangle.FromLTRB(int.MinValue, int.MinValue, int.MaxValue, int.MaxValue);
			}
			else
			{
				var chartControlService = element.GetService<Services.IChartControlService>();
				if (chartControlService != null)
				{
					chartRect = chartControlService.ChartExtents;
				}
				else
				{
					chartRect = element.Extents;
				}
			}
			SizeD balloonSize, minimalTailSize;
			CalculateSizes(propertiesProvider, out balloonSize, out minimalTailSize);
			SizeD realSize = balloonSize + minimalTailSize;

			PointD snapPoint = new PointD(location.X, location.Y);
			Orientations toolTipOrientation = Orientations.Down;

			// Example: chart from 0 to 500, location.X 400, footprint width 150: rightExtent is
			// 500 - 551 = -51, leftExtent is 250, the chart is wider than 150 and -51 is not above
			// 250, so the balloon opens left.
			double rightExtent = (chartRect.Right - (location.X + realSize.Width + 1));
			double leftExtent = location.X - realSize.Width - chartRect.Left;
			if (rightExtent > 0 || chartRect.Width < realSize.Width || rightExtent > leftExtent)
			{
				toolTipOrientation |= Orientations.Right;
				++snapPoint.X;
			}
			else
			{
				// Down has value 0, like Left, so the Right bit stays clear and the balloon opens
				// to the left.
				toolTipOrientation |= Orientations.Down;
				--snapPoint.X;
			}

			// Opens up only when the footprint plus one pixel fits between location and the chart
			// top; otherwise it opens down.
			if ((location.Y - realSize.Height - 1) > chartRect.Top)
			{
				toolTipOrientation |= Orientations.Up;
				--snapPoint.Y;
			}
			else
			{
				toolTipOrientation |= Orientations.Down;
				++snapPoint.Y;
			}

			SetOrientation(toolTipOrientation);
			SnapPoint = snapPoint;
		}

		public static void DrawBalloon(ChartElement element, ILayer layer, IRenderPropertiesProvider propertiesProvider,
			string caption, string text, Color color, Point location)
		{
			BalloonPainter painter = new BalloonPainter(caption, text, color);
			painter.DefineBalloonAllocation(element, location, propertiesProvider);
			// The element's extents go in as bounds, and the balloon is drawn only if the layer is
			// empty.
			painter.Render(layer, propertiesProvider, false, element != null ? element.Extents : (Rectangle?)null);
		}

		/// <summary>
		/// Draws at a given snap point and orientation with no fitting and no bounds; force redraws
		/// a non-empty layer.
		/// </summary>
		public static void DrawBalloon(ILayer layer, IRenderPropertiesProvider propertiesProvider,
			string caption, string text, Color color, PointD location, Orientations orientation, bool force)
		{
			BalloonPainter painter = new BalloonPainter(caption, text, color) { SnapPoint = location };
			painter.SetOrientation(orientation);
			painter.Render(layer, propertiesProvider, force, null);
		}

		/// <summary>
		/// Renders balloon with caption in the specified layer.
		/// </summary>
		/// <param name="layer">Layer.</param>
		/// <param name="balloonParams">Balloon parameters.</param>
		/// <param name="bounds"> </param>
		private void drawLayer(ILayer layer, BalloonParameters balloonParams, Rectangle? bounds)
		{
			PointD[] balloonPoints, shadowPoints;
			PointD textBasisPoint;
			// The shadow is filled first and the balloon over it, so only the shifted part of the
			// shadow stays visible.
			createBalloonPolygon(balloonParams, bounds, out balloonPoints, out shadowPoints, out textBasisPoint);

			layer.LineWidth(1);
			// Draw shadow:
			layer.FillColor(new Color(SHADOW_TRANSPARENCY_LEVEL, Color.Black));
			layer.DrawPolygon(shadowPoints, false, true);

			// Draw balloon
			layer.FillColor(balloonParams.BackgroundColor);
			layer.LineColor(_borderColor);
			layer.DrawPolygon(balloonPoints, true, true);

			// Draw text:
			layer.Font(balloonParams.FontDescription);
			PointD textPoint = new PointD(
				textBasisPoint.X + balloonParams.LeftMargin, textBasisPoint.Y + balloonParams.TopMargin);

			if (!String.IsNullOrEmpty(_caption))
			{
				layer.FontColor(balloonParams.CaptionColor);
				layer.DrawString(_caption, textPoint);
				// The delimiter sits three quarters of the way into the caption spacing and spans
				// the body width less the left and right margins.
				textPoint.Y += balloonParams.CaptionSize.Height;
				// Draw delimeter line:
				layer.LinePattern(DELIMETER_LINE_PATTERN);
				layer.LineColor(balloonParams.CaptionColor);
				layer.DrawHorizontalLine(textPoint.X,
					textPoint.X + balloonParams.BalloonSize.Width - (balloonParams.LeftMargin + balloonParams.RightMargin),
					textPoint.Y + balloonParams.CaptionSpacing * 0.75);
				textPoint.Y += balloonParams.CaptionSpacing;
			}
			layer.FontColor(balloonParams.TextColor);
			layer.SetTabStops(balloonParams.TabStops);
			layer.DrawString(_text, textPoint);
			layer.LinePattern(null);
		}

		private void createBalloonPolygon(BalloonParameters balloonParams, Rectangle? bounds,
			out PointD[] balloonPoints, out PointD[] shadowPoints, out PointD textBasisPoint)
		{
			// Right gives xSign +1; Up gives ySign -1 because screen y grows downward.
			bool rightOrientation = (_orientation & Orientations.Right) == Orientations.Right;
			bool upperOrientation = (_orientation & Orientations.Up) == Orientations.Up;
			double xSign = rightOrientation ? 1 : -1;
			double ySign = upperOrientation ? -1 : 1;

			const int pointsCount = 7;
			List<PointD> points = new List<PointD>(pointsCount);
			// Example with font height 12, tail 24 by 12, body 100 by 40, snap (200,300),
			// Up|Right: (200,300), (224,288), (312,288), (312,248), (212,248), (212,288),
			// (212,288). The body spans x 212 to 312, and the tail is the triangle from the snap
			// point to the gap 212..224 on the body's near edge.
			points.Add(_snapPoint);
			double deltaX = xSign * balloonParams.TailSize.Width;
			double deltaY = ySign * balloonParams.TailSize.Height;
			points.Add(new PointD(_snapPoint.X + deltaX, _snapPoint.Y + deltaY));

			deltaX = xSign * (balloonParams.BalloonSize.Width - Math.Round(balloonParams.RenderingFontSize));
			points.Add(new PointD(points[points.Count - 1].X + deltaX, points[points.Count - 1].Y));
			deltaY = ySign * balloonParams.BalloonSize.Height;
			points.Add(new PointD(points[points.Count - 1].X, points[points.Count - 1].Y + deltaY));
			deltaX = -1 * xSign * balloonParams.BalloonSize.Width;
			points.Add(new PointD(points[points.Count - 1].X + deltaX, points[points.Count - 1].Y));
			deltaY = -1 * ySign * balloonParams.BalloonSize.Height;
			points.Add(new PointD(points[points.Count - 1].X, points[points.Count - 1].Y + deltaY));
			// The repeated vertex 5 keeps seven points, which the fixed shadow indices and the
			// text basis at Count - 2 rely on.
			points.Add(points[points.Count - 1]);

			var desiredWidth = balloonParams.BalloonSize.Width + balloonParams.TailSize.Width;
			// When the bounds are narrower than balloon plus tail, body vertices 2 to 5 are
			// shifted by the horizontal distance from the snap point to the last vertex. The snap
			// point, tail end and last vertex stay where they are.
			if (bounds.HasValue)
			{
				if (bounds.Value.Width < desiredWidth)
				{
					// In the example the offset is 212 - 200 = 12, so vertices 2 to 5 move to x
					// 300 and 200.
					var offset = points[points.Count - 1].X - _snapPoint.X;
					for (int i = 2; i < points.Count - 1; i++)
					{
						points[i] = new PointD(points[i].X - offset, points[i].Y);
					}
				}
			}

			shadowPoints = new PointD[points.Count];
			for (int i = 0; i < points.Count; i++)
			{
				PointD p = points[i];
				// Vertical shift is 3, or 2 for vertices 3 and 4 when opening up and for 1, 2 and
				// 5 when opening down; those vertices lie on the body's upper edge.
				bool horizontalMove = ((i == 3 || i == 4) && upperOrientation) || ((i == 1 || i == 2 || i == 5) && !upperOrientation);
				double deltaShadowY = SHADOW_SHIFT;
				if (horizontalMove)
					deltaShadowY -= 1;

				bool verticalMove = ((i == 4 || i == 5 || i == 1) && rightOrientation) || ((i == 2 || i == 3) && !rightOrientation);
				double deltaShadowX = SHADOW_SHIFT;
				if (verticalMove)
					deltaShadowX -= 1.0;

				// The snap point's shadow uses (-1, 4) when opening up-right and (4, 0) when
				// opening down-left; other orientations keep the rule above.
				if (i == 0)
				{
					if (upperOrientation && rightOrientation)
					{
						deltaShadowX = -1;
						deltaShadowY = SHADOW_SHIFT + 1;
					}
					else if (!upperOrientation && !rightOrientation)
					{
						deltaShadowX = SHADOW_SHIFT + 1;
						deltaShadowY = 0;
					}
				}
				shadowPoints[i] = new PointD(p.X + deltaShadowX, p.Y + deltaShadowY);
			}

			// Vertex 5 lies on the body's near edge at the tail side; subtracting width when
			// opening left and height when opening up gives the body's top-left corner, which also
			// follows the narrowing shift.
			textBasisPoint = points[points.Count - 2];
			if (xSign < 0)
				textBasisPoint.X -= balloonParams.BalloonSize.Width;
			if (ySign < 0)
				textBasisPoint.Y -= balloonParams.BalloonSize.Height;

			balloonPoints = points.ToArray();
		}

		/// <summary>
		/// Holds balloon parameters: margins, balloon size, tail size and so on.
		/// </summary>
		private class BalloonParameters
		{
			private const double VERTICAL_MARGIN_COEFFICIENT = 0.34;
			private const double HORIZONTAL_MARGIN_COEFFICIENT = 0.3;

			private FontDescription _fontDescription;
			private double _renderingFontSize;
			private SizeD _captionSize;
			private SizeD _balloonSize;
			private SizeD _tailSize;
			private Color _captionColor;
			private Color _textColor;
			private Color _backgroundColor;
			private double _topMargin;
			private double _bottomMargin;
			private double _leftMargin;
			private double _rightMargin;
			private double _captionSpacing;

			public float[] TabStops { get; private set; }

			public BalloonParameters(IRenderPropertiesProvider propertiesProvider,
				string caption, string text, bool shouldDefineColors)
			{
				// Must run first, since it sets the font, margins and caption spacing used below.
				getRenderProperties(propertiesProvider, shouldDefineColors);
				// The rounded height of a measured "A" sets the tail size and the margin trims.
				_renderingFontSize = Math.Round(FontDescription.MeasureString("A").Height);

				var verticalMargin = VERTICAL_MARGIN_COEFFICIENT * _renderingFontSize;
				var horizontalMargin = HORIZONTAL_MARGIN_COEFFICIENT * _renderingFontSize;

				if (String.IsNullOrEmpty(caption))
				{
					_captionSize = SizeD.Empty;
					// With no caption, the spacing read from the provider is dropped.
					_captionSpacing = 0;
				}
				else
				{
					_captionSize = FontDescription.MeasureString(caption);
					// At font height 12, 4.08 is trimmed from each measured height and 3.6 from
					// each width.
					_captionSize.Height -= verticalMargin;
					_captionSize.Width -= horizontalMargin;
				}

				var textSize = FontDescription.MeasureString(text);
				textSize.Height -= verticalMargin;
				textSize.Width -= horizontalMargin;

				_balloonSize = new SizeD();
				// Height adds both margins, caption spacing, caption and text plus one pixel at
				// each end; width adds both margins to the wider of caption and text; both are
				// rounded.
				_balloonSize.Height = Math.Round(1 + _topMargin + _bottomMargin +
					_captionSpacing + _captionSize.Height + textSize.Height + 1);
				_balloonSize.Width = Math.Round(_leftMargin + _rightMargin + Math.Max(_captionSize.Width, textSize.Width));
				_tailSize = new SizeD();
				_tailSize.Width = Math.Round(_renderingFontSize * 2);
				_tailSize.Height = Math.Round(_renderingFontSize);
			}

			public FontDescription FontDescription { get { return _fontDescription; } }
			public double RenderingFontSize { get { return _renderingFontSize; } }
			public SizeD CaptionSize { get { return _captionSize; } }
			public SizeD BalloonSize { get { return _balloonSize; } }
			public SizeD TailSize { get { return _tailSize; } }
			public Color CaptionColor { get { return _captionColor; } }
			public Color TextColor { get { return _textColor; } }
			public Color BackgroundColor { get { return _backgroundColor; } }
			public double TopMargin { get { return _topMargin; } }
			public double BottomMargin { get { return _bottomMargin; } }
			public double LeftMargin { get { return _leftMargin; } }
			public double RightMargin { get { return _rightMargin; } }
			public double CaptionSpacing { get { return _captionSpacing; } }

			private void getRenderProperties(IRenderPropertiesProvider propertiesProvider, bool shouldDefineColors)
			{
				// Colors are read only for rendering; for CalculateSizes they keep default values.
				if (shouldDefineColors)
				{
					_captionColor = propertiesProvider.GetProperty<Color>(RenderProperty.BalloonCaptionFontColor);
					_textColor = propertiesProvider.GetProperty<Color>(RenderProperty.BalloonTextFontColor);
					_backgroundColor = propertiesProvider.GetProperty<Color>(RenderProperty.BalloonFillColor);
				}

				_fontDescription = new FontDescription(
					propertiesProvider.GetProperty<string>(RenderProperty.BalloonFontName),
					propertiesProvider.GetProperty<float>(RenderProperty.BalloonFontSize),
					propertiesProvider.GetProperty<FontDescription.FontStyle>(RenderProperty.BalloonFontStyle));

				_topMargin = propertiesProvider.GetProperty<double>(RenderProperty.BalloonTopMargin);
				_bottomMargin = propertiesProvider.GetProperty<double>(RenderProperty.BalloonBottomMargin);
				_leftMargin = propertiesProvider.GetProperty<double>(RenderProperty.BalloonLeftMargin);
				_rightMargin = propertiesProvider.GetProperty<double>(RenderProperty.BalloonRightMargin);
				_captionSpacing = propertiesProvider.GetProperty<double>(RenderProperty.BalloonCaptionSpacing);
				TabStops = propertiesProvider.GetPropertyOrDefault<float[]>(RenderProperty.BalloonTabStops);
			}
		};
	}
}
