namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderSpeculationType
    {
        /// <summary>
        /// Default value, meaning no speculation type was set.
        /// </summary>
        Undefined,
        Speculation,
        Arbitrage,
        Hedge
    }
}
