/*
 * Turns one user-chosen colour setting of a chart control into the set of render colours that
 * setting drives. A static table, filled once in the static constructor, maps each
 * ControlPropertyName to an array of RenderProperty targets. Each target is paired with a
 * converter from the packed uint value to a Framework Color. GetRenderColors looks up the struct's
 * Property and applies each converter in that row to its RGB. Some converters pass the value
 * through, others darken it through WinForms ControlPaint or shift its HSV brightness, which the
 * public helpers read as the largest RGB channel and rebuild through AHSVtoRGB.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.UI.Rendering;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Com
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Color = Framework.UI.Rendering.Color;

    /// <summary>
    /// One user colour setting: Property selects the row of the mapping table and RGB is the value
    /// that every converter in that row receives.
    /// </summary>
    [ComVisible(true)]
    [DebuggerDisplay("Property={Property}")]
    public struct ControlColor
    {
        /// <summary>
        /// For every CurveBaseControl's color property we know all inheritors: 
        /// list of inheritor colors and corresponding color modification function.
        /// </summary>
        private static readonly Dictionary<ControlPropertyName, KeyValuePair<RenderProperty, Converter<uint, Color>>[]> _colorsMapping =
            new Dictionary<ControlPropertyName, KeyValuePair<RenderProperty, Converter<uint, Color>>[]>();

        /// <summary>
        /// Each Add uses a distinct key, so Dictionary.Add does not throw here; a Property with no
        /// row fails only later, when GetRenderColors is enumerated.
        /// </summary>
        static ControlColor()
        {
            // Method groups are wrapped into delegates once, so all table entries share these few
            // instances instead of allocating one per entry.
            Converter<uint, Color> rgbToColor = rgbToColor_;
            Converter<uint, Color> lightRgbToColor = light_;
            Converter<uint, Color> darkRgbToColor = dark_;
            Converter<uint, Color> selectedRgbToColor = selected_;
            Converter<uint, Color> whiteRgbToColor = _ => Color.White;

            // Every target in this row takes the value unchanged, so the plot, scale and anchor
            // backgrounds all match the control background.
            _colorsMapping.Add(ControlPropertyName.BackgroundColor, new[]
                {
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.BackColor, rgbToColor),
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.scaleColor, rgbToColor),
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.scaleTopBKColor, rgbToColor),
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.PlotBackColor, rgbToColor),
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.LnmHighlightOnBackgroundColor, rgbToColor),
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.LNMAnchorBGColor, rgbToColor),
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.LNMAnchorBorderColor, rgbToColor),
                });
            // The top scale text follows the colour the user chooses.
            _colorsMapping.Add(ControlPropertyName.HorizontalScaleTextColor, new[]
                {
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.ForeColor, rgbToColor),
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.scaleTopTextColor, rgbToColor),
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.scaleTopWeekendTextColor, lightRgbToColor),
                });
            // The background behind off-scale mouse labels uses the DarkDark variant of the price
            // scale text colour, so it differs from the label text drawn on it.
            _colorsMapping.Add(ControlPropertyName.VerticalScaleTextColor, new[]
                {
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.PriceScaleTextColor, rgbToColor),
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.PriceScaleMetaContractColor, rgbToColor),
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.MouseLabelOffScaleBackgroundColor, darkRgbToColor),
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.MouseLabelOffScaleTextColor, rgbToColor),
                });
            _colorsMapping.Add(ControlPropertyName.CursorColor, new[]
                {
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.CursorColor, rgbToColor),
                });
            // The stop price line shares the grid colour exactly.
            _colorsMapping.Add(ControlPropertyName.GridColor, new[]
                {
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.PlotGridColor, rgbToColor),
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.StopPriceLineColor, rgbToColor),
                });
            _colorsMapping.Add(ControlPropertyName.CurrentCurveColor, new[]
                {
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.PlotCurrentCurveColor, rgbToColor),
                });
            _colorsMapping.Add(ControlPropertyName.MouseTextColor, new[]
                {
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.MouseTextTextColor, rgbToColor),
                });
            // The text box fill uses the DarkDark variant of the mouse background rather than the
            // raw value.
            _colorsMapping.Add(ControlPropertyName.MouseBackgroundColor, new[]
                {
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.MouseTextBackgroundColor, rgbToColor),
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.TextBoxFillColor, darkRgbToColor),
                });
            _colorsMapping.Add(ControlPropertyName.ParkedCursorColor, new[]
                {
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.ParkedCursorColor, rgbToColor),
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.ParkedCursorBorderColor, rgbToColor),
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.ParkedCursorBackgroundColor, rgbToColor),
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.ParkedCursorColor, rgbToColor),
                });
            // The selection colour is brightness-shifted by selected_, while the selected anchor
            // border takes the raw value.
            _colorsMapping.Add(ControlPropertyName.SelectionColor, new[]
                {
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.SelectionColor, selectedRgbToColor),
                    new KeyValuePair<RenderProperty, Converter<uint, Color>>(RenderProperty.LNMAnchorBorderSelectedColor, rgbToColor),
                });
        }

        /// <summary>
        /// User color property name.
        /// </summary>
        public ControlPropertyName Property;

        /// <summary>
        /// Color value.
        /// </summary>
        public uint RGB;

        /// <summary>
        /// Retrieves list of colors to be set on CurveBaseControl corresponding to this color.
        /// </summary>
        /// <returns>List of key-value pairs: CurveBaseControl color (e.g. droColor = ...) and corresponding color value.</returns>
        public IEnumerable<KeyValuePair<RenderProperty, Color>> GetRenderColors()
        {
            // Because this is an iterator inside a struct, the body runs on a copy of the struct
            // taken at the call, and the dictionary lookup runs only on the first MoveNext. An
            // unmapped Property therefore throws KeyNotFoundException there, not when
            // GetRenderColors is called.
            foreach (var pair in _colorsMapping[Property])
                yield return new KeyValuePair<RenderProperty, Color>(pair.Key, pair.Value(RGB));
        }

        private static Color dark_(uint rgb)
        {
            // FromArgb(int) reads the cast value as packed ARGB with alpha in the top byte.
            // ControlPaint.DarkDark applies the stronger WinForms darkening step, and ToArgb packs
            // the result back into an int.
            return new Color(ControlPaint.DarkDark(System.Drawing.Color.FromArgb((int)rgb)).ToArgb());
        }

        private static Color light_(uint rgb)
        {
            // Applies ControlPaint.Dark, a milder darkening than DarkDark, to the same packed
            // value.
            return new Color(ControlPaint.Dark(System.Drawing.Color.FromArgb((int)rgb)).ToArgb());
        }

        private static Color selected_(uint rgb)
        {
            var c = new Color(rgb);
            float brightness = GetBrightness(c);
            // Moves brightness 0.45 toward the opposite half so the selection contrasts with the
            // base colour: 0.2 becomes 0.65 and 0.9 becomes 0.45. Results stay between 0.05 and
            // 0.95, inside the range AHSVtoRGB can convert to bytes.
            return SetBrightness(c, brightness < 0.5f ? brightness + 0.45f : brightness - 0.45f);
        }

        private static Color inverted_(uint rgb)
        {
            var c = new Color(rgb);
            return SetBrightness(c, 1 - GetBrightness(c));
        }

        private static Color rgbToColor_(uint rgb)
        {
            return new Color(rgb);
        }

        /// <summary>
        /// Gets the brightness of the specified <see cref="Color"/>.
        /// </summary>
        /// <param name="color">The source <see cref="Color"/></param>
        /// <returns>Brightness of the specified <see cref="Color"/></returns>
        public static float GetBrightness(Color color)
        {
            // Brightness here is the HSV value, the largest channel scaled to 0..1: for R=200,
            // G=100, B=50 the result is 200/255, about 0.78. Alpha plays no part.
            float r = color.R / 255.0f;
            float g = color.G / 255.0f;
            float b = color.B / 255.0f;
            return Math.Max(Math.Max(r, g), b);
        }

        /// <summary>
        /// Gets the brightness of the specified <see cref="Color"/>.
        /// </summary>
        /// <param name="color">The source <see cref="Color"/></param>
        /// <returns>Brightness of the specified <see cref="Color"/></returns>
        public static float GetBrightness(System.Drawing.Color color)
        {
            // Rebuilds the colour as a Framework Color from its four channels, so both overloads
            // share one formula.
            return GetBrightness(new Color(color.A, color.R, color.G, color.B));
        }

        /// <summary>
        /// Changes the brightness of the specified <see cref="Color"/>.
        /// </summary>
        /// <param name="color">The source <see cref="Color"/></param>
        /// <param name="brightness">The new brightness</param>
        /// <returns>A <see cref="Color"/> that is the result.</returns>
        public static Color SetBrightness(Color color, float brightness)
        {
            var c = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            // GetHue returns degrees in [0, 360), so dividing by 360 gives the 0..1 hue that
            // AHSVtoRGB expects. Saturation is what System.Drawing reports through GetSaturation,
            // and only the value component is replaced.
            var c2 = AHSVtoRGB(c.A, c.GetHue() / 360.0f, c.GetSaturation(), brightness);
            return new Color(c2.A, c2.R, c2.G, c2.B);
        }

        /// <summary>
        /// Changes the brightness of the specified <see cref="Color"/>.
        /// </summary>
        /// <param name="color">The source <see cref="Color"/></param>
        /// <param name="brightness">The new brightness</param>
        /// <param name="saturation">The new saturation</param>
        /// <returns>A <see cref="Color"/> that is the result.</returns>
        public static Color SetBrightness(Color color, float brightness, float saturation)
        {
            var c = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            // Same as the two-argument overload, except that saturation comes from the caller
            // instead of the source colour.
            var c2 = AHSVtoRGB(c.A, c.GetHue() / 360.0f, saturation, brightness);
            return new Color(c2.A, c2.R, c2.G, c2.B);
        }

        /// <summary>
        /// Converts alpha plus hue, saturation and value, the last three each expected in 0..1, to
        /// a System.Drawing.Color. Convert.ToByte rounds to the nearest even integer and throws
        /// OverflowException when a scaled component falls outside 0..255, so a v below 0 or
        /// noticeably above 1 fails.
        /// </summary>
        public static System.Drawing.Color AHSVtoRGB(int a, float h, float s, float v)
        {
            // With zero saturation the hue has no effect, so all three channels take the value.
            if (s.Equals(0))
            {
            	// Gray shades
            	byte gv = Convert.ToByte(v*255);
            	return System.Drawing.Color.FromArgb(a, gv, gv, gv);
            }

            // Distrubute the hue value over 6 sectors
            h = h*6;

            // Determine in what sector the hue value lies
            int sector = Convert.ToInt32(Math.Floor(h));

            // Example: h = 0.25 (90 degrees) scales to 1.5, giving sector 1 and fraction 0.5; with
            // s = 1 and v = 1 this yields p = 0, q = 0.5 and t = 0.5.
            float fractionalSector = h - sector; // Get the fractional part of the hue
            float p = v*(1.0f - s);
            float q = v*(1.0f - s*fractionalSector);
            float t = v*(1.0f - s*(1.0f - fractionalSector));

            // v, p, q and t become the channel bytes; continuing the example, q*255 = 127.5 rounds
            // to 128, so sector 1 returns (128, 255, 0).
            byte rv = Convert.ToByte(v*255);
            byte pb = Convert.ToByte(p*255);
            byte qb = Convert.ToByte(q*255);
            byte tb = Convert.ToByte(t*255);

            // Assign the fractional colors to r, g, and b based on the sector the angle is in.
            switch (sector)
            {
                // In each sector one channel sits at v, one at p, and one rises (t) or falls (q)
                // with the fraction, walking from red to yellow, green, cyan, blue and magenta.
                case 0:
                    return System.Drawing.Color.FromArgb(a, rv, tb, pb);
                case 1:
                    return System.Drawing.Color.FromArgb(a, qb, rv, pb);
                case 2:
                    return System.Drawing.Color.FromArgb(a, pb, rv, tb);
                case 3:
                    return System.Drawing.Color.FromArgb(a, pb, qb, rv);
                case 4:
                    return System.Drawing.Color.FromArgb(a, tb, pb, rv);
            }

            // Sector 5, magenta back toward red, falls through to here, as does any other sector
            // the switch does not list.
            return System.Drawing.Color.FromArgb(a, rv, pb, qb);
        }
    }
}
