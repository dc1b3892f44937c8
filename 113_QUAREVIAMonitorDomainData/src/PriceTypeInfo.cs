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
    }
}
