using System.Drawing;
using QUAREVIA.Framework.Core.Utility;

using QUAREVIA.Framework.UI.Controls.Button;


namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
    /// <summary>
    ///     Drawing support for nugget cell's button.
    /// </summary>
    /// <remarks>
    ///     Nugget cells are rendered using a pretty expensive graphics,
    ///     so we cannot afford to draw complex cells on every screen
    ///     repaint, as this rendering does include events processed by
    ///     OS Window Manager and other screen updates, i.e. a screen
    ///     repaint is not an occasional event in most cases.
    ///     
    ///     We need to reduce number of required graphics operations.
    ///     This scenario is like one we had before in case of plain texts
    ///     of cells texts. Therefore we apply the same technique for cell
    ///     buttons rendering: make transparent background overlay, then
    ///     render the overlay, and cache it.
    ///     Same we do with cells text, but the text is rendered in
    ///     a separate layer to avoid forcing cache invalidation
    ///     on text update.
    ///     Rendered text and overlay are put together at screen
    ///     repaint stage.
    ///     
    ///     That's it.
    /// </remarks>
    internal static class ButtonDrawUtils
    {
        /// <summary>
        ///     Delta to adjust a button size to a real size, as 
        ///     settings of Button instances do not include borders.
        /// </summary>
        public static readonly Size ButtonSizeCorrection = new Size(-1, -1);


        /// <summary>
        ///     Creates the image of the specified <paramref name="button"/>.
        /// </summary>
        /// <param name="g">Drawing surface to draw button.</param>
        /// <param name="button">Source button object.</param>
        /// <param name="drawSettings">Drawing data.</param>
        /// <returns>
        ///     The image of the specified <paramref name="button"/>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        ///     Parameter <paramref name="g"/> is  <b>null</b>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        ///     Parameter <paramref name="button"/> is <b>null</b>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        ///     Parameter <paramref name="drawSettings"/> is <b>null</b>.
        /// </exception>
        public static Image CreateImage(Graphics g, Button button, ButtonDrawSettings drawSettings)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(g, "g");
            QUAREVIAUtils.VerifyArgumentNotNull(button, "button");
            QUAREVIAUtils.VerifyArgumentNotNull(drawSettings, "drawSettings");

            // The bitmap has the button's full width and height and takes its resolution from g.
            // The caller owns it and must dispose it.
            Image image = new Bitmap(button.Width, button.Height, g);
            using (Graphics imageGraphics = Graphics.FromImage(image))
            {
                DrawButton(imageGraphics, button, drawSettings);
            }
            return image;
        }

        /// <summary>
        ///     Renders the state of the specified <paramref name="button"/>
        ///     on the specified <paramref name="g">drawing surface</paramref>.
        /// </summary>
        /// <param name="g">Drawing surface to draw button.</param>
        /// <param name="button">Source button object.</param>
        /// <param name="drawSettings">Drawing data.</param>
        /// <exception cref="System.ArgumentNullException">
        ///     Parameter <paramref name="g"/> is  <b>null</b>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        ///     Parameter <paramref name="button"/> is <b>null</b>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        ///     Parameter <paramref name="drawSettings"/> is <b>null</b>.
        /// </exception>
        public static void DrawButton(Graphics g, Button button, ButtonDrawSettings drawSettings)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(g, "g");
            QUAREVIAUtils.VerifyArgumentNotNull(button, "button");
            QUAREVIAUtils.VerifyArgumentNotNull(drawSettings, "drawSettings");
            // Order matters: the button face first, then the overlay over it, then the text on
            // top.
            drawButton(g, button);
            drawOverlay(g, button, drawSettings);
            drawButtonText(g, button, drawSettings);
        }

        /// <remarks>
        ///     Shifts the text a little to the top to correct
        ///     rendering of letters "g", "p", and "q".
        /// </remarks>
        public static void DrawButtonText(Graphics g, string text, Point location, Size size, Brush brush, Font font)
        {
            // Null or empty text draws nothing.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            var textArea = new Rectangle(location, size);
            // Moves the area up one pixel. For example, a 39x19 area at (0,0) becomes 39x19 at
            // (0,-1).
            textArea.Offset(0, -1);
            SpreadNuggetPaint.DrawString(g,
                text, font, textArea,
                brush, StringAlignment.Center, StringAlignment.Center);
        }

        /// <remarks>
        ///     We need not check whether
        ///     ButtonState.TakeSnapshot() is true,
        ///     as caching is determined
        ///     in Nugget.
        /// </remarks>
        private static void drawButtonText(Graphics g, Button button, ButtonDrawSettings drawSettings)
        {
            if (!drawSettings.ShouldDrawText)
            {
                return;
            }

            var textDrawSettings = drawSettings.TextDrawSettings;
            // The font and brush are created per call and disposed right after drawing.
            using (var font = textDrawSettings.FontData.CreateFont())
            using (var brush = new SolidBrush(button.State == ButtonState.Disabled ? 
                    textDrawSettings.InactiveTextColor : textDrawSettings.NormalTextColor))
            {
                // The text area is the button size reduced by ButtonSizeCorrection. For a 40x20
                // button the text is centred in 39x19 at the origin.
                DrawButtonText(g, textDrawSettings.Text, Point.Empty, button.Size + ButtonSizeCorrection, brush, font);
            }
        }

        private static void drawOverlay(Graphics g, Button button, ButtonDrawSettings drawSettings)
        {
            if (!drawSettings.ShouldDrawOverlay)
            {
                return;
            }
            using (var brush = new SolidBrush(drawSettings.OverlayColor))
            {
                // The fill starts at (1,1) with size Width - 1 by Height - 1. The top row and left
                // column of pixels are left uncovered, and the fill reaches the right and bottom
                // edges.
                g.FillRectangle(brush, 1, 1, button.Width - 1, button.Height - 1);
            }
        }

        /// <remarks>
        ///     Translate graphics a bit to "start drawing" from the zero point.
        /// </remarks>
        private static void drawButton(Graphics g, Button button)
        {
            var originalPoint = button.Location;
            try
            {
                // The button draws at its own Location. Translating by the negative location
                // places it at (0,0) of the image. The finally block undoes the shift even if Draw
                // throws.
                g.TranslateTransform(-originalPoint.X, -originalPoint.Y);
                button.Draw(g);
            }
            finally
            {
                g.TranslateTransform(originalPoint.X, originalPoint.Y);
            }
        }
    }
}
