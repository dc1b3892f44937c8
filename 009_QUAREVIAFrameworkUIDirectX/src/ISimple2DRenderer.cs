using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using SlimDX;
using SlimDX.Direct3D9;
using Font = System.Drawing.Font;
using Graphics = System.Drawing.Graphics;
using Image = System.Drawing.Image;

namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    /// Values follow declaration order, starting at 0, so default(ZOrderOffset) is Undefined.
    /// Reordering members changes their numeric values.
    /// </summary>
    public enum ZOrderOffset
    {
        /// <summary>
        /// The default value, before any layer is chosen.
        /// </summary>
        Undefined,
        Normal,
        AboveNormal,
        Overlay,
        TopMost,
        /// <summary>Used by 054's GridPainterDirectX for the content drawn over the cells.</summary>
        AdditionalContent = AboveNormal,
        /// <summary>Used by 054's GridPainterDirectX for drag frames and fixed columns, nearer than AdditionalContent.</summary>
        DropTarget = Overlay,
        /// <summary>Used by 054's GridPainterDirectX for the fixed line and the drop target border, on top of the grid.</summary>
        GridAdditionalLines = TopMost,
    }

    /// <summary>
    /// Drawing, measuring and clipping calls belong between BeginDraw and EndDraw. Present then
    /// shows the back buffer.
    /// </summary>
    public interface ISimple2DRenderer
    {
        /// <summary>
        /// Gets the ZOrder offset
        /// Can be useful for cases when this renderer is used by children controls as it
        /// needs to know what our current ZOrderOffset
        /// </summary>
        ZOrderOffset ZOrderOffset { get; }

        /// <summary>
        /// Returns an existing graphics object or creates a new graphics object used for making GDI+ calls
        /// </summary>
        Graphics GetOrCreateGraphics(ICollection<RectangleF> rectangles);

        /// <summary>
        /// Draws a Straight line using the specified color and rectangle
        /// </summary>
        /// <param name="color"> The color of the rectangle</param>
        /// <param name="start">The start of the straight line</param>
        /// <param name="end">the end of the straight line</param>
        /// <param name="lineWidth">the line width, default value is 1</param>
        void DrawStraightLine(Color color, Point start, Point end, int lineWidth = 1);

        /// <summary> Draws a rectangle using the specified color and rectangle
        /// </summary>
        /// <param name="color"> The color of the rectangle</param>
        /// <param name="rectangle">The rectangle</param>
        /// <param name="lineWidth">the line width, default value is 1</param>
        void DrawRectangle(Color color, Rectangle rectangle, int lineWidth = 1);

        /// <summary>
        /// Fills a rectangle using the specified color and rectangle
        /// </summary>
        /// <param name="color"> The color of the rectangle</param>
        /// <param name="rectangle">The rectangle</param>
        void FillRectangle(Color color, Rectangle rectangle);

        /// <summary>
        /// Draws the specified text using the specified color and GDI+ font
        /// </summary>
        /// <param name="text"> The text to draw</param>
        /// <param name="rectangle"> The rectangle used to draw text</param>
        /// <param name="color">The color of the text</param>
        /// <param name="gdiFont">The GDI+ font used to draw text</param>
        /// <param name="stringFormat">The GDI+ string format used to draw text</param>
        void DrawString(string text, Rectangle rectangle, Color color, Font gdiFont, StringFormat stringFormat);
        /// <summary>
        /// Draws an image within the specified rectangle
        /// </summary>
        /// <param name="image">An Image object to draw</param>
        /// <param name="rectangle">The rectangle used to draw the specified image</param>
        void DrawImage(Image image, Rectangle rectangle);

        /// <summary>
        /// Calculates the size of a string when drawn using the specified font
        /// </summary>
        /// <param name="text"> The text to draw</param>
        /// <param name="gdiFont">The GDI+ font used to measure text</param>
        /// <param name="stringFormat">The GDI+ string format used to measure text</param>
        /// <returns>The size of a string when drawn using the specified font</returns>
        Size MeasureString(string text, Font gdiFont, StringFormat stringFormat);

        /// <summary>
        /// Prepare current thread for drawing by acquiring device and resetting render targets
        /// </summary>
        /// <param name="invalidateRect">Only parts of the control that intersect with the rectangle are marked for repainting</param>
        /// <param name="control">The control that will be rendered</param>
        void BeginDraw(Control control, Rectangle invalidateRect);

        /// <summary>
        /// Releases device for the same window
        /// </summary>
        void EndDraw();

        /// <summary>
        /// Blits from backbuffer into visible control area
        /// </summary>
        void Present();

        /// <summary>
        /// Gets the BackBuffer
        /// </summary>
        BackBufferContentProvider GetBackBuffer();

        /// <summary>
        /// Sets the clipping rectangle
        /// </summary>
        void SetClipping(Rectangle rectangle);

        /// <summary>
        /// Reset last clipping rectangle to default one
        /// </summary>
        void ResetClipping();
        /// <summary>
        /// Switches drawing to the given layer for as long as the returned object lives. Dispose
        /// it, ideally in a using block, to end that scope. Leaving it undisposed keeps later
        /// drawing on the chosen layer.
        /// </summary>
        IDisposable GetZOrderSetter(ZOrderOffset zOrderOffset);
    }
}
