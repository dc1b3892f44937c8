namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum CancelOrderInstruction
    {
        /// <summary>
        /// Default value, meaning no cancel instruction was chosen.
        /// </summary>
        Undefined,
        AllLegOrders,
        PrimaryLegOrders,
        TakeControlOnLegOrder
    }
}
