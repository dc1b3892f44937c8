using System;
using System.Drawing;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
    /// <summary>
    /// Text measuring and drawing shared by the spread nugget, the matrix headers and their caches
    /// (written for this build from its callers: price and label text, symbol parts, the delta sign).
    /// </summary>
    public static class SpreadNuggetPaint
    {
        private const string NUMERIC_CHARS = "0123456789";
        private const string PRICE_TYPE_CHARS = "BSINL";
        private const string DELTA_SIGN_CHAR = "∆";

        /// <summary>
        /// Disposes the object, if any, and clears the reference.
        /// </summary>
        public static void DisposeObject<T>(ref T obj) where T : class, IDisposable
        {
            if (obj != null)
            {
                obj.Dispose();
                obj = null;
            }
        }

        /// <summary>
        /// Draws the text in the rectangle, centered or left aligned, vertically centered, on one line.
        /// </summary>
        public static void DrawText(Graphics g, string text, Font font, Rectangle rect, Brush brush, bool center)
        {
            DrawString(g, text, font, rect, brush, center ? StringAlignment.Center : StringAlignment.Near, StringAlignment.Center);
        }

        /// <summary>
        /// Draws the text in the rectangle on one line with the given alignments.
        /// </summary>
        public static void DrawString(Graphics g, string text, Font font, Rectangle rect, Brush brush,
            StringAlignment alignment, StringAlignment lineAlignment)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            using (StringFormat format = createFormat())
            {
                format.Alignment = alignment;
                format.LineAlignment = lineAlignment;
                g.DrawString(text, font, brush, rect, format);
            }
        }

        /// <summary>
        /// Measures each of the parts as it stands, one after another, inside the whole text.
        /// </summary>
        public static Size[] MeasureStringParts(Graphics g, Font font, string text, params string[] parts)
        {
            var sizes = new Size[parts.Length];
            int position = 0;
            for (int i = 0; i < parts.Length; ++i)
            {
                string part = parts[i] ?? string.Empty;
                int start = string.IsNullOrEmpty(text) ? -1 : text.IndexOf(part, position, StringComparison.Ordinal);
                if (part.Length == 0 || start < 0)
                {
                    sizes[i] = new Size(0, (int)Math.Ceiling(measureSize(g, font, "0").Height));
                    continue;
                }
                using (StringFormat format = createFormat())
                {
                    format.SetMeasurableCharacterRanges(new[] { new CharacterRange(start, part.Length) });
                    Region[] regions = g.MeasureCharacterRanges(text, font, new RectangleF(0, 0, 10000, 10000), format);
                    RectangleF bounds = regions[0].GetBounds(g);
                    regions[0].Dispose();
                    sizes[i] = new Size((int)Math.Ceiling(bounds.Width), (int)Math.Ceiling(Math.Max(bounds.Height, font.GetHeight(g))));
                }
                position = start + part.Length;
            }
            return sizes;
        }

        /// <summary>
        /// The pixels the drawn text leaves empty at the aligned edge of the rectangle (the side
        /// bearing of the glyphs); the caller moves the text by it.
        /// </summary>
        public static int MeasureIndention(Graphics g, string text, Rectangle rect, Font font, StringAlignment alignment)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            using (StringFormat format = createFormat())
            {
                format.SetMeasurableCharacterRanges(new[] { new CharacterRange(0, text.Length) });
                format.Alignment = alignment;
                Region[] regions = g.MeasureCharacterRanges(text, font, rect, format);
                RectangleF bounds = regions[0].GetBounds(g);
                regions[0].Dispose();
                if (alignment == StringAlignment.Far)
                {
                    return (int)Math.Round(rect.Right - bounds.Right);
                }
                return (int)Math.Round(bounds.Left - rect.Left);
            }
        }

        /// <summary>
        /// The size of the widest digit.
        /// </summary>
        public static SizeF MeasureNumericCharSizeF(Graphics g, Font font)
        {
            return measureWidest(g, font, NUMERIC_CHARS);
        }

        public static Size MeasureNumericChar(Graphics g, Font font)
        {
            return Size.Ceiling(MeasureNumericCharSizeF(g, font));
        }

        /// <summary>
        /// The size of the widest price type letter drawn beside a price.
        /// </summary>
        public static Size MeasurePriceTypeChar(Graphics g, Font font)
        {
            return Size.Ceiling(measureWidest(g, font, PRICE_TYPE_CHARS));
        }

        /// <summary>
        /// The size of the net change delta sign.
        /// </summary>
        public static Size MeasureDeltaSignChar(Graphics g, Font font)
        {
            return Size.Ceiling(measureSize(g, font, DELTA_SIGN_CHAR));
        }

        private static SizeF measureWidest(Graphics g, Font font, string chars)
        {
            var result = SizeF.Empty;
            foreach (char c in chars)
            {
                SizeF size = measureSize(g, font, c.ToString());
                if (size.Width > result.Width)
                {
                    result = size;
                }
            }
            return result;
        }

        private static SizeF measureSize(Graphics g, Font font, string text)
        {
            using (StringFormat format = createFormat())
            {
                format.SetMeasurableCharacterRanges(new[] { new CharacterRange(0, text.Length) });
                Region[] regions = g.MeasureCharacterRanges(text, font, new RectangleF(0, 0, 10000, 10000), format);
                RectangleF bounds = regions[0].GetBounds(g);
                regions[0].Dispose();
                return new SizeF(bounds.Width, Math.Max(bounds.Height, font.GetHeight(g)));
            }
        }

        private static StringFormat createFormat()
        {
            var format = (StringFormat)StringFormat.GenericTypographic.Clone();
            format.FormatFlags |= StringFormatFlags.NoWrap | StringFormatFlags.MeasureTrailingSpaces;
            format.Trimming = StringTrimming.None;
            return format;
        }
    }
}
