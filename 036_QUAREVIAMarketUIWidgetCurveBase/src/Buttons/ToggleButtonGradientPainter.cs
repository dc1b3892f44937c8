/*
 * Paints a toggle button's background as a vertical gradient derived from one base color. The base
 * brightness picks the two end colors: near-white bases (above 0.95) get 1.0 down to 0.9,
 * near-black bases (below 0.05) get 0.1 down to 0.0, and all others get their own brightness plus
 * and minus 0.05. Pressed states swap the ends, so the lighter color moves to the bottom.
 * DrawGradient then steps hue, saturation and brightness row by row and draws one horizontal line
 * per row.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Market.UI.Widget.CurveBase.Com;
using Color = QUAREVIA.Framework.UI.Rendering.Color;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Buttons
{
    internal class ToggleButtonGradientPainter : ToggleButtonFlatPainter
    {
        private const float HIGH_BRIGHTNESS_THRESHOLD = 0.95f;
        private const float LOW_BRIGHTNESS_THRESHOLD = 0.05f;
        private const float HIGH_START_BRIGHTNESS = 1.0f;
        private const float HIGH_END_BRIGHTNESS = 0.9f;
        private const float LOW_START_BRIGHTNESS = 0.1f;
        private const float LOW_END_BRIGHTNESS = 0.0f;
        private const float BRIGHTNESS_CHANGE = 0.05f;

        public override void DrawButtonBackground(IRender layer, IRenderPropertiesProvider propertiesProvider, Rectangle extents, ElementState elementState, Color baseColor, String label)
        {
            Color topColor;
            Color bottomColor;

            // Example: a base brightness of 0.5 falls in the middle branch and gives a top of 0.55
            // and a bottom of 0.45.
            float brightness = ControlColor.GetBrightness(baseColor);
            if (brightness > HIGH_BRIGHTNESS_THRESHOLD)
            {
                topColor = ControlColor.SetBrightness(baseColor, HIGH_START_BRIGHTNESS);
                bottomColor = ControlColor.SetBrightness(baseColor, HIGH_END_BRIGHTNESS);
            }
            else if (brightness < LOW_BRIGHTNESS_THRESHOLD)
            {
                topColor = ControlColor.SetBrightness(baseColor, LOW_START_BRIGHTNESS);
                bottomColor = ControlColor.SetBrightness(baseColor, LOW_END_BRIGHTNESS);
            }
            else
            {
                topColor = ControlColor.SetBrightness(baseColor, brightness + BRIGHTNESS_CHANGE);
                bottomColor = ControlColor.SetBrightness(baseColor, brightness - BRIGHTNESS_CHANGE);
            }

            // Example: extents at (0, 0) sized 40 by 20 give top 2, bottom 17, left 1 and right
            // 37; the gradient loop excludes endY, so rows 2 to 16 are painted from x 1 to 37.
            int topInset = extents.Top + 2;
            int bottomInset = (extents.Bottom - 1) - 2;
            int leftInset = extents.Left + 1;
            int rightInset = (extents.Right - 1) - 1 - 1;
            // Pressed and HighlightedPressed run from the darker to the lighter color, top to
            // bottom, while other states run lighter to darker.
            bool isActualHighlighted = elementState == ElementState.HighlightedPressed ||
                elementState == ElementState.Pressed;

            //Draw Gradient Inside
            DrawGradient(layer, leftInset, topInset, rightInset, bottomInset, isActualHighlighted ? bottomColor : topColor,
                isActualHighlighted ? topColor : bottomColor);
        }

        protected static void DrawGradient(IRender layer, int startX, int startY, int endX, int endY, Color startColor,
            Color endColor)
        {
            // A zero or negative height paints no rows, because the loop does not run; the float
            // divisions by zero then give values that are never used.
            int gradientHeight = endY - startY;
            var startDrawingColor = System.Drawing.Color.FromArgb(startColor.A, startColor.R, startColor.G,
                startColor.B);
            var endDrawingColor = System.Drawing.Color.FromArgb(endColor.A, endColor.R, endColor.G, endColor.B);

            var startHue = startDrawingColor.GetHue();
            var startSat = startDrawingColor.GetSaturation();
            var startBrightness = ControlColor.GetBrightness(startColor);

            var endHue = endDrawingColor.GetHue();
            var endSat = endDrawingColor.GetSaturation();
            var endBrightness = ControlColor.GetBrightness(endColor);

            // Per-row increments; e.g. brightness 0.55 to 0.45 over 10 rows gives a step of -0.01.
            var stepHue = getGradientStep(startHue, endHue, gradientHeight);
            var stepSat = getGradientStep(startSat, endSat, gradientHeight);
            var stepBrightness = getGradientStep(startBrightness, endBrightness, gradientHeight);


            for (int i = 0; i < gradientHeight; i++)
            {
                var newHue = calculateNewColor(startHue, endHue, stepHue, i);
                var newSat = calculateNewColor(startSat, endSat, stepSat, i);
                var newBrightness = calculateNewColor(startBrightness, endBrightness, stepBrightness, i);
                // GetHue returns degrees, so hue is divided by 360 before the call; alpha is taken
                // from the start color only.
                System.Drawing.Color newColor = ControlColor.AHSVtoRGB(startColor.A, newHue/360.0f, newSat, newBrightness);
                layer.LineColor(new Color(newColor.A, newColor.R, newColor.G, newColor.B));
                layer.DrawHorizontalLine(startX, endX, startY + i);
            }
        }

        /// <summary>
        /// Clamps the interpolated value so it never goes past the end value in the step's
        /// direction; equal start and end values give a zero step, which takes the Max branch and
        /// returns that value.
        /// </summary>
        private static float calculateNewColor(float begin, float end, float step, int iteration)
        {
            if (step > 0)
            {
                return Math.Min(begin + iteration*step, end);
            }

            return Math.Max(begin + iteration*step, end);
        }

        private static float getGradientStep(float startValue, float endValue, int height)
        {
            return (endValue - startValue)/height;
        }
    }
}
