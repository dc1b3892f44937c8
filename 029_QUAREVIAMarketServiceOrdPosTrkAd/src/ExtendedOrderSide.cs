namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum ExtendedOrderSide
    {
        /// <summary>
        /// Default value, meaning no extended side was set.
        /// </summary>
        Undefined,
        Short
    }
}
