namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderSide
    {
        /// <summary>
        /// Default value, so a side that was never set is neither Buy nor Sell.
        /// </summary>
        Undefined,
        Buy,
        Sell
    }
}
