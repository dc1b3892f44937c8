namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderCancellationInterfaceId
    {
        /// <summary>
        /// Default value; the other names record the screen and gesture a cancel came from.
        /// </summary>
        Undefined,
        PortfolioMonitorDragAndDrop,
        PortfolioMonitorMouseRightClick,
        PortfolioMonitorOrderListPopupDelKey,
        PortfolioMonitorOrderListPopupXButton,
        PortfolioMonitorOrderListPopupDragAndDrop,
        SpreadMatrixStackedPopupXButton
    }
}
