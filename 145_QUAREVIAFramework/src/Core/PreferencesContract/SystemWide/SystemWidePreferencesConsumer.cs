namespace QUAREVIA.Framework.Core.PreferencesContract.SystemWide
{
    using System;
    using System.Drawing;

    using QUAREVIA.Framework.Core.PreferencesContract.Consumer;

    /// <summary>
    /// The application's system-wide display preferences: colours of quote and trade states, the
    /// button style, the trade colouring mode, the new-high/low threshold and the colour picker's
    /// colours. Colours start from the defaults set in the constructor until a stored value is
    /// loaded.
    /// </summary>
    [PreferenceDescription(CONSUMER_NAME, CONSUMER_VERSION)]
    public sealed class SystemWidePreferencesConsumer : PreferenceConsumerBase
    {
        private const string CONSUMER_NAME = "QUAREVIA.Framework.Core.PreferencesContract.SystemWide.SystemWidePreferencesConsumer";
        private const int CONSUMER_VERSION = 1;

        /// <summary>
        /// Consumer of the shared system-wide set.
        /// </summary>
        public SystemWidePreferencesConsumer(IPreferenceManager preferenceManager)
            : this(preferenceManager, Guid.Empty)
        {
        }

        /// <summary>
        /// Consumer of the system-wide set of an instance (e.g. a preview).
        /// </summary>
        public SystemWidePreferencesConsumer(IPreferenceManager preferenceManager, Guid instanceId)
            : base(preferenceManager, instanceId)
        {
            DelayedQuoteTextColor = Color.Black;
            DelayedQuoteBkColor = Color.FromArgb(255, 255, 192);
            EodTextColor = Color.Black;
            EodBkColor = Color.FromArgb(224, 224, 224);
            ContractNotFoundTextColor = Color.Black;
            ContractNotFoundBkColor = Color.FromArgb(255, 192, 192);
            SyntheticTextColor = Color.Black;
            SyntheticBackgroundColor = Color.FromArgb(192, 224, 255);
            TradeUpTextColor = Color.FromArgb(0, 128, 0);
            TradeUpBkColor = Color.White;
            TradeDownTextColor = Color.Red;
            TradeDownBkColor = Color.White;
            TradeFlatTextColor = Color.Black;
            TradeFlatBkColor = Color.White;
            AggressiveBuyTextColor = Color.White;
            AggressiveBuyBgColor = Color.Blue;
            AggressiveSellTextColor = Color.White;
            AggressiveSellBgColor = Color.Red;
            NetChgPosTextColor = Color.FromArgb(0, 128, 0);
            NetChgPosBkColor = Color.White;
            NetChgNegTextColor = Color.Red;
            NetChgNegBkColor = Color.White;
            NetChgZeroTextColor = Color.Black;
            NetChgZeroBkColor = Color.White;
            FastMktTextColor = Color.Black;
            FastMktBkColor = Color.Yellow;
            NewHighBkColor = Color.FromArgb(128, 255, 128);
            NewLowBkColor = Color.FromArgb(255, 128, 128);
            ColorPickerCustomColors = new Color[0];
            ColorPickerPredefinedColors = new Color[0];
        }

        /// <summary>
        /// Button style.
        /// </summary>
        [Preference(DefaultValue = QUAREVIAButtonStyle.Standard)]
        public QUAREVIAButtonStyle QUAREVIAButtonStyle { get; set; }

        /// <summary>
        /// How trade values are coloured.
        /// </summary>
        [Preference(DefaultValue = TradeColoringMode.BySign)]
        public TradeColoringMode TradeColoringMode { get; set; }

        /// <summary>
        /// Distance to the session high or low, in percent of the range, within which a price
        /// counts as a new high or low.
        /// </summary>
        [Preference(DefaultValue = 10d)]
        public double NewHiLoPercentage { get; set; }

        /// <summary>
        /// Colours the user added to the colour picker.
        /// </summary>
        [Preference]
        public Color[] ColorPickerCustomColors { get; set; }

        /// <summary>
        /// Colours the colour picker offers.
        /// </summary>
        [Preference]
        public Color[] ColorPickerPredefinedColors { get; set; }


        /// <summary>
        /// Text colour of delayed quotes.
        /// </summary>
        [Preference]
        public Color DelayedQuoteTextColor { get; set; }

        /// <summary>
        /// Background colour of delayed quotes.
        /// </summary>
        [Preference]
        public Color DelayedQuoteBkColor { get; set; }

        /// <summary>
        /// Text colour of end-of-day quotes.
        /// </summary>
        [Preference]
        public Color EodTextColor { get; set; }

        /// <summary>
        /// Background colour of end-of-day quotes.
        /// </summary>
        [Preference]
        public Color EodBkColor { get; set; }

        /// <summary>
        /// Text colour of contracts not found.
        /// </summary>
        [Preference]
        public Color ContractNotFoundTextColor { get; set; }

        /// <summary>
        /// Background colour of contracts not found.
        /// </summary>
        [Preference]
        public Color ContractNotFoundBkColor { get; set; }

        /// <summary>
        /// Text colour of synthetic values.
        /// </summary>
        [Preference]
        public Color SyntheticTextColor { get; set; }

        /// <summary>
        /// Background colour of synthetic values.
        /// </summary>
        [Preference]
        public Color SyntheticBackgroundColor { get; set; }

        /// <summary>
        /// Text colour of an up trade.
        /// </summary>
        [Preference]
        public Color TradeUpTextColor { get; set; }

        /// <summary>
        /// Background colour of an up trade.
        /// </summary>
        [Preference]
        public Color TradeUpBkColor { get; set; }

        /// <summary>
        /// Text colour of a down trade.
        /// </summary>
        [Preference]
        public Color TradeDownTextColor { get; set; }

        /// <summary>
        /// Background colour of a down trade.
        /// </summary>
        [Preference]
        public Color TradeDownBkColor { get; set; }

        /// <summary>
        /// Text colour of an unchanged trade.
        /// </summary>
        [Preference]
        public Color TradeFlatTextColor { get; set; }

        /// <summary>
        /// Background colour of an unchanged trade.
        /// </summary>
        [Preference]
        public Color TradeFlatBkColor { get; set; }

        /// <summary>
        /// Text colour of a trade with an aggressive buyer.
        /// </summary>
        [Preference]
        public Color AggressiveBuyTextColor { get; set; }

        /// <summary>
        /// Background colour of a trade with an aggressive buyer.
        /// </summary>
        [Preference]
        public Color AggressiveBuyBgColor { get; set; }

        /// <summary>
        /// Text colour of a trade with an aggressive seller.
        /// </summary>
        [Preference]
        public Color AggressiveSellTextColor { get; set; }

        /// <summary>
        /// Background colour of a trade with an aggressive seller.
        /// </summary>
        [Preference]
        public Color AggressiveSellBgColor { get; set; }

        /// <summary>
        /// Text colour of a positive net change.
        /// </summary>
        [Preference]
        public Color NetChgPosTextColor { get; set; }

        /// <summary>
        /// Background colour of a positive net change.
        /// </summary>
        [Preference]
        public Color NetChgPosBkColor { get; set; }

        /// <summary>
        /// Text colour of a negative net change.
        /// </summary>
        [Preference]
        public Color NetChgNegTextColor { get; set; }

        /// <summary>
        /// Background colour of a negative net change.
        /// </summary>
        [Preference]
        public Color NetChgNegBkColor { get; set; }

        /// <summary>
        /// Text colour of a zero net change.
        /// </summary>
        [Preference]
        public Color NetChgZeroTextColor { get; set; }

        /// <summary>
        /// Background colour of a zero net change.
        /// </summary>
        [Preference]
        public Color NetChgZeroBkColor { get; set; }

        /// <summary>
        /// Text colour in a fast market.
        /// </summary>
        [Preference]
        public Color FastMktTextColor { get; set; }

        /// <summary>
        /// Background colour in a fast market.
        /// </summary>
        [Preference]
        public Color FastMktBkColor { get; set; }

        /// <summary>
        /// Background colour of a new high.
        /// </summary>
        [Preference]
        public Color NewHighBkColor { get; set; }

        /// <summary>
        /// Background colour of a new low.
        /// </summary>
        [Preference]
        public Color NewLowBkColor { get; set; }
    }
}
