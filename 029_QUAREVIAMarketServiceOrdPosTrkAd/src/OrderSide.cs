namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderSide
    {
        /// <summary>
        /// Default value, so a side that was never set is neither Buy nor Sell.
        /// </summary>
        Undefined,
        Buy,
        Sell,

        /// <summary>
        /// Net position side: buys and sells taken together (024 PositionQuantityDataObserver).
        /// </summary>
        Net,

        /// <summary>
        /// Buy that covers a short sale; with Sell, one of the two sides of tracking by account and order side (024 AggregatingPositionObserver).
        /// </summary>
        BuyCover,

        /// <summary>
        /// Side the order manager reports as unknown, the same as Undefined: no side (128 OrdPosTrkUtil).
        /// </summary>
        Unknown = Undefined,

        /// <summary>
        /// No side given: the request covers every side (024 AggregatingPositionObserver/Provider).
        /// </summary>
        None = Undefined,

        /// <summary>No side, as <see cref="None"/> (072 PositionManager).</summary>
        Empty = Undefined,

        /// <summary>Both sides, as <see cref="None"/> (072 PriceOutput).</summary>
        Both = Undefined,
    }
}
