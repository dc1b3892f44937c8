using System;
using System.Drawing;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Utility;

namespace QUAREVIA.Framework.UI.Controls.Styles
{
    /// <summary>
    /// Button colours computed from the background they sit on: a shade for the mouse-over state
    /// and a stronger one for the pressed state, lighter on dark backgrounds and darker on light
    /// ones. The colours follow the provider's current background colour.
    /// </summary>
    public class AlgorythmicButtonStyle : IDisposable
    {
        /// <summary>Brightness threshold, in percent, between light and dark backgrounds.</summary>
        private const int BRIGHTNESS_THRESHOLD = 50;

        /// <summary>Brightness change of the mouse-over colour, in percent.</summary>
        private const int MOUSE_OVER_BRIGHTNESS_CHANGE = 12;

        /// <summary>Brightness change of the pressed colour, in percent.</summary>
        private const int PRESSED_BRIGHTNESS_CHANGE = 24;

        private IBackColorProvider _backColorProvider;

        /// <summary>
        /// Creates the style over <paramref name="backColorProvider"/>.
        /// </summary>
        public AlgorythmicButtonStyle(IBackColorProvider backColorProvider)
        {
            _backColorProvider = backColorProvider.EnsureArgumentNotNull("backColorProvider");
        }

        /// <summary>Gets the background colour (the provider's).</summary>
        public Color BackColor
        {
            get { return provider.BackColor; }
        }

        /// <summary>Gets the background colour while the mouse is over the button.</summary>
        public Color MouseOverBackColor
        {
            get { return provider.BackColor.ChangeBrightness(BRIGHTNESS_THRESHOLD, MOUSE_OVER_BRIGHTNESS_CHANGE); }
        }

        /// <summary>Gets the background colour while the button is pressed.</summary>
        public Color PressedBackColor
        {
            get { return provider.BackColor.ChangeBrightness(BRIGHTNESS_THRESHOLD, PRESSED_BRIGHTNESS_CHANGE); }
        }

        /// <summary>
        /// Releases the provider.
        /// </summary>
        public void Dispose()
        {
            _backColorProvider = null;
        }

        private IBackColorProvider provider
        {
            get
            {
                QUAREVIAUtils.Verify(_backColorProvider != null, "The button style is disposed.");
                return _backColorProvider;
            }
        }
    }
}
