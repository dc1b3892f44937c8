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
        LastTrade,

        /// <summary>None (128 OrdPosTrkUtil).</summary>
        None,

        /// <summary>Price in sts (128 OrdPosTrkUtil).</summary>
        PriceInSts,

        /// <summary>Step in sts (128 OrdPosTrkUtil).</summary>
        StepInSts,

        /// <summary>Step (128 OrdPosTrkUtil).</summary>
        Step,

        /// <summary>Same as BestBid (032 OrderPlacementManager.getBestPrice).</summary>
        Bid = BestBid,

        /// <summary>Same as BestAsk (032 OrderPlacementManager.getBestPrice).</summary>
        Ask = BestAsk,
    }
}
