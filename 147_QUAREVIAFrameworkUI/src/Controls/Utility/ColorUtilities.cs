using System;
using System.Drawing;

namespace QUAREVIA.Framework.UI.Controls.Utility
{
    /// <summary>
    /// Colour arithmetic of the themed controls: perceived brightness, lighter and darker shades,
    /// mixing, and text colours that stay readable on a given background.
    /// </summary>
    /// <remarks>
    /// Brightness is the perceived luminance (0.299 R + 0.587 G + 0.114 B), either as a fraction
    /// 0..1 (<see cref="CalculateBrightness"/>) or as a percentage 0..100
    /// (<see cref="GetBrightness"/>). A brightness change of +N moves each channel N percent of
    /// the way towards white; -N moves it N percent of the way towards black.
    /// </remarks>
    public static class ColorUtilities
    {
        /// <summary>
        /// The least brightness difference (as a fraction) between a text colour and its
        /// background that <see cref="CalculateAutoContrastTextColor"/> accepts as readable.
        /// </summary>
        private const double MINIMUM_TEXT_CONTRAST = 0.45;

        /// <summary>
        /// Brightness step, in percent, by which a text colour is moved while looking for a
        /// readable shade.
        /// </summary>
        private const int CONTRAST_STEP = 10;

        /// <summary>
        /// Brightness fraction at and above which a background counts as light.
        /// </summary>
        private const double LIGHT_BACKGROUND_BRIGHTNESS = 0.5;

        /// <summary>
        /// Creates a colour from its alpha, red, green and blue components.
        /// </summary>
        public static Color CreateColor(int alpha, int red, int green, int blue)
        {
            return Color.FromArgb(alpha, red, green, blue);
        }

        /// <summary>
        /// Returns the perceived brightness of <paramref name="color"/> as a fraction 0..1.
        /// </summary>
        public static double CalculateBrightness(Color color)
        {
            return (0.299 * color.R + 0.587 * color.G + 0.114 * color.B) / 255.0;
        }

        /// <summary>
        /// Returns the perceived brightness of <paramref name="color"/> as a percentage 0..100.
        /// </summary>
        public static int GetBrightness(this Color color)
        {
            return (int)Math.Round(CalculateBrightness(color) * 100.0);
        }

        /// <summary>
        /// Returns <paramref name="color"/> made lighter (positive <paramref name="brightnessChange"/>)
        /// or darker (negative), by the given percentage of the distance to white or black. Alpha is kept.
        /// </summary>
        public static Color ChangeBrightness(this Color color, int brightnessChange)
        {
            if (brightnessChange == 0)
            {
                return color;
            }

            double factor = Math.Min(Math.Abs(brightnessChange), 100) / 100.0;
            return Color.FromArgb(
                color.A,
                changeChannel(color.R, factor, brightnessChange > 0),
                changeChannel(color.G, factor, brightnessChange > 0),
                changeChannel(color.B, factor, brightnessChange > 0));
        }

        /// <summary>
        /// Returns a shade of <paramref name="color"/> that differs visibly from it: a colour whose
        /// brightness is at or above <paramref name="brightnessThreshold"/> percent is darkened by
        /// <paramref name="brightnessChange"/>, a darker one is lightened by it.
        /// </summary>
        public static Color ChangeBrightness(this Color color, int brightnessThreshold, int brightnessChange)
        {
            return GetBrightness(color) >= brightnessThreshold
                ? ChangeBrightness(color, -brightnessChange)
                : ChangeBrightness(color, brightnessChange);
        }

        /// <summary>
        /// Returns <paramref name="overlayColor"/> laid over <paramref name="baseColor"/> with the
        /// given opacity (0 gives the base colour, 1 the overlay colour).
        /// </summary>
        public static Color MixColors(Color baseColor, Color overlayColor, float overlayOpacity)
        {
            double opacity = Math.Max(0.0, Math.Min(1.0, overlayOpacity));
            return Color.FromArgb(
                mix(baseColor.A, overlayColor.A, opacity),
                mix(baseColor.R, overlayColor.R, opacity),
                mix(baseColor.G, overlayColor.G, opacity),
                mix(baseColor.B, overlayColor.B, opacity));
        }

        /// <summary>
        /// Returns the colour of the shadow line drawn beside a line of <paramref name="color"/>:
        /// a darker shade on light colours and a lighter one on dark colours.
        /// </summary>
        public static Color GetShadowColor(Color color)
        {
            return ChangeBrightness(color, 50, 40);
        }

        /// <summary>
        /// Returns black on a light background and white on a dark one.
        /// </summary>
        public static Color GetBlackWhiteActiveTextColor(Color backColor)
        {
            return CalculateBrightness(backColor) >= LIGHT_BACKGROUND_BRIGHTNESS ? Color.Black : Color.White;
        }

        /// <summary>
        /// Returns a readable text colour of the same hue as <paramref name="backColor"/>.
        /// </summary>
        public static Color GetActiveTextColor(Color backColor)
        {
            return CalculateAutoContrastTextColor(backColor, backColor);
        }

        /// <summary>
        /// Returns the text colour of a disabled control on a face of <paramref name="faceColor"/>:
        /// a grey between the face and the readable text colour.
        /// </summary>
        public static Color GetInactiveTextColor(Color faceColor)
        {
            return MixColors(faceColor, GetBlackWhiteActiveTextColor(faceColor), 0.45f);
        }

        /// <summary>
        /// Returns <paramref name="foreColor"/> when it is readable on <paramref name="backColor"/>;
        /// otherwise a darker (on light backgrounds) or lighter (on dark backgrounds) shade of it
        /// that is readable, or black or white when no shade is.
        /// </summary>
        public static Color CalculateAutoContrastTextColor(Color foreColor, Color backColor)
        {
            double backBrightness = CalculateBrightness(backColor);
            bool isLightBackground = backBrightness >= LIGHT_BACKGROUND_BRIGHTNESS;
            Color result = Color.FromArgb(255, foreColor);

            for (int change = 0; change <= 100; change += CONTRAST_STEP)
            {
                Color candidate = ChangeBrightness(result, isLightBackground ? -change : change);
                if (Math.Abs(CalculateBrightness(candidate) - backBrightness) >= MINIMUM_TEXT_CONTRAST)
                {
                    return candidate;
                }
            }

            return isLightBackground ? Color.Black : Color.White;
        }

        private static int changeChannel(byte channel, double factor, bool towardsWhite)
        {
            double value = towardsWhite
                ? channel + (255 - channel) * factor
                : channel * (1.0 - factor);
            return (int)Math.Round(value);
        }

        private static int mix(int baseValue, int overlayValue, double opacity)
        {
            return (int)Math.Round(baseValue + (overlayValue - baseValue) * opacity);
        }
    }
}
