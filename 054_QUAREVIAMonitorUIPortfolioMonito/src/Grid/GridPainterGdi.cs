using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid.Drawing;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using QUAREVIA.Framework.UI.Controls.Table;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint;
namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
    /// <summary>
    /// Performs drawing of band cells.
    /// </summary>
    internal sealed class GridPainterGdi : GridPainterMonitorBase
    {
        /// <summary>
        /// Holds the API clip state set in SetClipping so ResetClipping can restore it before the
        /// Graphics state is restored.
        /// </summary>
        private readonly Clipping _clipping = new Clipping();
        private readonly GridPainterDevExpress _painterDevExpress;

        /// <summary>
        /// Set only for the span of one public draw call and cleared in a finally block, so the
        /// overrides below are valid only while Draw, DrawRow or DrawCell is running.
        /// </summary>
        private BandedGridViewDrawArgs _drawArgs;

        public GridPainterGdi(GridControl gridControl, GridView view, GridPainterDevExpress painterDevExpress) : base(gridControl, view)
        {
            _painterDevExpress = painterDevExpress.EnsureArgumentNotNull("painterDevExpress");
        }

        /// <summary>
        /// Performs drawing of grid.
        /// </summary>
        public void Draw(BandedGridViewDrawArgs drawArgs)
        {
            // Stored before drawing because every override reads the graphics and cache through
            // this field.
            _drawArgs = drawArgs.EnsureArgumentNotNull("drawArgs");

            try
            {
                Draw();
                // The HDC is taken after the managed drawing, so highlighted elements are painted
                // on top of everything drawn by Draw().
                DrawHighlightedElements(_drawArgs.Graphics.GetHdc());
            }
            finally
            {
                // GetHdc must always be paired with ReleaseHdc; until it is released the Graphics
                // object cannot be used for managed drawing.
                _drawArgs.Graphics.ReleaseHdc();
                // Cleared so a later call through an override outside a draw call fails instead of
                // drawing with stale arguments.
                _drawArgs = null;
            }
        }

        /// <summary>
        /// Performs drawing of grid row.
        /// </summary>
        public void DrawRow(BandedGridViewDrawArgs drawArgs, GridRowInfo rowInfo)
        {
            rowInfo.VerifyArgumentNotNull("rowInfo");
            _drawArgs = drawArgs.EnsureArgumentNotNull("drawArgs");

            try
            {
                DrawRow(rowInfo);
            }
            finally
            {
                _drawArgs = null;
            }
        }

        /// <summary>
        /// Performs drawing of grid cell.
        /// </summary>
        public void DrawCell(BandedGridViewDrawArgs drawArgs, GridCellInfo cellInfo)
        {
            cellInfo.VerifyArgumentNotNull("cellInfo");
            _drawArgs = drawArgs.EnsureArgumentNotNull("drawArgs");

            try
            {
                DrawRegularRowCell(cellInfo);
            }
            finally
            {
                _drawArgs = null;
            }
        }

        /// <summary>
        /// Checks whether the rectangle requires drawing.
        /// </summary>
        /// <param name="rect">The checked rectangle.</param>
        /// <returns> True, if the rectangle requires drawing, false - otherwise. </returns>
        protected override bool IsNeedDrawRect(Rectangle rect)
        {
            return _drawArgs.Cache.IsNeedDrawRect(rect);
        }

        /// <summary>
        /// Fills the rectangle in the given color.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="rect">The rectangle to fill.</param>
        protected override void FillRectangle(Color color, Rectangle rect)
        {
            _drawArgs.Cache.FillRectangle(color, rect);
        }

        /// <summary>
        /// Draws the section elements of the state image.
        /// </summary>
        protected override void DrawImage(Image icon, int x, int y)
        {
            _drawArgs.Graphics.DrawImageUnscaled(icon, x, y);
        }

        /// <summary>
        /// Measures the specified string when drawn with the specified appearance.
        /// </summary>
        protected override Size MeasureString(string text, AppearanceObject appearance)
        {
            // The width limit of int.MaxValue measures the text as a single unwrapped line.
            var size1 = _drawArgs.Paint.CalcTextSize(_drawArgs.Graphics, text, appearance.GetFont(), appearance.GetStringFormat(), int.MaxValue);
            // Rounded up so text is never clipped by a fraction of a pixel, e.g. 10.2 x 13.1
            // becomes 11 x 14.
            return new Size((int)Math.Ceiling(size1.Width), (int)Math.Ceiling(size1.Height));
        }

        /// <summary>
        /// Draws rectangle.
        /// </summary>
        /// <param name="color">The rectangle color.</param>
        /// <param name="rect">The rectangle to draw.</param>
        /// <param name="lineWidth">The rectangle line width.</param>
        protected override void DrawRectangle(Color color, Rectangle rect, int lineWidth = 1)
        {
            var pen = _drawArgs.Cache.GetPen(color, lineWidth);
            _drawArgs.Graphics.DrawRectangle(pen, rect);
        }

        /// <summary>
        /// Draws text using text appearance.
        /// </summary>
        /// <param name="text">The text to draw.</param>
        /// <param name="appearance">The text appearance.</param>
        /// <param name="bounds">The text bounds.</param>
        protected override void DrawText(string text, AppearanceObject appearance, Rectangle bounds)
        {
            appearance.DrawString(_drawArgs.Cache, text, bounds);
        }

        /// <summary>
        /// Gets font object for the input settings.
        /// </summary>
        /// <param name="appearance">The appearance.</param>
        /// <param name="fontStyle">The fontStyle.</param>
        /// <returns>The font object.</returns>
        protected override Font GetFont(AppearanceObject appearance, FontStyle fontStyle)
        {
            return _drawArgs.Cache.GetFont(appearance.GetFont(), fontStyle);
        }

        /// <summary>
        /// Changes clipping state.
        /// </summary>
        /// <param name="clipRect">The clipping rectangle.</param>
        /// <returns>The graphics state.</returns>
        protected internal override object SetClipping(Rectangle clipRect)
        {
            // The saved state is returned to the caller and must be passed back to ResetClipping
            // to undo both the managed and the API clip.
            var gState = _drawArgs.Graphics.Save();

            //some DevExpress draw method don't support new clip region, the issue must be solved.
            //However method _clipping.SetClipAPI doesn't work properly on some computers, so these alternative methods were applyed
            _drawArgs.Graphics.Clip = new Region(clipRect);
            // The API clip is set as well as the managed Clip property, so both kinds of drawing
            // stay inside clipRect.
            _clipping.SetClipAPI(_drawArgs, clipRect);
            return gState;
        }

        /// <summary>
        /// Restores clipping state.
        /// </summary>
        /// <param name="state">The graphics state.</param>
        protected internal override void ResetClipping(object state)
        {
            // A state that is not a GraphicsState, including null, is ignored and the clip is left
            // as it is.
            var gState = state as GraphicsState;
            if (gState == null)
            {
                return;
            }
            // The API clip is restored before the managed state, reversing the order used in
            // SetClipping.
            _clipping.RestoreClipAPI(_drawArgs.Graphics);
            _drawArgs.Graphics.Restore(gState);
        }

        protected override void DrawShape(IPortfolioMonitorCell cell, Rectangle cellBounds, HorizontalAlignment alignment, Color shapeColor)
        {
            // The cell may return null when it has no shape, and then nothing is drawn.
            var image = cell.GetShape(cellBounds, alignment, shapeColor);
            if (image != null)
            {
                // The image is stretched to the whole cell bounds.
                _drawArgs.Graphics.DrawImage(image, cellBounds);
            }
        }

        /// <summary>
        /// Band drawing is handed to the DevExpress painter, using the same draw arguments.
        /// </summary>
        protected override void DrawBandCore(GridBandInfoArgs bi)
        {
            _painterDevExpress.DoDrawBandCore(_drawArgs, bi);
        }
    }
}
