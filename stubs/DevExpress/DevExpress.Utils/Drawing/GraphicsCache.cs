// Stands in for the DevExpress library: a Graphics with cached brushes, pens and fonts.
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils.Paint;

namespace DevExpress.Utils.Drawing
{
    /// <summary>Wraps the Graphics of one paint pass and keeps the brushes and pens it hands out until disposed.</summary>
    public class GraphicsCache : IDisposable
    {
        private readonly Dictionary<Color, SolidBrush> _brushes = new Dictionary<Color, SolidBrush>();
        private readonly Dictionary<KeyValuePair<Color, int>, Pen> _pens = new Dictionary<KeyValuePair<Color, int>, Pen>();

        /// <summary>Creates a cache for a Graphics.</summary>
        public GraphicsCache(Graphics graphics)
        {
            Graphics = graphics;
        }

        /// <summary>The Graphics painted on.</summary>
        public Graphics Graphics { get; }

        /// <summary>Text measuring and drawing helpers.</summary>
        public XPaint Paint => XPaint.Graphics;

        /// <summary>A solid brush of a colour, owned by the cache.</summary>
        public Brush GetSolidBrush(Color color)
        {
            SolidBrush brush;
            if (!_brushes.TryGetValue(color, out brush))
            {
                brush = new SolidBrush(color);
                _brushes.Add(color, brush);
            }
            return brush;
        }

        /// <summary>A one pixel pen of a colour, owned by the cache.</summary>
        public Pen GetPen(Color color)
        {
            return GetPen(color, 1);
        }

        /// <summary>A pen of a colour and width, owned by the cache.</summary>
        public Pen GetPen(Color color, int width)
        {
            var key = new KeyValuePair<Color, int>(color, width);
            Pen pen;
            if (!_pens.TryGetValue(key, out pen))
            {
                pen = new Pen(color, width);
                _pens.Add(key, pen);
            }
            return pen;
        }

        /// <summary>Fills a rectangle with a colour.</summary>
        public void FillRectangle(Color color, Rectangle bounds)
        {
            Graphics.FillRectangle(GetSolidBrush(color), bounds);
        }

        /// <summary>A font like <paramref name="font"/> in another style, shared by all caches.</summary>
        public Font GetFont(Font font, FontStyle style)
        {
            return ResourceCache.DefaultCache.GetFont(font, style);
        }

        /// <summary>Whether any part of a rectangle lies in the area being painted.</summary>
        public bool IsNeedDrawRect(Rectangle bounds)
        {
            return Graphics.IsVisible(bounds);
        }

        /// <summary>Releases the brushes and pens.</summary>
        public void Dispose()
        {
            foreach (SolidBrush brush in _brushes.Values)
                brush.Dispose();
            foreach (Pen pen in _pens.Values)
                pen.Dispose();
            _brushes.Clear();
            _pens.Clear();
        }
    }
}
