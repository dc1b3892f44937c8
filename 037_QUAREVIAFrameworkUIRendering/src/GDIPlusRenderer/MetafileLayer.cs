/*
 * Records IRender calls into an in-memory EMF+ metafile and later plays that recording back
 * through a GDI+ renderer. On a layer with no metafile, the first IRender call creates one sized
 * to the layer and starts a MetafileRendererImpl with this layer as its target. Each IRender call
 * is then forwarded to that renderer. Render or Reset ends the recording. Render then plays it
 * back and can do so again on later calls, while Reset discards it so the next call starts a new
 * one. Once a recording has ended, drawing calls throw until Reset is called.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace QUAREVIA.Framework.UI.Rendering.GDIPlusRenderer
{
    class MetafileLayer : Layer
    {
        #region Members

        /// <summary>
        /// Null before the first drawing call and after Reset or Dispose. Together with
        /// _isRendering it gives three states: no recording, recording, and finished.
        /// </summary>
        private Metafile _metafile;
        /// <summary>
        /// Renderer that writes into _metafile; the public constructor supplies a new instance per
        /// layer.
        /// </summary>
        private MetafileRendererImpl _renderer;
        /// <summary>
        /// Frame size in pixels for each new metafile; it is fixed at construction.
        /// </summary>
        private Size _size;
        /// <summary>
        /// True from the first drawing call until the next Render or Reset; while it is true,
        /// IsEmpty reports false even if nothing was drawn yet.
        /// </summary>
        private bool _isRendering;

        /// <summary>
        /// Shared 1x1 ARGB bitmap that only supplies a reference device context when a metafile is
        /// created; no layer disposes it.
        /// </summary>
        private static Bitmap _sampleBitmap = new Bitmap(1, 1, PixelFormat.Format32bppArgb);

        #endregion

        #region Constructors

        public MetafileLayer(string id, ZOrderLevel level, Size size)
            : this(id, level, size, new MetafileRendererImpl())
        {
        }

        /// <summary>
        /// No metafile is created here; that waits for the first drawing call.
        /// </summary>
        internal MetafileLayer(string id, ZOrderLevel level, Size size, MetafileRendererImpl renderer)
            : base(id, level)
        {
            _size = size;
            _renderer = renderer;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null until the first drawing call; MetafileRendererImpl.CreateRenderTargetAdapter reads
        /// it when it wraps this layer.
        /// </summary>
        public Metafile Metafile
        {
            get { return _metafile; }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Ends any recording in progress, then plays the metafile back. An empty layer returns
        /// before the renderer type is checked, so a non-GDI+ renderer throws only when there is
        /// something to draw.
        /// </summary>
        public override void Render(IRender renderer)
        {
            // Clearing _isRendering first lets IsEmpty judge the finished metafile. The layer
            // stays finished, so further drawing calls throw until Reset.
            if (_isRendering)
            {
                _renderer.EndRender();
                _isRendering = false;
            }
            if (IsEmpty)
                return;
            // The as-cast yields null for other renderers; the is-check below throws before that
            // null could be used.
            GDIPlusRendererImpl saveRenderer = renderer as GDIPlusRendererImpl;
            if (!(renderer is GDIPlusRendererImpl))
                throw new InvalidOperationException("Metafile layer can be used with GDI+ Renderer only"); 

            saveRenderer.DrawMetafile(_metafile);
        }

        /// <summary>
        /// Ends a recording in progress and disposes the metafile, so the next drawing call starts
        /// a fresh recording of the same size; on a layer that is already reset it does nothing.
        /// </summary>
        public override void Reset()
        {
            if (_isRendering)
            {
                _renderer.EndRender();
                _isRendering = false;
            }
            DropMetafile();
        }

        public override bool IsEmpty
        {
            get
            {
                // Example: after Reset, _metafile is null, so this gives true; right after the
                // first drawing call _isRendering is true, so it gives false; after Render it
                // depends on the header's size.
                return _isRendering == false &&
                   (_metafile == null || _metafile.GetMetafileHeader().MetafileSize == 0); 
            }
        }

        /// <summary>
        /// Disposes the recording and drops the renderer reference, then lets the base class
        /// finish.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DropMetafile();
            if (_renderer != null)
            {
                _renderer = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every IRender override below follows this pattern. checkMetafileState starts a recording
        /// if none exists, or throws if a finished one is waiting for Reset, and only then forwards
        /// the call. Setting calls such as this one therefore also start a recording and make
        /// IsEmpty false.
        /// </summary>
        public override void LineColor(Color color)
        {
            checkMetafileState();
            _renderer.LineColor(color);
        }

        public override void FillColor(Color color)
        {
            checkMetafileState();
            _renderer.FillColor(color);
        }

        public override void Font(FontDescription font)
        {
            checkMetafileState();
            _renderer.Font(font);
        }

        public override void FontColor(Color color)
        {
            checkMetafileState();
            _renderer.FontColor(color);
        }

        public override void LineWidth(double width)
        {
            checkMetafileState();
            _renderer.LineWidth(width);
        }

        public override void LinePattern(float[] lengths)
        {
            checkMetafileState();
            _renderer.LinePattern(lengths);
        }

        public override void SetAntiAlias(bool value)
        {
            checkMetafileState();
            _renderer.SetAntiAlias(value);
        }

        public override void SetRoundedLineCaps(bool value)
        {
            checkMetafileState();
            _renderer.SetRoundedLineCaps(value);
        }

        public override void ResetSettings()
        {
            checkMetafileState();
            _renderer.ResetSettings();
        }

        /// <summary>
        /// Clear is forwarded like any drawing call and does not discard the metafile; only Reset
        /// and Dispose do that.
        /// </summary>
        public override void Clear(Color color)
        {
            checkMetafileState();
            _renderer.Clear(color);
        }

        public override void DrawLine(double sx, double sy, double ex, double ey)
        {
            checkMetafileState();
            _renderer.DrawLine(sx, sy, ex, ey);
        }

        public override void DrawLine(PointD start, PointD end)
        {
            checkMetafileState();
            _renderer.DrawLine(start, end);
        }

        public override void DrawHorizontalLine(double sx, double ex, double y)
        {
            checkMetafileState();
            _renderer.DrawHorizontalLine(sx, ex, y);
        }

        public override void DrawVerticalLine(double x, double sy, double ey)
        {
            checkMetafileState();
            _renderer.DrawVerticalLine(x, sy, ey);
        }

        public override void DrawRectangle(double x, double y, double width, double height)
        {
            checkMetafileState();
            _renderer.DrawRectangle(x, y, width, height);
        }

        public override void DrawRectangle(RectangleD rect)
        {
            checkMetafileState();
            _renderer.DrawRectangle(rect);
        }

        public override void FillRectangle(double x, double y, double width, double height)
        {
            checkMetafileState();
            _renderer.FillRectangle(x, y, width, height);
        }

        public override void FillRectangle(RectangleD rect)
        {
            checkMetafileState();
            _renderer.FillRectangle(rect);
        }

        public override void DrawFillRectangle(double x, double y, double width, double height)
        {
            checkMetafileState();
            _renderer.DrawFillRectangle(x, y, width, height);
        }

        public override void DrawFillRectangle(RectangleD rect)
        {
            checkMetafileState();
            _renderer.DrawFillRectangle(rect);
        }

        /// <summary>
        /// points is passed on unchanged; checking its count or null is left to the renderer.
        /// </summary>
        public override void DrawPolygon(System.Collections.Generic.ICollection<PointD> points, bool hasBorders, bool isFilled)
        {
            checkMetafileState();
            _renderer.DrawPolygon(points, hasBorders, isFilled);
        }

        public override void DrawCircle(double x, double y, double radius)
        {
            checkMetafileState();
            _renderer.DrawCircle(x, y, radius);
        }

        public override void DrawCircle(PointD origin, double radius)
        {
            checkMetafileState();
            _renderer.DrawCircle(origin, radius);
        }

        public override void FillCircle(double x, double y, double radius)
        {
            checkMetafileState();
            _renderer.FillCircle(x, y, radius);
        }

        public override void FillCircle(PointD origin, double radius)
        {
            checkMetafileState();
            _renderer.FillCircle(origin, radius);
        }

        public override void DrawFillCircle(double x, double y, double radius)
        {
            checkMetafileState();
            _renderer.DrawFillCircle(x, y, radius);
        }

        public override void DrawFillCircle(PointD origin, double radius)
        {
            checkMetafileState();
            _renderer.DrawFillCircle(origin, radius);
        }

        public override void DrawString(string text, double x, double y)
        {
            checkMetafileState();
            _renderer.DrawString(text, x, y);
        }

        public override void DrawString(string text, PointD origin)
        {
            checkMetafileState();
            _renderer.DrawString(text, origin);
        }

        public override void FontHorizontalAlignment(FontAlignment alignment)
        {
            checkMetafileState();
            _renderer.FontHorizontalAlignment(alignment);
        }

        public override void FontVerticalAlignment(FontAlignment alignment)
        {
            checkMetafileState();
            _renderer.FontVerticalAlignment(alignment);
        }

        public override void SetTabStops(float[] tabs)
        {
            checkMetafileState();
            _renderer.SetTabStops(tabs);
        }

        public override void Clipping()
        {
            checkMetafileState();
            _renderer.Clipping();
        }

        public override void Clipping(double x, double y, double width, double height)
        {
            checkMetafileState();
            _renderer.Clipping(x, y, width, height);
        }

        public override void Clipping(RectangleD rect)
        {
            checkMetafileState();
            _renderer.Clipping(rect);
        }

        public override void SetTransform(MatrixD matrix)
        {
            checkMetafileState();
            _renderer.SetTransform(matrix);
        }

        public override void TranslateTransform(double x, double y)
        {
            checkMetafileState();
            _renderer.TranslateTransform(x, y);
        }

        public override void TranslateTransform(VectorD v)
        {
            checkMetafileState();
            _renderer.TranslateTransform(v);
        }

        public override void TranslateTransform(PointD p)
        {
            checkMetafileState();
            _renderer.TranslateTransform(p);
        }

        public override void ScaleTransform(double scale)
        {
            checkMetafileState();
            _renderer.ScaleTransform(scale);
        }

        public override void ScaleTransform(double x, double y)
        {
            checkMetafileState();
            _renderer.ScaleTransform(x, y);
        }

        public override void ScaleTransform(VectorD v)
        {
            checkMetafileState();
            _renderer.ScaleTransform(v);
        }

        public override void RotateTransform(double angle)
        {
            checkMetafileState();
            _renderer.RotateTransform(angle);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// With no metafile it does nothing, so Reset and Dispose can both call it and a second
        /// call is harmless.
        /// </summary>
        protected void DropMetafile()
        {
            if (_metafile != null)
            {
                _metafile.Dispose();
                _metafile = null;
            }
        }

        /// <summary>
        /// Three cases: with no metafile, it creates one and starts recording; while recording, it
        /// does nothing; when finished but not reset, it throws.
        /// </summary>
        private void checkMetafileState()
        {
            if (_metafile == null)
            {
                // A metafile needs a reference device context, which the sample bitmap's Graphics
                // provides. PageUnit is set to pixels to match the pixel frame unit used below.
                using (Graphics g = System.Drawing.Graphics.FromImage(_sampleBitmap))
                {
                    g.PageUnit = GraphicsUnit.Pixel;
                    // Calls on g are not allowed while its HDC is held, so the metafile is created
                    // between GetHdc and ReleaseHdc.
                    IntPtr hdc = g.GetHdc();
                    // Example: _size 200x100 gives a frame from (0,0) to (200,100) pixels;
                    // EmfPlusOnly writes GDI+ records without GDI fallback records.
                    _metafile = new Metafile(hdc, new Rectangle(new Point(0, 0), _size),
                        MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);
                    g.ReleaseHdc(hdc);
                }
                // _metafile must be set before BeginRender, because the adapter built for this
                // layer reads the Metafile property; no measure instrument is passed.
                _renderer.BeginRender(this, null);
                _isRendering = true;
            }
            else if (_isRendering == false)
            {
                throw new InvalidOperationException("Rendering has not been started");
            }
        }

        #endregion
    }
}
