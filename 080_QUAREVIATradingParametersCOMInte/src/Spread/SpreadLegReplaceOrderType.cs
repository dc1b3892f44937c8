namespace QUAREVIA.Trading.Parameters.COMInterop.Spread
{
    /// <summary>
    /// COM clients bind to this GUID and to the numeric member values, so keep both fixed; add new
    /// members at the end rather than renumbering.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.GuidAttribute("CC20F516-909A-4EBF-A4E2-82E745594894")]
    public enum SpreadLegReplaceOrderType
    {
        /// <summary>
        /// Trailing limit 
        /// </summary>
        TrailingLimitSameSide = 0,
        /// <summary>
        /// Trailing limit 
        /// </summary>
        TrailingLimitOppositeSise = 1,
        /// <summary>
        /// Trailing last trade
        /// </summary>
        TrailingLimitLastTrade = 2,
        /// <summary>
        /// Payups
        /// </summary>
        Payups = 3,
    }
}
