using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

using QUAREVIA.Framework.UI.Controls.Drawing;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.Utility;

using ButtonState = QUAREVIA.Framework.UI.Controls.Button.ButtonState;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid
{
    /// <summary>
    /// Images of in-table buttons, drawn once by a template button and kept for reuse: a table
    /// paints many cells with the same button face, so each distinct size, state, colours and
    /// content is drawn only once. The owner clears the cache when cell sizes or the display
    /// change, and disposes it with the table.
    /// </summary>
    public class ButtonImageCache : IDisposable
    {
        private readonly Button.Button _button;
        private readonly Font _defaultFont;
        private readonly Dictionary<object, Image> _images = new Dictionary<object, Image>();

        /// <summary>Creates a cache drawing its images with <paramref name="button"/>, which it then owns.</summary>
        public ButtonImageCache(Button.Button button)
        {
            _button = button;
            _defaultFont = button.Font;
        }

        /// <summary>The visual style of the buttons drawn; setting it drops the images drawn in the old one.</summary>
        public AppearanceStyle AppearanceStyle
        {
            get { return _button.Appearance; }
            set
            {
                _button.Appearance = value;
                Clear();
            }
        }

        /// <summary>
        /// Returns the image of a button of <paramref name="size"/> in <paramref name="state"/>,
        /// with <paramref name="backColor"/> and <paramref name="foreColor"/>, pushed in when
        /// <paramref name="isPressed"/>, its caption, inner image and foreground drawing on top.
        /// The image belongs to the cache: the caller doesn't dispose it.
        /// </summary>
        /// <param name="graphics">A surface the image is made compatible with, or null.</param>
        /// <param name="size">The size of the button.</param>
        /// <param name="state">The state the button is drawn in.</param>
        /// <param name="backColor">The base colour of the face.</param>
        /// <param name="foreColor">The colour of the text and foreground.</param>
        /// <param name="isPressed">Whether the button is pushed in.</param>
        /// <param name="isToggle">Whether a pushed button stays down (drawn pushed rather than pressed).</param>
        /// <param name="drawForeground">Draws over the face (e.g. an arrow), or null.</param>
        /// <param name="caption">The text of the button, or null.</param>
        /// <param name="font">The font of the text; null takes the template button's.</param>
        /// <param name="innerImage">An image on the face, or null.</param>
        public Image GetButtonImage(Graphics graphics, Size size, ButtonState state, Color backColor, Color foreColor,
            bool isPressed, bool isToggle = false, Action<PaintArgs> drawForeground = null, string caption = null,
            Font font = null, Image innerImage = null)
        {
            if (size.Width <= 0 || size.Height <= 0)
            {
                return null;
            }
            if (isPressed && state != ButtonState.Disabled)
            {
                state = isToggle ? ButtonState.Pushed : ButtonState.Pressed;
            }
            var key = (size, state, backColor.ToArgb(), foreColor.ToArgb(), drawForeground, caption, font, innerImage);
            Image image;
            if (!_images.TryGetValue(key, out image))
            {
                image = drawImage(graphics, size, state, backColor, foreColor, drawForeground, caption, font, innerImage);
                _images[key] = image;
            }
            return image;
        }

        /// <summary>Drops every image, so they are drawn anew.</summary>
        public void Clear()
        {
            foreach (Image image in _images.Values)
            {
                image.Dispose();
            }
            _images.Clear();
        }

        /// <summary>Drops the images and the template button.</summary>
        public void Dispose()
        {
            Clear();
            _button.Dispose();
        }

        private Image drawImage(Graphics graphics, Size size, ButtonState state, Color backColor, Color foreColor,
            Action<PaintArgs> drawForeground, string caption, Font font, Image innerImage)
        {
            var bitmap = graphics == null
                ? new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb)
                : new Bitmap(size.Width, size.Height, graphics);
            _button.ApplyBackColors(backColor);
            _button.ApplyTextColors(backColor, foreColor);
            _button.Text = caption ?? string.Empty;
            _button.Font = font ?? _defaultFont;
            _button.Image = innerImage;
            using (Graphics imageGraphics = Graphics.FromImage(bitmap))
            {
                var bounds = new Rectangle(Point.Empty, size);
                ButtonUtils.DrawButton(imageGraphics, _button, bounds, state);
                drawForeground?.Invoke(new PaintArgs(imageGraphics, bounds, foreColor));
            }
            return bitmap;
        }
    }
}
