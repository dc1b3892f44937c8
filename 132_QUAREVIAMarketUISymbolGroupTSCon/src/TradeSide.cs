namespace QUAREVIA.Market.UI.SymbolGroupTS.Controls
{
    /// <summary>
    /// Unknown is first, so a default TradeSide value means the aggressor is unknown.
    /// </summary>
    public enum TradeSide
    {
        /// <summary>
        /// Aggressor Unknown
        /// </summary>
        Unknown,

        /// <summary>
        /// BID Aggressor
        /// </summary>
        Bid,

        /// <summary>
        /// ASK Aggressor
        /// </summary>
        Ask
    }
}
