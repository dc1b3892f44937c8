/*
 * Shared fonts and brushes for drawing the splash screen, held as static readonly instances so all
 * callers reuse the same objects; font sizes are in pixels.
 */
using System.Drawing;

using QUAREVIA.Framework.UI.BrandingContract;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls
{
    public static class Preferences
    {
        public static readonly Font REGULAR_LABEL_FONT = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel);

        public static readonly Font BOLD_LABEL_FONT = new Font("Tahoma", 11, FontStyle.Bold, GraphicsUnit.Pixel);

        /// <summary>
        /// VisualHeadlineMeasurer derives its line heights from this font and TIME_FONT, so
        /// resizing either changes how many headlines fit.
        /// </summary>
        public static readonly Font HEADLINE_FONT = new Font("Arial", 16, FontStyle.Regular, GraphicsUnit.Pixel);

        public static readonly Font TIME_FONT = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);

        /// <summary>
        /// The fade renderers keep this RGB and replace only its alpha.
        /// </summary>
        public static readonly SolidBrush TIME_BRUSH = new SolidBrush(Color.FromArgb(102, 102, 102));

        /// <summary>
        /// The branding color is read once, when the class is initialized.
        /// </summary>
        public static readonly SolidBrush HEADLINE_BRUSH = new SolidBrush(BrandingHelper.Instance.SplashScreenHeadlineTextColor);
    }
}
