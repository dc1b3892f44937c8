namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum TrailingPeg
    {
        /// <summary>
        /// Default value, meaning no peg was set.
        /// </summary>
        Undefined,
        BestBid,
        BestAsk,
        LastTrade
    }
}
