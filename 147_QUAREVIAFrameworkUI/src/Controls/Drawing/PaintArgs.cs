using System.Drawing;

namespace QUAREVIA.Framework.UI.Controls.Drawing
{
    /// <summary>
    /// What a foreground-drawing method needs: the surface, the area to draw in and the colour to
    /// draw with.
    /// </summary>
    public class PaintArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public PaintArgs(Graphics graphics, Rectangle bounds, Color foreColor)
        {
            Graphics = graphics;
            Bounds = bounds;
            ForeColor = foreColor;
        }

        /// <summary>Gets the surface to draw on.</summary>
        public Graphics Graphics { get; private set; }

        /// <summary>Gets the area to draw in.</summary>
        public Rectangle Bounds { get; private set; }

        /// <summary>Gets the colour to draw with.</summary>
        public Color ForeColor { get; private set; }
    }
}
