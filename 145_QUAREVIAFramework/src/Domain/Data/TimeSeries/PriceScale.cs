namespace QUAREVIA.Framework.Domain.Data.TimeSeries
{
    /// <summary>
    /// Scale in which values of a data subscription are delivered. Each provider accepts only some
    /// of them. <see cref="Default"/>, <see cref="Ticks"/> and <see cref="Double"/> are synonyms of
    /// the scales named in their documentation.
    /// </summary>
    public enum PriceScale
    {
        /// <summary>
        /// No scale given; the default of the data.
        /// </summary>
        None = 0,

        /// <summary>
        /// Prices as real numbers.
        /// </summary>
        Real = 1,

        /// <summary>
        /// Prices in ticks.
        /// </summary>
        Tick = 2,

        /// <summary>
        /// Prices in ticks, exponential form.
        /// </summary>
        TickExponential = 3,

        /// <summary>
        /// Prices as integer and fraction.
        /// </summary>
        IntegerFraction = 4,

        /// <summary>
        /// Prices in the display scale.
        /// </summary>
        DisplayScale = 5,

        /// <summary>
        /// Prices in the internal (tick) scale.
        /// </summary>
        InternalScale = 6,

        /// <summary>
        /// Prices scaled to two decimals.
        /// </summary>
        ScaledTo2DecimalFormat = 7,

        /// <summary>
        /// Prices scaled to four decimals.
        /// </summary>
        ScaledTo4DecimalFormat = 8,

        /// <summary>
        /// Bars of ask prices.
        /// </summary>
        Ask = 9,

        /// <summary>
        /// Bars of bid prices.
        /// </summary>
        Bid = 10,

        /// <summary>
        /// Bars of last trade prices.
        /// </summary>
        Last = 11,

        /// <summary>
        /// Bars of volumes.
        /// </summary>
        Volume = 12,

        /// <summary>
        /// The minimal scale of the value.
        /// </summary>
        Minimal = 13,

        /// <summary>
        /// Rounded scale adjusted to the currency value.
        /// </summary>
        RoundScaleAdjustedToCurrencyValue = 14,

        /// <summary>
        /// Values shown as integers.
        /// </summary>
        ShowAsIntegral = 15,

        /// <summary>
        /// The scale of the source data.
        /// </summary>
        UseSourceDataPriceScale = 16,

        /// <summary>
        /// The regular scale of the value.
        /// </summary>
        Regular = 17,

        /// <summary>
        /// Times as seconds in a double.
        /// </summary>
        SecondsDouble = 18,

        /// <summary>
        /// The scale of expiration values.
        /// </summary>
        Expiration = 19,

        /// <summary>
        /// The normal scale of the value.
        /// </summary>
        Normal = 20,

        /// <summary>
        /// Raw data, not scaled.
        /// </summary>
        RawData = 21,

        #region Synonyms of Real

        /// <summary>Same as <see cref="Real"/>.</summary>
        Default = Real,

        #endregion

        #region Synonyms of InternalScale

        /// <summary>Same as <see cref="InternalScale"/>.</summary>
        Ticks = InternalScale,

        #endregion

        #region Synonyms of DisplayScale

        /// <summary>Same as <see cref="DisplayScale"/>.</summary>
        Double = DisplayScale,

        #endregion
    }
}
