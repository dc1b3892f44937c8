namespace QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.Lookback
{
    /// <summary>
    /// Stored as a byte; the numeric values 0 and 1 should stay fixed.
    /// </summary>
    public enum LookbackType : byte
    {
        /// <summary>
        /// floating lookback - strike price is replaced with extremum price, 
        /// If call, i_strikePrice is replaced by min stock price during the option life time.
        /// If put,  i_strikePrice is replaced by max stock price.
        /// </summary>
        FloatingLookback = 0,

        /// <summary>
        /// fixed lookback - strike price is fixed and extremum price are used to determine payoff.
        /// </summary>
        FixedLookback = 1
    }
}
