using System;
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;

using QUAREVIA.Framework.UI.Controls.Button;


namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
    /// <summary>
    ///     Provides a storage for caching button images.
    /// </summary>
    /// <remarks>
    ///     Storage of button images for different button states.
    /// </remarks>
    /// <inheritdoc cref="ButtonDrawUtils" select="remarks" />
    internal class ButtonImageCache
    {
        /// <summary>
        /// Images are keyed by button state only. Neither the button size nor a later change of
        /// settings is part of the key.
        /// </summary>
        private ButtonDrawSettings _drawSettings;
        private readonly Dictionary<ButtonState, Image> _images = new Dictionary<ButtonState, Image>();

        /// <summary>
        ///     Initialize new instance.
        /// </summary>
        /// <param name="cacheData">Source data to render button image.</param>
        /// <exception cref="ArgumentNullException">
        ///     <b>cacheData</b> is <b>null</b>.
        /// </exception>
        public ButtonImageCache(ButtonDrawSettings cacheData)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(cacheData, "cacheData");
            _drawSettings = cacheData;
        }

        /// <summary>
        ///     Source data to draw button.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        ///     <b>value</b> is <b>null</b>.
        /// </exception>
        public ButtonDrawSettings DrawSettings
        {
            get
            {
                return _drawSettings;
            }
            set
            {
                QUAREVIAUtils.VerifyArgumentNotNull(value, "value");
                // Replacing the settings does not clear cached images. They keep the old look
                // until Clear is called.
                _drawSettings = value;
            }
        }

        /// <summary>
        ///     Clears storage.
        /// </summary>
        public void Clear()
        {
            // Clear disposes the images, so any image returned earlier by GetImage must not be
            // used afterwards.
            foreach (var image in _images.Values)
            {
                image.Dispose();
            }
            _images.Clear();
        }

        /// <summary>
        ///     Returns the image for the button with the same state as the specified button.
        ///     If an image is not present in the cache, it is automatically created using
        ///     the specified graphics context and cached for later use.
        /// </summary>
        /// <param name="g">Drawing surface to draw button.</param>
        /// <param name="button">Source button object.</param>
        /// <returns>The image form the cache for the specified button.</returns>
        /// <exception cref="ArgumentNullException">
        ///     <b>g</b> is <b>null</b>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///     <b>button</b> is <b>null</b>.
        /// </exception>
        public Image GetImage(Graphics g, Button button)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(g, "g");
            QUAREVIAUtils.VerifyArgumentNotNull(button, "button");

            Image image;
            var state = button.State;
            // The first request for a state renders it with the current settings and button size.
            // Later requests for that state return the same image, even if the button has since
            // been resized.
            if (!_images.TryGetValue(state, out image))
            {
                image = ButtonDrawUtils.CreateImage(g, button, _drawSettings);
                _images.Add(state, image);
            }
            return image;
        }
    }
}
