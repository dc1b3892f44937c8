// Stands in for the DevExpress library: text measuring and simple drawing helpers.
using System.Drawing;

namespace DevExpress.Utils.Paint
{
    /// <summary>Text measuring and simple drawing on a Graphics.</summary>
    public class XPaint
    {
        /// <summary>The shared helper.</summary>
        public static XPaint Graphics { get; } = new XPaint();

        /// <summary>Measures text; a width of 0 or less means no limit.</summary>
        public SizeF CalcTextSize(System.Drawing.Graphics g, string text, Font font, StringFormat format, int maxWidth)
        {
            if (string.IsNullOrEmpty(text))
                return SizeF.Empty;
            int width = maxWidth > 0 ? maxWidth : int.MaxValue;
            if (g != null)
                return g.MeasureString(text, font, width, format);
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
                return graphics.MeasureString(text, font, width, format);
        }

        /// <summary>Draws a dotted focus frame inside a rectangle.</summary>
        public void DrawFocusRectangle(System.Drawing.Graphics g, Rectangle bounds, Color foreColor, Color backColor)
        {
            if (bounds.Width <= 1 || bounds.Height <= 1)
                return;
            using (var pen = new Pen(foreColor) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
                g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
        }

        /// <summary>Draws the outline of a rectangle.</summary>
        public void DrawRectangle(System.Drawing.Graphics g, Pen pen, Rectangle bounds)
        {
            g.DrawRectangle(pen, bounds);
        }
    }
}
