using System;
using System.Collections.Generic;
using System.Drawing;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Rendering.GDIPlusRenderer
{
	/// <summary>
	/// Provides <see cref="IGDIPlusRenderTarget"/> implementation that
	/// adapts user-supplied <c>Graphics</c> object to the <see cref="IGDIPlusRenderTarget"/> interface.
	/// </summary>
	class GraphicsAdapter : IGDIPlusRenderTarget
	{
		#region Construction
		/// <summary>
		/// Initializes new instance.
		/// </summary>
		/// <param name="graphics">The <c>Graphics</c> object to adapt</param>
		/// <exception cref="System.ArgumentNullException">When graphics is null</exception>
		public GraphicsAdapter(Graphics graphics)
		{
			// The caller owns the Graphics. EndRender below leaves it alone and never disposes it.
			QUAREVIAUtils.VerifyArgumentNotNull(graphics, "graphics");
			_graphics = graphics;
		}
		#endregion //Construction

		#region IGDIPlusRenderTarget interface
		/// <summary>
		/// Returns user-supplied <c>Graphics</c> object to the caller.
		/// </summary>
		/// <returns>The adapted <c>Graphics</c> object</returns>
		public Graphics BeginRender()
		{
			return _graphics;
		}

		/// <summary>
		/// Does nothing
		/// </summary>
		public void EndRender()
		{
		}
		#endregion //IGDIPlusRenderTarget interface

		#region Private members
		Graphics _graphics;
		#endregion //Private members
	}


	/// <summary>
	/// Holds an <see cref="Bitmap"/>. The size of the bitmap is guaranteed to
	/// be enough to hold requested size.
	/// Every time new larger bitmap is requested the <see cref="Bitmap"/> property is invalidated with
	/// new larger bitmap.
	/// </summary>
	internal class BitmapBuffer
	{
		private Bitmap _bitmap;

		/// <summary>
		/// The <see cref="Bitmap"/>. The size of the bitmap is guaranteed to
		/// be enough to hold requested size. Note that the size is the maximum width and height
		/// of all the requested sizes and not the sum of them.
		/// Every time new larger bitmap is requested the bitmap is invalidated with
		/// new larger bitmap.
		/// </summary>
		public Bitmap Bitmap
		{
			get
			{
				return _bitmap;
			}
		}

		/// <summary>
		/// Requests bitmap of a given size. The method returns <see cref="Bitmap"/>, whose
		/// size is guaranteed to be larger or equal to the requested size.
		/// So for example, if one request 100x100 bitmap and then 200x50 bitmap, he'll be presented
		/// 200x100 bitmap for both requests.
		/// <see cref="Bitmap"/> is only changed when requested bitmap of larger size than current one is
		/// requested. In that case previous bitmap is destroyed and new larger one created.
		/// </summary>
		/// <param name="size">Required size of the bitmap</param>
		/// <seealso cref="Bitmap"/>
		public Bitmap CreateBitmap(Size size)
		{
			// A non-positive size still returns a bitmap, 1x1 if none exists yet. An existing
			// larger bitmap is kept.
			if ((size.Width <= 0)||(size.Height <= 0))
			{
				if (_bitmap == null)
					_bitmap = new Bitmap(1, 1);
			}
			else
			{
				// A new bitmap is made only when a dimension grows, at exactly the requested size.
				// For example, after 100x100 a request for 200x50 creates a 200x50 bitmap, and a
				// later 150x80 request creates 150x80.
				if ((_bitmap == null) || (_bitmap.Width < size.Width) ||
					(_bitmap.Height < size.Height))
				{
					// The old bitmap is disposed here, so earlier references returned by this
					// method become unusable.
					if (_bitmap != null)
						_bitmap.Dispose();
					_bitmap = new Bitmap(size.Width, size.Height);
				}
			}
			return _bitmap;
		}
	}

    /// <summary>
    /// GDI+ renderer.
    /// </summary>
	public class GDIPlusRendererImpl : Renderer, IRender
	{
		#region IRenderer interface
		/// <summary>
		/// Gets <see cref="IRender"/> interface for this renderer.
		/// </summary>
		public override IRender RenderInterface
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Returns renderer type.
		/// </summary>
		public override RendererType RendererType
		{
			get { return RendererType.GDIPLUS; }
		}

		/// <summary>
		/// Gets/sets layer type.
		/// By default, layer type is empty string.
		/// When null is assigned, empty string is used.
		/// </summary>
		/// <seealso cref="QUAREVIA.Framework.UI.Rendering.GDIPlusRenderer.MetafileLayer"/>
		/// <seealso cref="LayerType"/>
		public override string LayerType
		{
			get
			{
				if (_useMetafileLayers)
					return METAFILE_LAYER_NAME;
				else
					return string.Empty;
			}
			set
			{
				// The match ignores case. Null or any other name switches metafile layers off.
				_useMetafileLayers = (string.Compare(value, METAFILE_LAYER_NAME, true) == 0);
			}
		}

		/// <summary>
		/// GDI+ renderer can be used for any render target type
		/// </summary>
		/// <param name="targetType">Render target type</param>
		/// <returns><c>true</c></returns>
		public override bool IsTargetTypeSupported(RenderTargetType targetType)
		{
			return true;
		}

		/// <summary>
		/// Initializes rendering targetting GDI+ renderer to <c>renderTarget</c>.
		/// </summary>
		/// <param name="renderTarget">
		/// Rendering target. Should be either <see cref="WinFormsControl"/> or <c>Graphics</c>.
		/// <see cref="RenderTargetType"/> corresponds to the render target type. 
		/// </param>
		/// <param name="measureInstrument">Render Measures serice obect to use for time measurements accross render and idle calls</param>
		/// <exception cref="System.ArgumentNullException">When renderTarget is null</exception>
		/// <exception cref="System.InvalidOperationException">When cannot determine the type of render target </exception>
		public override void BeginRender(object renderTarget, IRenderMeasureInstrument measureInstrument)
		{
			base.BeginRender(renderTarget, measureInstrument);
			// The adapter is chosen from the target's type. _graphics stays valid until EndRender
			// clears it.
			_target = CreateRenderTargetAdapter(renderTarget);
			_graphics = _target.BeginRender();
		}

		/// <summary>
		/// Cleans after execution of rendering. 
		/// </summary>
		/// <exception cref="System.InvalidOperationException">When rendering have been already ended</exception>
		public override void EndRender()
		{
			// The base EndRender runs before the check, so it runs even when no rendering was
			// started.
			base.EndRender();
			if (_target == null)
				throw new InvalidOperationException("The rendering is not started yet");

			_target.EndRender();
			_graphics = null;
			_target = null;
		}
		#endregion //IRenderer interface

		#region RenderSupport
		/// <summary>
		/// Creates rendering layer with specific ID implementation.
		/// If ID is not known when null is returned
		/// default generation procedure is used by the caller.
		/// See <see cref="QUAREVIA.Framework.UI.Rendering.GDIPlusRenderer.MetafileLayer"/>
		/// for the example of specific layer implementation.
		/// </summary>
		public override ILayer CreateSpecificLayer(string layerID, ZOrderLevel level, Size extents)
		{
			if (_useMetafileLayers)
				return new MetafileLayer(layerID, level, extents);
			else
				return null;
		}
		#endregion

		#region Internal Interface

        internal const string METAFILE_LAYER_NAME = "Metafile";

        protected Graphics Graphics
		{
			get { return _graphics; }
		}

		internal StringFormat StringFormat
		{
			get { return _stringFormat; }
		}

		internal virtual IGDIPlusRenderTarget CreateRenderTargetAdapter(object renderTarget)
		{
			if (renderTarget == null)
				throw new ArgumentNullException("renderTarget");

			if (renderTarget is WinFormsControl)
			{
				WinFormsControl control = (WinFormsControl)renderTarget;
				// Painting into a control needs its window handle. A control that has no handle
				// yet is rejected instead of rendered.
				if (!control.IsHandleCreated)
					throw new InvalidOperationException("Trying to render within a control without valid window handle");
				return new WinFormsGDIPlusAdapter(control);
			}
			else if (renderTarget is Graphics)
				return new GraphicsAdapter((Graphics)renderTarget);
			// Only WinFormsControl and Graphics targets are accepted. Any other type fails here.
			throw new InvalidOperationException("Trying to render for unknown type of render target");
		}

        internal virtual void DrawMetafile(System.Drawing.Imaging.Metafile metafile)
		{
			// The metafile is drawn at 0,0 at its own size, under whatever transform is current.
			Graphics.DrawImage(metafile, new Rectangle(0, 0, metafile.Width, metafile.Height));
		}
		#endregion

		#region IRender interface
		/// <summary>
		/// Sets current line color.
		/// </summary>
		/// <param name="color">Line color</param>
		public virtual void LineColor(Color color)
		{
			// The framework colour's channels are copied into a System.Drawing colour. The pen
			// itself is reused.
			_pen.Color = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
			OnRenderStateChanged();
		}

		/// <summary>
		/// Sets current fill color.
		/// </summary>
		/// <param name="color">Fill color</param>
		public virtual void FillColor(Color color)
		{
			_brush.Color = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
			OnRenderStateChanged();
		}

		/// <summary>
		/// Sets current font. When null is passed the default font is used.
		/// </summary>
		/// <param name="font">Font description</param>
		public virtual void Font(FontDescription font)
		{
			if (font == null)
				font = new FontDescription(DEFAULT_FONT_NAME, DEFAULT_FONT_SIZE);
			_font = FontHelper.RegisterGDIPlusFont(font);
		}

		/// <summary>
		/// Sets current font color.
		/// </summary>
		/// <param name="color">Font color</param>
		public virtual void FontColor(Color color)
		{
			if (_fontBrush != null)
			{
				_fontBrush.Dispose();
				_fontBrush = null;
			}
			// The font brush is replaced instead of changed, and the previous one is disposed
			// first.
			_fontBrush = new SolidBrush(System.Drawing.Color.FromArgb((int)color.ARGB));
			OnRenderStateChanged();
		}

		/// <summary>
		/// Sets current line width.
		/// </summary>
		/// <param name="width">Line width</param>
		public virtual void LineWidth(double width)
		{
			_pen.Width = (float)width;
			OnRenderStateChanged();
		}

		/// <summary>
		/// Sets current line pattern. Null or empty pattern means solid line.
		/// </summary>
		/// <param name="lengths">Lengths of dashes and spaces</param>
		public virtual void LinePattern(float[] lengths)
		{
			// A null or empty pattern falls back to solid. That also re-enables the
			// filled-rectangle fast path in DrawLine.
			if (lengths != null && lengths.Length != 0)
				_pen.DashPattern = lengths;
			else
				_pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			OnRenderStateChanged();
		}

		/// <summary>
		/// Turns anti-aliasing on or off.
		/// </summary>
		/// <param name="value">true to turn anti-aliasing on</param>
		public virtual void SetAntiAlias(bool value)
		{
			if (value)
			{
				// Anti-aliasing on means both high-quality smoothing and a half-pixel offset. Off
				// resets both together.
				_graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
				OnRenderStateChanged();
				_graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
				OnRenderStateChanged();
			}
			else
			{
				_graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
				OnRenderStateChanged();
				_graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
				OnRenderStateChanged();
			}
		}

		/// <summary>
		/// Turns rounded line caps on or off.
		/// </summary>
		/// <param name="value">true to use rounded line caps</param>
		public virtual void SetRoundedLineCaps(bool value)
		{
			if (value)
			{
				_pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
				OnRenderStateChanged();
				_pen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
				OnRenderStateChanged();
			}
			else
			{
				_pen.EndCap = System.Drawing.Drawing2D.LineCap.NoAnchor;
				OnRenderStateChanged();
				_pen.StartCap = System.Drawing.Drawing2D.LineCap.NoAnchor;
				OnRenderStateChanged();
			}
		}

		/// <summary>
		/// Resets all rendering settings to their default values.
		/// </summary>
		public virtual void ResetSettings()
		{
			// Alignment and tab-stop setters change this copy, never the shared GenericTypographic
			// instance.
			_stringFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
			Font(null);
			FontColor(DEFAULT_FONT_COLOR);
			LineWidth(DEFAULT_LINE_WIDTH);
			LineColor(DEFAULT_LINE_COLOR);
			LinePattern(null);
			FillColor(DEFAULT_BRUSH_COLOR);
			SetAntiAlias(DEFAULT_ANTIALIAS);
			SetRoundedLineCaps(DEFAULT_ROUNDED_LINE_CAPS);
			// Clipping and SetTransform use the current Graphics, so ResetSettings only works
			// between BeginRender and EndRender.
			Clipping();
			SetTransform(MatrixD.Identity);
		}

		/// <summary>
		/// Clears the canvas.
		/// </summary>
		public virtual void Clear(Color color)
		{
			Graphics.Clear(System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B));
		}

		/// <summary>
		/// Draws a line in the canvas with current line color/width/pattern setting.
		/// Length of the pattern is equal to width (so, if width is 10 that pattern of width
		/// 10 is drawn on and then off).
		/// </summary>
		/// <param name="sx">Start point X</param>
		/// <param name="sy">Start point Y</param>
		/// <param name="ex">End point X</param>
		/// <param name="ey">End point Y</param>
		public virtual void DrawLine(double sx, double sy, double ex, double ey)
		{
			int isx;
			int isy;
			int iex;
			int iey;
			// Coordinates snap to whole pixels. Math.Round rounds halves to even, so 2.5 gives 2
			// and 3.5 gives 4.
			isx = (int)Math.Round(sx);
			isy = (int)Math.Round(sy);
			iex = (int)Math.Round(ex);
			iey = (int)Math.Round(ey);

            // solid horizontal/vertical lines without line caps are drawn as filled rectangles
			if ( _pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Solid)
			{
				// A line whose ends round to the same point is drawn as a single pixel.
				if (isx == iex && isy == iey)
				{
					_graphics.FillRectangle(new SolidBrush(_pen.Color), isx, isy, 1, 1);
					//NOTE:PERFORMANCE
					OnPrimitiveDrawn(RenderPrimitiveType.Line, 1);
				}
				else if (isy == iey && _pen.EndCap == System.Drawing.Drawing2D.LineCap.NoAnchor)
				{
					// This fast path needs no end caps. Lines with rounded caps go through the
					// general GDI+ line call.
					drawSolidHorizontalLine(isx, iex, isy);
				}
				else if (isx == iex && _pen.EndCap == System.Drawing.Drawing2D.LineCap.NoAnchor)
				{
					drawSolidVerticalLine(isx, isy, iey);
				}
                // general case drawing
				else
				{
					_graphics.DrawLine(_pen, isx, isy, iex, iey);
					//NOTE:PERFORMANCE
					OnPrimitiveDrawn(RenderPrimitiveType.Line, 1);
				}
			}
			else
			{
				_graphics.DrawLine(_pen, isx, isy, iex, iey);
				//NOTE:PERFORMANCE
				OnPrimitiveDrawn(RenderPrimitiveType.Line, 1);
			}
		}

		/// <summary>
		/// Draws a line in the canvas with current line color/width/pattern setting.
		/// Length of the pattern is equal to width (so, if width is 10 that pattern of width
		/// 10 is drawn on and then off).
		/// </summary>
		public virtual void DrawLine(PointD start, PointD end)
		{
			DrawLine(start.X, start.Y, end.X, end.Y);
		}

		/// <summary>
		/// Draws a horizontal line in the canvas with current line color/width/pattern setting.
		/// </summary>
		/// <param name="sx">Start point X</param>
		/// <param name="ex">End point X</param>
		/// <param name="y">Y coordinate</param>
		public virtual void DrawHorizontalLine(double sx, double ex, double y)
		{
			if ( (_pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Solid)
                && (_pen.EndCap == System.Drawing.Drawing2D.LineCap.NoAnchor) )
			{
				int isx = (int)Math.Round(sx);
				int iex = (int)Math.Round(ex);
				int iy = (int)Math.Round(y);
				drawSolidHorizontalLine(isx, iex, iy);
			}
			else
				DrawLine(sx, y, ex, y);
		}

		/// <summary>
		/// Draws a vertical line in the canvas with current line color/width/pattern setting.
		/// </summary>
		/// <param name="x">X coordinate</param>
		/// <param name="sy">Start point Y</param>
		/// <param name="ey">End point Y</param>
		public virtual void DrawVerticalLine(double x, double sy, double ey)
		{
			if ( (_pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Solid)
				&& (_pen.EndCap == System.Drawing.Drawing2D.LineCap.NoAnchor) )
			{
				int ix = (int)Math.Round(x);
				int isy = (int)Math.Round(sy);
				int iey = (int)Math.Round(ey);
				drawSolidVerticalLine(ix, isy, iey);
			}
			else
				DrawLine(x, sy, x, ey);
		}

		/// <summary>
		/// Draws a rectangle in the canvas with current line color/width/pattern setting.
		/// </summary>
		/// <param name="x">X</param>
		/// <param name="y">Y</param>
		/// <param name="width">Width</param>
		/// <param name="height">Heigth</param>
		public virtual void DrawRectangle(double x, double y, double width, double height)
		{
			_graphics.DrawRectangle(_pen, (float)x, (float)y, (float)width, (float)height);
			//NOTE:PERFORMANCE
			OnPrimitiveDrawn(RenderPrimitiveType.Rectangle, 1);
		}

		/// <summary>
		/// Draws a rectangle in the canvas with current line color/width/pattern setting.
		/// </summary>
		/// <param name="rect">Drawing rectangle</param>
		public virtual void DrawRectangle(RectangleD rect)
		{
			DrawRectangle(rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Draws a filled rectangle in the canvas with current fill color and current
		/// clipping region.
		/// </summary>
		/// <param name="x">X</param>
		/// <param name="y">Y</param>
		/// <param name="width">Width</param>
		/// <param name="height">Heigth</param>
		public virtual void FillRectangle(double x, double y, double width, double height)
		{
			// Addition +1 is needed in order to be the same as in .Net 2.0
			_graphics.FillRectangle(_brush,
				(int)Math.Round(x), (int)Math.Round(y),
				(int)Math.Round(width) + 1, (int)Math.Round(height) + 1);
			//NOTE:PERFORMANCE
			OnPrimitiveDrawn(RenderPrimitiveType.FilledRectangle, 1);
		}

		/// <summary>
		/// Draws a filled rectangle in the canvas with current fill color and current
		/// clipping region.
		/// </summary>
		/// <param name="rect">Drawing rectangle</param>
		public virtual void FillRectangle(RectangleD rect)
		{
			FillRectangle(rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Draws filled rectangle with borders.
		/// </summary>
		public virtual void DrawFillRectangle(double x, double y, double width, double height)
		{
			FillRectangle(x, y, width, height);
			DrawRectangle(x, y, width, height);
		}

		/// <summary>
		/// Draws filled rectangle with borders.
		/// </summary>
		public virtual void DrawFillRectangle(RectangleD rect)
		{
			FillRectangle(rect.X, rect.Y, rect.Width, rect.Height);
			DrawRectangle(rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Draws filled polygon with borders if requested.
		/// </summary>
		/// <param name="points">Collection of points</param>
		/// <param name="hasBorders">If true polygon borders are drawn</param>
		/// <param name="isFilled">If true polygon is filled</param>
		public virtual void DrawPolygon(ICollection<PointD> points, bool hasBorders, bool isFilled)
		{
			// The array is sized from Count before enumerating, so Count must match the number of
			// enumerated points.
			System.Drawing.PointF[] ps = new System.Drawing.PointF[points.Count];
			int i = 0;
			foreach (PointD point in points)
			{
				ps[i] = new PointF((float) point.X, (float)point.Y);
				++i;
			}
			if (isFilled)
			{
				// Winding fill mode fills self-overlapping regions instead of leaving even-overlap
				// holes.
				_graphics.FillPolygon(_brush, ps, System.Drawing.Drawing2D.FillMode.Winding);
				OnPrimitiveDrawn(RenderPrimitiveType.FilledPolygon, 1);
			}
			if (hasBorders)
			{
				_graphics.DrawPolygon(_pen, ps);
				OnPrimitiveDrawn(RenderPrimitiveType.Polygon, 1);
			}
		}

		/// <summary>
		/// Draws the circle in the canvas with current line color/width/pattern setting.
		/// If the radius plus the line width is not larger than 1.5 draws a small rectangle instead.
		/// </summary>
		/// <param name="x">X coordinate</param>
		/// <param name="y">Y coordinate</param>
		/// <param name="radius">Circle radius</param>
		public virtual void DrawCircle(double x, double y, double radius)
		{
            // special case drawing of too small circle
			if (radius + _pen.Width <= 1.5 - 0.00000001)
				_graphics.DrawRectangle(_pen, (float)Math.Round(x), (float)Math.Round(y), 0.5f, 0.5f);
            // general case drawing
            else
                _graphics.DrawEllipse(_pen, (float)(x - radius), (float)(y - radius), (float)(2d * radius), (float)(2d * radius));

			// A circle counts as one primitive whichever branch drew it.
			OnPrimitiveDrawn(RenderPrimitiveType.Circle, 1);
		}

		/// <summary>
		/// Draws the circle in the canvas with current line color/width/pattern setting.
		/// If the radius plus the line width is not larger than 1.5 draws a small rectangle instead.
		/// </summary>
		/// <param name="origin">Circle center</param>
		/// <param name="radius">Circle radius</param>
		public virtual void DrawCircle(PointD origin, double radius)
		{
			DrawCircle(origin.X, origin.Y, radius);
		}

		/// <summary>
		/// Draws a filled circle in the canvas with current fill color and current
		/// clipping region. If the radius of a circle if less the 0.75 draws a
		/// rectangle with width/height == 1.
		/// </summary>
		/// <param name="x">X coordinate</param>
		/// <param name="y">Y coordinate</param>
		/// <param name="radius">Circle radius</param>
		public virtual void FillCircle(double x, double y, double radius)
		{
          // special case drawing of too small circle
            if (radius <= 0.75 - 0.00000001)
                _graphics.FillRectangle(_brush, (float)Math.Round(x), (float)Math.Round(y), 1f, 1f);
            // general case drawing
			else
                _graphics.FillEllipse(_brush, (float)(x - radius), (float)(y - radius), (float)(2d * radius), (float)(2d * radius));

			OnPrimitiveDrawn(RenderPrimitiveType.FilledCircle, 1);
		}

		/// <summary>
		/// Draws a filled circle in the canvas with current fill color and current
		/// clipping region. If the radius of a circle if less the 0.75 draws a
		/// rectangle with width/height == 1.
		/// </summary>
		/// <param name="origin">Circle center</param>
		/// <param name="radius">Circle radius</param>
		public virtual void FillCircle(PointD origin, double radius)
		{
			FillCircle(origin.X, origin.Y, radius);
		}

		/// <summary>
		/// Draws filled circle with borders.
		/// </summary>
		public virtual void DrawFillCircle(double x, double y, double radius)
		{
			FillCircle(x, y, radius);
			DrawCircle(x, y, radius);
		}

		/// <summary>
		/// Draws filled circle with borders.
		/// </summary>
		public virtual void DrawFillCircle(PointD origin, double radius)
		{
			FillCircle(origin.X, origin.Y, radius);
			DrawCircle(origin.X, origin.Y, radius);
		}

		/// <summary>
		/// Draws a string in the canvas with current font/line/background colors/properties.
		/// </summary>
		/// <param name="text">String to draw</param>
		/// <param name="x">X</param>
		/// <param name="y">Y</param>
		public virtual void DrawString(string text, double x, double y)
		{
			// Text is drawn with the shared StringFormat, so alignment and tab stops set earlier
			// apply to every string.
			_graphics.DrawString(text, _font, _fontBrush, (float)x, (float)y, _stringFormat);
			//NOTE:PERFORMANCE
			OnRenderStateChanged();
			OnPrimitiveDrawn(RenderPrimitiveType.Text, 1);
		}

		/// <summary>
		/// Draws a string in the canvas with current font/line/background colors/properties.
		/// </summary>
		/// <param name="text">String to draw</param>
		/// <param name="origin">Text origin</param>
		public virtual void DrawString(string text, PointD origin)
		{
			DrawString(text, origin.X, origin.Y);
		}

		/// <summary>
		/// Sets horizontal text alignment for all drawn strings.
		/// </summary>
		/// <param name="alignment">Alignment</param>
		public void FontHorizontalAlignment(FontAlignment alignment)
		{
			_stringFormat.Alignment = toStringAlignment(alignment);
		}

		/// <summary>
		/// Sets vertical text alignment for all drawn strings.
		/// </summary>
		/// <param name="alignment">Alignment</param>
		public void FontVerticalAlignment(FontAlignment alignment)
		{
			_stringFormat.LineAlignment = toStringAlignment(alignment);
		}


		/// <summary>
		/// Sets tabs sizes for string rendering.
		/// </summary>
		/// <param name="tabs">An array of floating point increments to use for tabs</param>
		public void SetTabStops(float[] tabs)
		{
			_stringFormat.SetTabStops((float)0.0, tabs);
		}

		/// <summary>
		/// Turns off a clipping.
		/// </summary>
		public virtual void Clipping()
		{
			_graphics.ResetClip();
		}

		/// <summary>
		/// Sets rectangle clipping zone.
		/// </summary>
		/// <param name="x">X</param>
		/// <param name="y">Y</param>
		/// <param name="width">Width</param>
		/// <param name="height">Height</param>
		public virtual void Clipping(double x, double y, double width, double height)
		{
			// One pixel is added to width and height so the right and bottom edges stay inside the
			// clip, matching FillRectangle. For example, 0,0,10,10 clips to an 11x11 area.
			_graphics.SetClip(new RectangleF((float)x, (float)y, (float)width+1, (float)height+1));
		}

		/// <summary>
		/// Sets rectangle clipping zone.
		/// </summary>
		public virtual void Clipping(RectangleD rect)
		{
			_graphics.SetClip(new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width + 1, (float)rect.Height + 1));
		}

		/// <summary>
		/// Sets world transformation.
		/// </summary>
		public virtual void SetTransform(MatrixD matrix)
		{
			// The transform is replaced, not combined. The Translate, Scale and Rotate calls below
			// compose onto whatever is current.
			System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix((float)matrix.Elements[0],
				(float)matrix.Elements[1], (float)matrix.Elements[2], (float)matrix.Elements[3],
				(float)matrix.OffsetX, (float)matrix.OffsetY);
			_graphics.Transform = m;
		}

		/// <summary>
		/// Applies world transformation:
		/// Xnew = m00*Xold + m10*Yold + m20
		/// Ynew = m01*Xold + m11*Yold + m21
		/// </summary>
		/// <param name="x">X offset</param>
		/// <param name="y">Y offset</param>
		public virtual void TranslateTransform(double x, double y)
		{
			_graphics.TranslateTransform((float)x, (float)y);
		}

		/// <summary>
		/// Applies world transformation:
		/// Xnew = m00*Xold + m10*Yold + m20
		/// Ynew = m01*Xold + m11*Yold + m21
		/// </summary>
		public virtual void TranslateTransform(VectorD v)
		{
			TranslateTransform(v.X, v.Y);
		}

		/// <summary>
		/// Applies world transformation:
		/// Xnew = m00*Xold + m10*Yold + m20
		/// Ynew = m01*Xold + m11*Yold + m21
		/// </summary>
		public virtual void TranslateTransform(PointD p)
		{
			TranslateTransform(p.X, p.Y);
		}

		/// <summary>
		/// Applies world transformation:
		/// Xnew = m00 * Xold
		/// Ynew = m11 * Yold
		/// </summary>
		/// <param name="scale">Scale factor</param>
		public virtual void ScaleTransform(double scale)
		{
			ScaleTransform(scale, scale);
		}

		/// <summary>
		/// Applies world transformation:
		/// Xnew = m00 * Xold
		/// Ynew = m11 * Yold
		/// </summary>
		/// <param name="x">X scale factor</param>
		/// <param name="y">Y scale factor</param>
		public virtual void ScaleTransform(double x, double y)
		{
			_graphics.ScaleTransform((float)x, (float)y);
		}

		/// <summary>
		/// Applies world transformation:
		/// Xnew = m00 * Xold
		/// Ynew = m11 * Yold
		/// </summary>
		public virtual void ScaleTransform(VectorD v)
		{
			_graphics.ScaleTransform((float)v.X, (float)v.Y);
		}

		/// <summary>
		/// Applies world transformation:
		/// Xnew = m00*Xold + m10*Yold + m20
		/// Ynew = m01*Xold + m11*Yold + m21
		/// </summary>
		/// <param name="angle">Angle in radians</param>
		public virtual void RotateTransform(double angle)
		{
			_graphics.RotateTransform((float)(angle * 180.0 / Math.PI));
		}
		#endregion // IRender interface

		#region Private members
		private void drawSolidHorizontalLine(int sx, int ex, int y)
		{
			// A pen width of zero or less, the default, is drawn 1 pixel wide.
			float penWidth = _pen.Width;
			if (penWidth <= 0)
				penWidth = 1;

			// Ends are inclusive. For example, x from 5 to 2 fills x=2..5, which is 4 pixels.
			int x1 = Math.Min(sx, ex);
			int x2 = Math.Max(sx, ex);
			int width = (int)Math.Round(penWidth);
			// The band is centred on y. With pen width 3 the offset is 1, which fills rows
			// y-1..y+1. With width 2 the rows are y-1..y.
			int offset = (int)(0.5 * width);
			_graphics.FillRectangle(new SolidBrush(_pen.Color), x1, y - offset, x2-x1+1, width);

			//NOTE:PERFORMANCE 
			OnPrimitiveDrawn(RenderPrimitiveType.Line, 1);
		}

		private void drawSolidVerticalLine(int x, int sy, int ey)
		{
			float penWidth = _pen.Width;
			if (penWidth <= 0)
				penWidth = 1;

			int y1 = Math.Min(sy, ey);
			int y2 = Math.Max(sy, ey);
			int width = (int)Math.Round(penWidth);
			// This is the same centring as in the horizontal case, applied across x.
			int offset = (int)(0.5 * width);
			_graphics.FillRectangle(new SolidBrush(_pen.Color), x - offset, y1, width, y2 - y1 + 1);

			//NOTE:PERFORMANCE 
			OnPrimitiveDrawn(RenderPrimitiveType.Line, 1);
		}

		/// <summary>
		/// Converts a FontAlignment enum member to a StringAlignment
		/// </summary>
		/// <param name="alignment">Font alignment</param>
		/// <returns>Corresponding string alignment</returns>
		private StringAlignment toStringAlignment(FontAlignment alignment)
		{
			// Any alignment other than Center or Far maps to Near.
			StringAlignment result = StringAlignment.Near;
			switch (alignment)
			{
				case FontAlignment.Center:
					result = StringAlignment.Center;
					break;
				case FontAlignment.Far:
					result = StringAlignment.Far;
					break;
			}
			return result;
		}

		// Default values
		private const float DEFAULT_LINE_WIDTH = 0f;			// This value is pixel size.
		private const bool DEFAULT_ANTIALIAS = false;
		private const bool DEFAULT_ROUNDED_LINE_CAPS = false;
		private const float DEFAULT_FONT_SIZE = 10f;
		private const string DEFAULT_FONT_NAME = "Arial";

		private readonly Color DEFAULT_FONT_COLOR = Color.Black;
		private readonly Color DEFAULT_LINE_COLOR = Color.Black;
		private readonly Color DEFAULT_BRUSH_COLOR = Color.Black;
		#endregion //Private members

        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
		public GDIPlusRendererImpl()
		{
			// The pen starts at width 0, which GDI+ draws as one pixel and which the line helpers
			// treat as 1.
			_pen = new Pen(System.Drawing.Color.FromArgb((int)DEFAULT_LINE_COLOR.ARGB), DEFAULT_LINE_WIDTH);
			_brush = new SolidBrush(System.Drawing.Color.FromArgb((int)DEFAULT_BRUSH_COLOR.ARGB));
			_fontBrush = new SolidBrush(System.Drawing.Color.FromArgb((int)DEFAULT_FONT_COLOR.ARGB));
			// The constructor sets no clip or transform because no Graphics exists yet. Font(null)
			// picks Arial 10.
			_stringFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
			// Sets default Font property
			Font(null);
		}
		#endregion //Construction

		#region Private members
		// Current rendering target adapter
		IGDIPlusRenderTarget	_target;

		// Current rendering target graphics
		Graphics	_graphics;
		SolidBrush _brush;
		Pen _pen;
		SolidBrush _fontBrush;
		// Specifies if we shuld use metafile layers
		bool _useMetafileLayers;
		// Current font
		Font _font;
		StringFormat _stringFormat;

		#endregion
	}
	#region Support classes

	class MetafileGDIPlusAdapter : IGDIPlusRenderTarget
	{
		#region Construction
		public MetafileGDIPlusAdapter(System.Drawing.Imaging.Metafile metafile)
		{
			_metafile = metafile;
		}
		#endregion
		#region IGDIPlusRenderTarget interface
		/// <summary>
		/// Performs rendering initialization, if required and returns Graphics interface the GDIPlusRenderer
		/// will use to do rendering
		/// </summary>
		/// <returns>The <c>Graphics</c> object rendering should happen to</returns>
		public Graphics BeginRender()
		{
			// Each BeginRender must be paired with EndRender. A second BeginRender without one
			// throws.
			if (_graphics != null)
				throw new InvalidOperationException("The rendering was already started");

			_graphics = Graphics.FromImage(_metafile);
			// Pixel units keep metafile coordinates the same as those used when drawing to a
			// control.
			_graphics.PageUnit = GraphicsUnit.Pixel;

			return _graphics;
		}

		/// <summary>
		/// Performs rendering deinitialization, if required
		/// </summary>
		public void EndRender()
		{
			if (_graphics == null)
				throw new InvalidOperationException("The rendering was not started yet");

			// Disposing the Graphics finishes recording into the metafile. The metafile itself
			// stays owned by the caller.
			_graphics.Dispose();
			_graphics = null;
		}
		#endregion
		#region Private members
		Graphics _graphics;
		System.Drawing.Imaging.Metafile _metafile;
		#endregion
	}
	#endregion
}
