using System.Collections.Generic;
using System.Drawing;

namespace QUAREVIA.Framework.UI.Controls.Utility.Thermometer
{
    /// <summary>
    /// Colours and switches of a thermometer (the day's price range bar of a monitor).
    /// </summary>
    public class ThermometerStyle
    {
        /// <summary>Default colour of the part above the open price.</summary>
        public static readonly Color DefaultThermometerHighColor = Color.FromArgb(0, 160, 0);

        /// <summary>Default colour of the part below the open price.</summary>
        public static readonly Color DefaultThermometerLowColor = Color.FromArgb(220, 0, 0);

        /// <summary>Default colour of the open price mark.</summary>
        public static readonly Color DefaultThermometerMarkColor = Color.FromArgb(0, 0, 160);

        /// <summary>Default colour of the bar's border.</summary>
        public static readonly Color DefaultThermometerBorderColor = Color.FromArgb(128, 128, 128);

        private readonly Dictionary<QuoteStateColorKey, Color> _stateColors = new Dictionary<QuoteStateColorKey, Color>();

        /// <summary>Creates a style with the default colours.</summary>
        public ThermometerStyle()
        {
            BackColor = SystemColors.Control;
            ForeColor = Color.Black;
            HighColor = DefaultThermometerHighColor;
            LowColor = DefaultThermometerLowColor;
            MarkColor = DefaultThermometerMarkColor;
            BorderColor = DefaultThermometerBorderColor;
            NewHighLowPercentage = 0.1f;
        }

        /// <summary>Gets or sets the background.</summary>
        public Color BackColor { get; set; }

        /// <summary>Gets or sets the text colour.</summary>
        public Color ForeColor { get; set; }

        /// <summary>Gets or sets the colour of the part above the open price.</summary>
        public Color HighColor { get; set; }

        /// <summary>Gets or sets the colour of the part below the open price.</summary>
        public Color LowColor { get; set; }

        /// <summary>Gets or sets the colour of the open price mark.</summary>
        public Color MarkColor { get; set; }

        /// <summary>Gets or sets the colour of the bar's border.</summary>
        public Color BorderColor { get; set; }

        /// <summary>Gets or sets whether a fast market colours the background.</summary>
        public bool IsFastMarketHighlighted { get; set; }

        /// <summary>Gets or sets whether the net change text takes the high or low colour.</summary>
        public bool IsDailyNetChangeHighlighted { get; set; }

        /// <summary>Gets or sets whether a price close to the high or low of the day is marked.</summary>
        public bool IsNewHighLowIndicatorShown { get; set; }

        /// <summary>
        /// Gets or sets how close (as a fraction of the day's range) the price must be to the high
        /// or low to count as a new high or low.
        /// </summary>
        public float NewHighLowPercentage { get; set; }

        /// <summary>Gets or sets whether the text colour is chosen to be readable on the background.</summary>
        public bool IsTextColorBasedOnBackColor { get; set; }

        /// <summary>
        /// Gets or sets the background colour of a market state (empty when not set).
        /// </summary>
        public Color this[QuoteStateColorKey key]
        {
            get
            {
                Color color;
                return _stateColors.TryGetValue(key, out color) ? color : Color.Empty;
            }
            set { _stateColors[key] = value; }
        }
    }
}
