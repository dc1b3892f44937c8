// Stands in for the DevExpress library: measures and draws text with an appearance.
using System.Drawing;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils.Text
{
    /// <summary>Measures and draws text in the font, colour and format of an appearance.</summary>
    public class StringPainter
    {
        /// <summary>The shared painter.</summary>
        public static StringPainter Default { get; } = new StringPainter();

        /// <summary>Measures text; a width of 0 or less means no limit.</summary>
        public StringInfo Calculate(Graphics g, AppearanceObject appearance, string text, int maxWidth)
        {
            SizeF size = Paint.XPaint.Graphics.CalcTextSize(g, text, appearance.GetFont(), appearance.GetStringFormat(), maxWidth);
            return new StringInfo(new Rectangle(Point.Empty, Size.Ceiling(size)));
        }

        /// <summary>Draws text inside a rectangle.</summary>
        public void DrawString(GraphicsCache cache, AppearanceObject appearance, string text, Rectangle bounds)
        {
            appearance.DrawString(cache, text, bounds);
        }
    }

    /// <summary>The measured layout of a text.</summary>
    public class StringInfo
    {
        internal StringInfo(Rectangle bounds)
        {
            Bounds = bounds;
        }

        /// <summary>The rectangle the text takes.</summary>
        public Rectangle Bounds { get; }
    }
}
