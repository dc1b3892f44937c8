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
        SpreadMatrixStackedPopupXButton,

        /// <summary>Auto (128 OrderManagementProvider).</summary>
        Auto,

        /// <summary>Bracket auto delete (128 OrderManagementProvider).</summary>
        BracketAutoDelete,

        /// <summary>Bracket multi auto delete (128 OrderManagementProvider).</summary>
        BracketMultiAutoDelete,

        /// <summary>GUI confirm (128 OrderManagementProvider).</summary>
        GUIConfirm,

        /// <summary>GUI retry as mkt (128 OrderManagementProvider).</summary>
        GUIRetryAsMkt,

        /// <summary>GUI retry (128 OrderManagementProvider).</summary>
        GUIRetry,

        /// <summary>GUI (128 OrderManagementProvider).</summary>
        GUI,

        /// <summary>CancelTopOrder (072 TradingSupervisor).</summary>
        CancelTopOrder,

        /// <summary>CancelAllOrders (072 TradingSupervisor).</summary>
        CancelAllOrders,

        /// <summary>Cleaning (072 TradingSupervisor).</summary>
        Cleaning,

        /// <summary>ReplaceTopOrder (072 TradingSupervisor).</summary>
        ReplaceTopOrder,

        /// <summary>ReplaceAllOrders (072 TradingSupervisor).</summary>
        ReplaceAllOrders,

        /// <summary>CancelPending (072 TradingSupervisor).</summary>
        CancelPending,
    }
}
