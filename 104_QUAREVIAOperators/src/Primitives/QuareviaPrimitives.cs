/*
 * Plain data objects that describe chart drawings: borders, text, lines and symbols, each placed
 * by a ChartPosition. A ChartPosition pairs a ChartTime, which holds a bar time, an offset and an
 * index, with a price value. The classes only hold fields and their defaults; they carry no
 * drawing logic and no validation.
 */
using System;
using System.Drawing;

using Color = System.Drawing.Color;

namespace QUAREVIA.Operators.Primitives
{
    #region pen/chart time/chart position

    public sealed class PrimitivePen
    {
        public Color        Color;
        public int          Style;
        public double       Width;

        public PrimitivePen(Color color, int style = 0, double width = 1)
        {
            Color   = color;
            Style   = style;
            Width   = width;
        }
    }

    public sealed class ChartTime
    {
        public DateTime     BarTime;
        public int          BarOffset;
        public int          BarIndex;

        /// <summary>
        /// BarTime starts at DateTime.MinValue; BarOffset and BarIndex stay 0.
        /// </summary>
        public ChartTime()
        {
            BarTime = DateTime.MinValue;
        }
        /// <summary>
        /// Sets only the offset, leaving BarTime at DateTime.MinValue and BarIndex at 0.
        /// </summary>
        public ChartTime(int barOffset)
        {
            BarTime = DateTime.MinValue;
            BarOffset = barOffset;
        }
        public ChartTime(DateTime barTime, int barOffset = 0, int barIndex = 0)
        {
            BarTime = barTime;
            BarOffset = barOffset;
            BarIndex = barIndex;
        }
   }

    public sealed class ChartPosition
    {
        public ChartTime    Time;
        public double       Value;

        /// <summary>
        /// Both arguments are optional: a position built with none has a null Time and a NaN Value.
        /// </summary>
        public ChartPosition(ChartTime time = null, double value = Double.NaN)
        {
            Time    = time;
            Value   = value;
        }
    }

    #endregion

    public class BorderPrimitive
    {
        public BorderPrimitiveType  BorderType;
        public ChartPosition        Point1;
        public ChartPosition        Point2;

        /// <summary>
        /// The background defaults to Color.Empty; Pen and both points stay null until assigned.
        /// </summary>
        public Color                BackgroundColor = Color.Empty;
        public PrimitivePen         Pen;
        public string               Tooltip;
    }

    public class TextPrimitive
    {
        public string               Text;
        public Color                TextColor;
        public ChartPosition        Point;
        /// <summary>
        /// Defaults: centered on both axes, a 1-wide border, 0.5 padding, empty border and
        /// background colors, and a size multiplier of 1.
        /// </summary>
        public HorizontalAlignment  HorizontalAlignment = HorizontalAlignment.Center;
        public VerticalAlignment    VerticalAlignment   = VerticalAlignment.Center;
        public Color                BorderColor = Color.Empty;
        public int                  BorderWidth = 1;
        public double               Padding = 0.5;
        public Color                BackgroundColor = Color.Empty;

        public double               SizeFactorMultiplier = 1.0;

        public TextPrimitive(string text, ChartPosition point = null)
        {
            Text    = text;
            Point   = point;
        }
    }

    public class LinePrimitive
    {
        public ChartPosition    Point1;
        public ChartPosition    Point2;
        public bool             EndsInPoint1;
        public bool             EndsInPoint2;

        public PrimitivePen     Pen;
        public string           Tooltip;
    }

    public class SymbolPrimitive
    {
        public SymbolType SymbolType;
        public ChartPosition Position;
        public string Tooltip;
        /// <summary>
        /// Unless set, a symbol is black at size factor 1.
        /// </summary>
        public int SizeFactor = 1;
        public Color Color = Color.Black;

        public SymbolPrimitive(SymbolType symbolType, ChartPosition position = null)
        {
            this.SymbolType = symbolType;
            Position = position;
        }
    }
}
