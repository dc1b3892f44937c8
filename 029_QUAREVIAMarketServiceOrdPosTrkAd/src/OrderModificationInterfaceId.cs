namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderModificationInterfaceId
    {
        /// <summary>
        /// Default value; the other names record the screen and gesture a change came from.
        /// </summary>
        Undefined,
        PortfolioMonitorDragAndDrop,
        PortfolioMonitorOrderListPopupDragAndDrop,
        PortfolioMonitorOrderListPopupKeyboard,
        SpreadMatrixStackedPopupKeyboard
    }
}
