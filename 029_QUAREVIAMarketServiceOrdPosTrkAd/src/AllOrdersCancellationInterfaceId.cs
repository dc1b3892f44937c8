namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum AllOrdersCancellationInterfaceId
    {
        /// <summary>
        /// Default value, held when no calling screen was recorded.
        /// </summary>
        Undefined,
        SpreadMatrixBuySellOrdCellContextMenu
    }
}
