namespace QUAREVIA.Framework.UI.Controls.Thermometer
{
    /// <summary>
    /// The prices a thermometer shows: the day's range, the open, the current price with its net
    /// change, and the market state. The monitors copy it field by field from the controller's
    /// quote (of the same shape, with the domain's tick range), so it is a value.
    /// </summary>
    public struct ThermometerQuote
    {
        /// <summary>Gets or sets the current price.</summary>
        public double? Current { get; set; }

        /// <summary>Gets or sets the open price.</summary>
        public double? Open { get; set; }

        /// <summary>Gets or sets the high of the day.</summary>
        public double? High { get; set; }

        /// <summary>Gets or sets the low of the day.</summary>
        public double? Low { get; set; }

        /// <summary>Gets or sets the net change of the current price.</summary>
        public double? NetChange { get; set; }

        /// <summary>Gets or sets the current price as text.</summary>
        public string FormattedCurrent { get; set; }

        /// <summary>Gets or sets the net change as text.</summary>
        public string FormattedNetChange { get; set; }

        /// <summary>Gets or sets whether the market is fast.</summary>
        public bool IsFastMarket { get; set; }

        /// <summary>Gets or sets the direction of the last tick.</summary>
        public TickRange? TickRange { get; set; }
    }
}
