using System.Drawing;
using QUAREVIA.Framework.Core.Utility;


namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
    /// <remarks>
    ///     <para>
    ///         The source data to draw a nugget cell button.
    ///     </para>
    ///     <para>
    ///         Usually, this type is used to reduce
    ///         number of required active button drawing operations,
    ///         which are known to be somewhat expensive.
    ///         
    ///         Instances of this type may be cached as well,
    ///         but special attention must be paid,
    ///         as it contains references to the original objects,
    ///         which are being reused as well (e.g. Font instance),
    ///         so make a snapshot of state of the necessary properties
    ///         if necessary.
    ///     </para>
    /// </remarks>
    internal class ButtonDrawSettings
    {
        /// <summary>
        /// Transparent has alpha 0, so by default no overlay is drawn.
        /// </summary>
        private Color _overlayColor = Color.Transparent;
        private ButtonTextDrawSettings _textDrawSettings;

        /// <summary>
        ///     Overlay color.
        /// </summary>
        public Color OverlayColor 
        { 
            get
            {
                return _overlayColor;
            }
            set
            {
                _overlayColor = value;
            }
        }

        /// <summary>
        ///     Text settings.
        /// </summary>
        public ButtonTextDrawSettings TextDrawSettings 
        {
            get
            {
                return _textDrawSettings;
            }
            set
            {
                _textDrawSettings = value;
            }
        }

        /// <summary>
        ///     Value indicating whether text should be drawn.
        /// </summary>
        public bool ShouldDrawText
        {
            get
            {
                // A null settings object means no text, not empty text.
                return (_textDrawSettings != null);
            }
        }

        /// <summary>
        ///     Value indicating whether overlay color should be applied.
        /// </summary>
        public bool ShouldDrawOverlay
        {
            get
            {
                // Any colour with alpha 0 counts as no overlay, whatever its RGB values.
                return (_overlayColor.A != 0);
            }
        }

        /// <summary>
        ///     Overwrite this instance with data of another instance.
        /// </summary>
        /// <param name="cacheData">Other instance.</param>
        public void CopyFrom(ButtonDrawSettings cacheData)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(cacheData, "cacheData");
            // Copying onto itself returns early.
            if (cacheData == this)
            {
                return;
            }
            _overlayColor = cacheData.OverlayColor;
            // Copies the reference, not a snapshot: both instances then share the same text
            // settings object.
            _textDrawSettings = cacheData.TextDrawSettings;
        }
    }
}
