namespace QUAREVIA.Monitor.Domain.Data
{
    /// <summary>
    /// Undefined is 0, the default. PriceData compares and hashes this value.
    /// </summary>
    public enum PriceTypeInfo
    {
        Undefined,
        BestBid,
        BestAsk,
        Trade,
        Settlement,

        /// <summary>Same as <see cref="Trade"/> (072 PriceOutput).</summary>
        LastTrade = Trade,
        /// <summary>Used by 054's GridViewInfoMonitor and preview price cells.</summary>
        Ask = BestAsk,
        /// <summary>Used by 054's GridViewInfoMonitor and preview price cells.</summary>
        Bid = BestBid,
        /// <summary>Used by 054's GridViewInfoMonitor and preview price cells.</summary>
        NA = Undefined
    }
}
