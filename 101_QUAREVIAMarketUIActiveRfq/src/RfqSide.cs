namespace QUAREVIA.Market.UI.ActiveRfq
{
    /// <summary>
    /// Values are fixed integers, so Unknown (0) is the default for an unset field; Cross is 8, not
    /// 3.
    /// </summary>
    public enum RfqSide
    {
        /// <summary>
        /// Unknown state
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Bid side
        /// </summary>
        Bid = 1,

        /// <summary>
        /// Ask side
        /// </summary>
        Ask = 2,

        /// <summary>
        /// Cross side
        /// </summary>
        Cross = 8
    }
}
